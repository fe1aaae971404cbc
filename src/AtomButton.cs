/*
 * Button that shows an atom's text and animates its use. Awake caches the components and builds
 * the normal and "just used" colors and scales. OnUsed disables the button and enlarges its red
 * text, adding a shake when the move was wrong. OnHide fades the text out, and Resetup then
 * restores scale, alpha and colors, deactivating the button if it was used. Update keeps the text
 * shadow's opacity in step with the text's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AtomButton : Button, IPointerExitHandler, IEventSystemHandler
{
    [HideInInspector]
    public AtomHolder AtomHolder;

    [HideInInspector]
    public Button Button;

    [HideInInspector]
    public Text Text;

    /// <summary>
    /// Set by OnUsed and cleared by the subclasses' SetAtom. While set, Cloud leaves the button's
    /// interactable state alone.
    /// </summary>
    [HideInInspector]
    public bool Used;

    private ColorBlock NormalColorBlock;
    private ColorBlock JustUsedColorBlock;
    private Vector3 NormalScale;
    private Vector3 JustUsedScale;
    private Shadow TextShadow;

    private bool WasInteractable;

    // Use this for initialization
    protected override void Awake()
    {
        AtomHolder = gameObject.GetComponent<AtomHolder>();
        Button = GetComponent<Button>();
        Text = GetComponentInChildren<Text>();
        TextShadow = GetComponentInChildren<Shadow>();
        Used = false;

        NormalColorBlock = Button.colors;
        // ColorBlock is a struct, so this is a separate copy. Turning it red leaves
        // NormalColorBlock unchanged.
        JustUsedColorBlock = Button.colors;
        JustUsedColorBlock.disabledColor = Color.red;
        JustUsedColorBlock.normalColor = Color.red;

        NormalScale = Text.rectTransform.localScale;
        // For example, a normal scale of (1, 1, 1) becomes (1.5, 1.5, 1.5).
        JustUsedScale = 1.5f * NormalScale;
    }

    void Update()
    {
        if (TextShadow && Text)
        {
            var c = TextShadow.effectColor;
            // The shadow is 0.5 opaque on fully opaque text and 0.15 while the text is partly
            // faded, such as during OnHide's fade.
            if (Text.color.a >= 1)
                c.a = 0.5f;
            else
                c.a = 0.15f;
            TextShadow.effectColor = c;
        }
    }

    public void ClearText()
    {
        Text.text = string.Empty;
        Text.color = Color.white;
    }

    public void OnUsed(bool correct)
    {
        interactable = false;
        Used = true;

        Text.color = Color.red;
        Button.colors = JustUsedColorBlock;

        if (correct)
        {
            LeanTween.scale(Text.rectTransform, JustUsedScale, 0.5f);
        }
        else
        {
            // A wrong move adds a 10-degree Z rotation, eased by ShakeCurve, after the 0.5 s
            // scale-up finishes.
            LeanTween.scale(Text.rectTransform, JustUsedScale, 0.5f)
                     .setOnComplete(() =>
                     {
                         LeanTween.rotateZ(Text.gameObject, 10, 0.4f)
                                  .setEase(GameSettings.Instance.ShakeCurve);
                     });
        }
    }

    public void OnHide()
    {
        // Resetup runs only after the text has faded to alpha 0 over 0.1 s.
        LeanTween.textAlpha(Text.rectTransform, 0.0f, 0.1f)
                 .setOnComplete(Resetup);
    }

    public void Resetup()
    {
        // Used buttons are deactivated, but their scale, alpha and colors are still reset below
        // for later reuse.
        if (Used)
        {
            this.gameObject.SetActive(false);
        }

        Text.rectTransform.localScale = NormalScale;

        // Alpha goes back to 1 because OnHide faded it to 0. The RGB values are kept.
        Color color = this.Text.color;
        color.a = 1f;
        this.Text.color = color;

        Button.colors = NormalColorBlock;
    }

    #region Colors

    /// <summary>
    /// Text turns red on selection and white on pointer exit or deselection.
    /// </summary>
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        Text.color = Color.white;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        Text.color = Color.red;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        Text.color = Color.white;
    }

    #endregion
}
