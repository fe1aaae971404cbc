/*
 * Extension helpers: GetActive reads activeInHierarchy, AsRect casts a Transform to RectTransform
 * or gives null, and Merge copies another dictionary's entries in, overwriting the values of
 * duplicate keys.
 */
using System.Collections.Generic;
using UnityEngine;
 
public static class GameObjectExtensions
{
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }

    public static RectTransform AsRect(this Transform target)
    {
        return target as RectTransform;
    }

    public static void Merge<K, V>(this Dictionary<K, V> target, Dictionary<K, V> other)
    {
        foreach (KeyValuePair<K, V> entry in other)
        {
            target[entry.Key] = entry.Value;
        }
    }
}
