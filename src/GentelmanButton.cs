/*
 * Extends the UI Button with a cover image that switches between normal, highlighted and pressed
 * sprites taken from CanvasController. It also has a used state that disables the button and shows
 * UsedSprite in every sprite state, until Refresh restores the sprite and state captured in Awake.
 * A button whose GameObject is named "Hand" ignores pointer down and up.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class GentelmanButton : Button
{
    Image ButtonCoverUI;

    public Sprite UsedSprite;
    SpriteState UsedSpriteState = new SpriteState();
    SpriteState DefaultSpriteState;
    Sprite DefaultSprite;

    public bool Used      = false;
    bool       Hand       = false;

    protected override void Awake()
    {
        base.Awake();

        ButtonCoverUI = GetComponent<Image>();

        Hand = gameObject.name.Equals("Hand");

        // UsedSprite is copied into the state here, so it must be set before Awake runs; assigning
        // it later changes only the image that OnUsed sets, not these state sprites.
        UsedSpriteState.disabledSprite     = UsedSprite;
        UsedSpriteState.highlightedSprite  = UsedSprite;
        UsedSpriteState.pressedSprite      = UsedSprite;
        DefaultSpriteState                 = spriteState;
        DefaultSprite                      = image.sprite;
    }

    public void Refresh()
    {
        spriteState = DefaultSpriteState;
        image.sprite = DefaultSprite;
        Used = false;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        Debug.Log("OnSelect");
        base.OnSelect(eventData);
        ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButtonHighlighted;
        // Navigation is a struct, so it is copied, edited and assigned back; both left and right
        // lead to the cloud's first active button.
        Navigation n = navigation;
        Selectable s = Cloud.Instance.GetFirstActiveButton();
        n.selectOnRight = s;
        n.selectOnLeft = s;
        navigation = n;
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        Debug.Log("OnDeselect");
        base.OnDeselect(eventData);
        ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButton;
    }

    

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (Hand)
            return;

        base.OnPointerDown(eventData);
        if (interactable)
            ButtonCoverUI.sprite = CanvasController.Instance.GentelmanButtonPressed;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (Hand)
            return;

        base.OnPointerUp(eventData);
    }

    public void OnUsed()
    {
        Used = true;
        interactable = false;

        spriteState = UsedSpriteState;
        image.sprite = UsedSprite;
    }
}
