/*
 * Extends a UI Button with a hand graphic that widens when the button is hovered or selected and
 * punches on click. Each state change tweens the hand width from its current size toward a target.
 * A click runs OnClickAction and swaps to the fist sprite; after OnHitDelay, OnHit shakes and
 * regrows the button, then OnHitFinished calls OnHitFinishedAction and resets the hand. Clicks are
 * ignored on frames when the button has moved, and SetLocked swaps in the locked sprites and a
 * half-transparent label.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectionBottomButton : Button
{
    public Image Hand;
    public Sprite HandPointing;
    public Sprite HandFist;
    public Sprite LockedSprite;
    public bool CallOnSelect;

    private RectTransform ButtonRectTransform;
    private float DefaultWidth = 50f;
    private float CurrentWidth;
    private float WidthToSet;
    private float ButtonWidth;
    private float SelectedWidth = 100f;
    private float HitWidth = 140f;

    public AnimationCurve HitCurve;
    public AnimationCurve ShakeCurve;
    public AnimationCurve ShrinkCurve;

    public System.Action OnClickAction;
    public System.Action OnHitFinishedAction;

    private bool BeforeHit;
    private bool Hitting;
    private Text ButtonLabel;
    private Color ActiveColor;
    private Color DisabledColor;
    private SpriteState DefaultSpriteState;
    private SpriteState LockedSpriteState = new SpriteState();
    private Sprite DefaultSprite;
    private Image ButtonImage;

    public float HitCurveDuration = 0.25f;
    public float OnHitDelay = 0.125f;

    public bool CanOnClick = true;
    Vector3 PrevPos = Vector3.zero;

    protected override void Awake()
    {
        ButtonRectTransform = GetComponent<RectTransform>();
        ButtonLabel = GetComponentInChildren<Text>();
        ButtonWidth = ButtonRectTransform.sizeDelta.x;
        // Clicks reach OnClick through onClick, which base.OnPointerClick fires only after the
        // CanOnClick check in OnPointerClick.
        base.onClick.AddListener(() => OnClick());
        Hitting = false;
        DisabledColor = ActiveColor = ButtonLabel.color;
        DisabledColor.a = .5f;

        LockedSpriteState.disabledSprite = LockedSprite;
        LockedSpriteState.highlightedSprite = LockedSprite;
        LockedSpriteState.pressedSprite = LockedSprite;

        // Captured before SetLocked can replace spriteState, so unlocking restores the original
        // sprites.
        DefaultSpriteState = spriteState;

        ButtonImage = GetComponent<Image>();
        DefaultSprite = ButtonImage.sprite;
    }

    void Update()
    {
        // Any frame in which the button moved sets CanOnClick to false; it becomes true on the
        // first frame the position is unchanged.
        if (PrevPos != transform.position)
        {
            CanOnClick = false;
            PrevPos = transform.position;
        }
        else
        {
            CanOnClick = true;
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (!interactable) { return; }
        SoundManager.Instance.PlayMenuSound("ButtonHighlight");
        CurrentWidth = Hand.rectTransform.sizeDelta.x;
        WidthToSet = SelectedWidth;
        OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (!interactable) { return; }
        CurrentWidth = Hand.rectTransform.sizeDelta.x;
        WidthToSet = DefaultWidth;
        OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay);
    }

    public void ShowHandIfCan()
    {
        if(gameObject.GetActive() && interactable)
        {
            SoundManager.Instance.PlayMenuSound("ButtonHighlight");
            CurrentWidth = Hand.rectTransform.sizeDelta.x;
            WidthToSet = SelectedWidth;
            OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (CanOnClick) {

            // A non-interactable button still plays its own sound but never reaches onClick.
            if(!interactable) { SoundManager.Instance.PlayMenuSound("ButtonClickDisabled"); return;  }

            SoundManager.Instance.PlayMenuSound("ButtonClick");
            base.OnPointerClick(eventData);
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        CurrentWidth = Hand.rectTransform.sizeDelta.x;
        WidthToSet = DefaultWidth;
        OnUpdateLeanTweanValue(0.1f, 0.1f);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        CurrentWidth = Hand.rectTransform.sizeDelta.x;
        WidthToSet = SelectedWidth;
        OnUpdateLeanTweanValue(0.25f, 0.25f);
    }

    private void OnUpdate(float factor)
    {
        // Linear blend: going from 50 toward 100 at factor 0.4 gives 50 + 50 * 0.4 = 70.
        Hand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, CurrentWidth + ((WidthToSet - CurrentWidth) * factor));
    }

    private void TryOnHit()
    {
        // BeforeHit is set only by OnClick, so the delayed calls that hover and selection also
        // schedule do nothing unless a click is pending.
        if (BeforeHit)
        {
            OnHit();
        }
    }

    private void OnShrinkButton(float factor)
    {
        // factor runs from 0 to 1 through ShrinkCurve, rescaling the button from the width
        // captured in Awake.
        ButtonRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ButtonWidth * factor);
    }

    public void OnClick()
    {
        if (CanOnClick) {
            // Hitting blocks further clicks until OnHitFinished, so only one punch animation runs
            // at a time.
            if (Hitting) { return; }
            // OnClickAction must be assigned; it runs before any animation starts.
            OnClickAction();
            BeforeHit = true;
            Hitting = true;
            Hand.sprite = HandFist;
            CurrentWidth = Hand.rectTransform.sizeDelta.x;
            WidthToSet = HitWidth;
            OnUpdateLeanTweanValue(HitCurveDuration, OnHitDelay, HitCurve);
        }
    }

    private void OnUpdateLeanTweanValue(float duration, float onHitDelay, AnimationCurve curve = null)
    {
        // Every call schedules TryOnHit, which acts only while BeforeHit is set.
        LeanTween.delayedCall(onHitDelay, TryOnHit);

        if (curve != null)
            LeanTween.value(this.gameObject, OnUpdate, 0f, 1f, duration).setEase(curve);
        else
            LeanTween.value(this.gameObject, OnUpdate, 0f, 1f, duration);
    }

    private void OnHit()
    {
        BeforeHit = false;
        LeanTween.rotateZ(this.gameObject, 5f, 0.25f).setEase(ShakeCurve);
        LeanTween.value(this.gameObject, OnShrinkButton, 0f, 1f, 0.25f).setEase(ShrinkCurve).setOnComplete(OnHitFinished);
    }

    private void OnHitFinished()
    {
        Hitting = false;
        // OnHitFinishedAction must be assigned as well; it runs once per completed punch.
        OnHitFinishedAction();
        Hand.sprite = HandPointing;
        Hand.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, DefaultWidth);
    }

    public void SetLocked(bool locked)
    {
        if (locked)
        {
            // DisabledColor is the label's Awake colour at half alpha.
            ButtonLabel.color = DisabledColor;
            spriteState = LockedSpriteState;
            ButtonImage.sprite = LockedSprite;
        }
        else
        {
            ButtonLabel.color = ActiveColor;
            spriteState = DefaultSpriteState;
            ButtonImage.sprite = DefaultSprite;
        }
    }

    public void SetText(string newText)
    {
        ButtonLabel.text = newText;
    }
}
