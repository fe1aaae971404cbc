/*
 * Holds left and right panel references for an atom editor view. Start, Update and its click and
 * edit handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

public class AtomEditor : MonoBehaviour
{
    public GameObject LeftPanel;
    public GameObject RightPanel;

    GameObject LeftPrefab;
    GameObject RightPrefab;

    void Start()
    {
    }

    void Update()
    {
    }
    
    void OnLeftClick( Atom clickedAtom, GameObject button )
    {
    }
    
    void OnEndEdit( Atom startAtom, Atom endAtom, InputField field)
    {
    }
}
