/*
 * A Selectable that switches its own interactability off whenever it loses selection; NullFocus in
 * the slave controller switches it back on.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FocusButton : Selectable, IEventSystemHandler, ISelectHandler {
    public override void OnDeselect(BaseEventData eventData) {
        if (interactable) {
            interactable = false;
        }
    }
}
