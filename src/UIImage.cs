using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class UIImage : Image
{
    bool WasFirstRebuild = false;
    Sprite LastSprite;
    Vector2 LastSize = Vector2.zero;
    Color LastColor;
    float LastFillAmount;
    Material LastMaterial;
    protected override void Awake()
    {
        WasFirstRebuild = false;
        base.Awake();
    }
    protected override void Start()
    {
        WasFirstRebuild = false;
        base.Start();
    }
    public override void SetNativeSize()
    {
        WasFirstRebuild = false;
        base.SetNativeSize();
    }
    protected override void OnDidApplyAnimationProperties()
    {
        WasFirstRebuild = false;
        base.OnDidApplyAnimationProperties();
    }
    public override void Rebuild(CanvasUpdate update)
    {
        if (Application.isPlaying)
        {
            if (!WasFirstRebuild || LastSprite != sprite || LastSize != rectTransform.rect.size || LastColor != color || LastFillAmount != fillAmount || LastMaterial != material)
            {
                base.Rebuild(update);
                WasFirstRebuild = true;
                LastSprite = sprite;
                LastSize = rectTransform.rect.size;
                LastColor = color;
                LastFillAmount = fillAmount;
                LastMaterial = material;
            }
        }
        else
        {
            base.Rebuild(update);
            WasFirstRebuild = false;
        }
    }
    protected override void OnEnable()
    {
        WasFirstRebuild = false;
        base.OnEnable();
    }
}
