using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers to find objects by name below a GameObject, instantiate Resources prefabs, read the
/// system language and rate-limit actions.
/// </summary>
public static class MTUtils
{
    private static Dictionary<string, float> sDic_ClickTime = new Dictionary<string, float>();

    /// <summary> Component T of the first object named childName below go, or null. </summary>
    public static T FindComponent<T>(this GameObject go, string childName) where T : Component
    {
        GameObject child = FindGameObjectByNameInAllChildren(go, childName);
        return child == null ? null : child.GetComponent<T>();
    }

    /// <summary> The object at path (names joined by '/') below go, else the first of that name. </summary>
    public static GameObject FindGameObject(GameObject go, string path)
    {
        if (go == null)
        {
            return null;
        }
        Transform t = go.transform.Find(path);
        return t != null ? t.gameObject : FindGameObjectByNameInAllChildren(go, path);
    }

    public static GameObject FindGameObjectByName(GameObject go, string name)
    {
        return FindGameObjectByNameInAllChildren(go, name);
    }

    /// <summary> Depth-first search of all descendants, active or not; null when none matches. </summary>
    public static GameObject FindGameObjectByNameInAllChildren(GameObject go, string name)
    {
        if (go == null)
        {
            return null;
        }
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = FindGameObjectByNameInAllChildren(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static GameObject Instantiate(string path)
    {
        return Instantiate(path, null);
    }

    /// <summary> A new instance of the Resources prefab at path under parent, or null when missing. </summary>
    public static GameObject Instantiate(string path, Transform parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        if (prefab == null)
        {
            Debug.LogError("MTUtils: no prefab at " + path);
            return null;
        }
        return Object.Instantiate(prefab, parent);
    }

    /// <summary> Instantiate under the parent object. </summary>
    public static GameObject InstantiateDump(string path, GameObject parent)
    {
        return Instantiate(path, parent == null ? null : parent.transform);
    }

    /// <summary> The system language as a lower-case English name, such as "english" or "chinese". </summary>
    public static string GetLanguage()
    {
        return Application.systemLanguage.ToString().ToLower();
    }

    /// <summary> False when called with the same key less than interval seconds ago (real time). </summary>
    public static bool CanClick(string key, float interval)
    {
        float now = Time.realtimeSinceStartup;
        float last;
        if (sDic_ClickTime.TryGetValue(key, out last) && now >= last && now - last < interval)
        {
            return false;
        }
        sDic_ClickTime[key] = now;
        return true;
    }
}
