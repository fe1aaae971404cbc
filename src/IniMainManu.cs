/*
 * Forwards Ini to NewStartController.Instance, doing nothing when no instance exists.
 */
using UnityEngine;

public class IniMainManu : MonoBehaviour
{
    public void Ini()
    {
        if (NewStartController.Instance)
        {
            NewStartController.Instance.Ini();
        }
    }
}
