/*
 * Hand button that sets its atom and text. The text is empty for non-local players. Otherwise it
 * uses the finisher alternative, "..." after connectors, or the plural form, depending on the
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandButton : AtomButton
{
    public void SetAtom(Atom atom, bool LocalPlayer = true, bool usePluralForm = false, bool useAlternative = false)
    {
        AtomHolder.Atom = atom;
        // A non-local player's hand keeps its atom but shows no text.
        if (!LocalPlayer)
            Text.text = string.Empty;
        else if (atom.IsFinisher())
            Text.text = useAlternative ? atom.FinisherAlternative : atom.Text;
        else if (atom.IsConnector())
            Text.text = atom.Text + (!GameSettings.Instance.AndCarryOn ? string.Empty : "...");
        else
            Text.text = usePluralForm ? atom.TextPlural : atom.Text;

        Text.color = Color.white;
        Used = false;
    }
}
