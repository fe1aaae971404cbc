/*
 * Blocks selection changes once the wheel has an approved pick; otherwise it runs the normal
 * Button selection and tells the owning element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectionButton : Button {

	public int Index;
	public SelectionElement Parent;

	public override void OnSelect(BaseEventData eventData) {

		Debug.LogWarning("OnSelect " + SelectionWheeler.Instance.IsSelectionApproved());

		if (SelectionWheeler.Instance.IsSelectionApproved()) {
			return;
        }

		base.OnSelect(eventData);

		Debug.LogWarning("OnSelect " + Parent.Index);

		Parent.OnSelect();
    }
}
