using System;
using UnityEngine;

public static class GameObjectHelper
{
    /// <summary>
    /// The T on the descendant of root called name, or null.
    /// </summary>
    public static T GetGo<T>(GameObject root, string name)
    {
        var node = Array.Find(root.transform.GetComponentsInChildren<Transform>(), t => t.name == name);
        return node == null ? default : node.GetComponent<T>();
    }
}
