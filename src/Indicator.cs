/*
 * Base for indicators that are told about round start, switching and disabling.
 */
using UnityEngine;

public abstract class Indicator : MonoBehaviour
{
    public abstract void OnRoundBegin(int index);

    public abstract void Switch();

    public abstract void Disable();
}
