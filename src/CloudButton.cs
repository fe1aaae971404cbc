/*
 * Cloud button that shows its atom's text, marks itself unused when given a new atom, and records
 * itself as the cloud's selection when selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CloudButton : AtomButton
{
    public void SetAtom(Atom atom)
    {
        AtomHolder.Atom = atom;
        Text.color = Color.white;

        if (atom.IsConnector())
        {
            // Connectors get "..." appended only when the AndCarryOn setting is on.
            Text.text = atom.Text + (!GameSettings.Instance.AndCarryOn ? string.Empty : "...");
        }
        else
        {
            Text.text = atom.Text;
        }

        Used = false;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        Cloud.Instance.Selected = this;
    }
}
