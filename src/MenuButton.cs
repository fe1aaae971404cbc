/*
 * Button that plays a click sound before the base click handling, or a disabled-click sound when
 * not interactable, and plays a highlight sound on pointer enter only when interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MenuButton : Button
{
	public override void OnPointerClick(PointerEventData eventData)
    {
        SoundManager.Instance.PlayMenuSound(interactable ? "ButtonClick" : "ButtonClickDisabled");
        base.OnPointerClick(eventData);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (interactable)
            SoundManager.Instance.PlayMenuSound("ButtonHighlight");
        base.OnPointerEnter(eventData);
    }
}
