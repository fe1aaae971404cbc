/*
 * Button showing a grammar Atom's text, with its Group in brackets for objects, and passing clicks
 * to the test controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGrammarButton : MonoBehaviour
{
  public Atom Atom;
  public Text Text;

  public void SetAtom(Atom atom)
  {
    this.Atom = atom;
    this.Text.text = atom.IsObject() ? atom.Text + "(" + atom.Group + ")" : atom.Text;
  }

  public void OnClicked()
  {
    TestGrammarController.TestInstance.OnAtomClicked(this.Atom);
  }
}
