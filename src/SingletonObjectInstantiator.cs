/*
 * Creates one copy of a prefab on Awake, unless an object of the type named by RequiredType is
 * already found in the scene.
 */
using UnityEngine;

public class SingletonObjectInstantiator : MonoBehaviour
{
    public GameObject ObjectPrefab;
    public string RequiredType = string.Empty;
    void Awake()
    {
        if (ObjectPrefab)
        {
            if (RequiredType.Length > 0)
            {
                // If the name does not resolve to a type, nothing is instantiated, while an empty
                // name instantiates unconditionally.
                var objType = System.Type.GetType(RequiredType);
                if (objType != null)
                {
                    var existing = GameObject.FindObjectOfType(objType);
                    if (existing)
                    {
                        Debug.Log("SingletonObjectInstantiator: " + existing + " is already exist");
                    }
                    else
                    {
                        Instantiate(ObjectPrefab);
                    }
                }
            }
            else
            {
                Instantiate(ObjectPrefab);
            }

        }
    }
}
