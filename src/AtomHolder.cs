/*
 * Lets a GameObject carry a reference to one Atom; its callbacks do nothing.
 */
using UnityEngine;

public class AtomHolder : MonoBehaviour {

    public Atom Atom;

    void Start()
    {

    }

    void Update()
    {
    }
}
