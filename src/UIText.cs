/*
 * A Text component that skips canvas rebuilds during play unless its text, font, font size or rect
 * size changed since the last rebuild. WasFirstRebuild acts as a dirty flag: enabling, starting,
 * animation updates and text changes clear it, which forces the next rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIText : Text
{
    bool WasFirstRebuild = false;
    Font LastFont;
    int LastFontSize = -1;
    Vector2 LastSize = Vector2.zero;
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
    protected override void OnDidApplyAnimationProperties()
    {
        WasFirstRebuild = false;
        base.OnDidApplyAnimationProperties();
    }
    public override string text
    {
        get
        {
            return base.text;
        }
        set
        {
            // Only a differing string clears the flag, so assigning the same text every frame
            // costs no rebuild.
            if (value.Length != text.Length || !value.Equals(text))
            {
                WasFirstRebuild = false;
            }
            base.text = value;
        }
    }
    public override void Rebuild(CanvasUpdate update)
    {
        if (Application.isPlaying)
        {
            if (!WasFirstRebuild || LastFont != font || LastFontSize != fontSize || LastSize != rectTransform.rect.size)
            {
                base.Rebuild(update);
                WasFirstRebuild = true;
                LastFont = font;
                LastFontSize = fontSize;
                LastSize = rectTransform.rect.size;
            }
        }
        else
        {
            // Outside play mode every rebuild runs and no cached state is kept.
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
