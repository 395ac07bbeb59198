/*
 * Adds a GameObject extension that returns an attached component of a given type, adding one only
 * when none exists.
 */
using LitJson;
using UnityEngine;

public static class Extension
{
    public static T GetOrAddComponent<T>(this GameObject go) where T : MonoBehaviour
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
