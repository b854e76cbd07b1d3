using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of Resources prefabs by path. A recycled object is deactivated and handed out
/// again, active, by the next CreatePool of the same path.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    private Dictionary<string, GameObject> mDic_Prefab = new Dictionary<string, GameObject>();
    private Dictionary<string, List<GameObject>> mDic_Free = new Dictionary<string, List<GameObject>>();
    private Dictionary<int, string> mDic_Path = new Dictionary<int, string>();

    public GameObject CreatePool(string path, Transform parent)
    {
        return CreatePool(path, PoolType.None, parent);
    }

    /// <summary>
    /// A recycled object is placed under parent with the prefab's local position, rotation and
    /// scale, as a new instance would be. Null when no prefab is at path.
    /// </summary>
    public GameObject CreatePool(string path, PoolType type, Transform parent = null)
    {
        GameObject prefab;
        if (!mDic_Prefab.TryGetValue(path, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                Debug.LogError("PoolManager: no prefab at " + path);
                return null;
            }
            mDic_Prefab[path] = prefab;
        }

        List<GameObject> free;
        if (mDic_Free.TryGetValue(path, out free))
        {
            // Objects destroyed with their parent or scene stay in the list as nulls and are skipped.
            while (free.Count > 0)
            {
                GameObject go = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
                if (go != null)
                {
                    go.transform.SetParent(parent, false);
                    go.transform.localPosition = prefab.transform.localPosition;
                    go.transform.localRotation = prefab.transform.localRotation;
                    go.transform.localScale = prefab.transform.localScale;
                    go.SetActive(true);
                    return go;
                }
            }
        }

        GameObject created = Instantiate(prefab, parent);
        created.SetActive(true);
        mDic_Path[created.GetInstanceID()] = path;
        return created;
    }

    /// <summary>
    /// Deactivates a pooled object for reuse. An object the pool did not create is destroyed.
    /// </summary>
    public void RecycleObj(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        string path;
        if (!mDic_Path.TryGetValue(go.GetInstanceID(), out path))
        {
            Destroy(go);
            return;
        }
        go.SetActive(false);
        List<GameObject> free;
        if (!mDic_Free.TryGetValue(path, out free))
        {
            free = new List<GameObject>();
            mDic_Free.Add(path, free);
        }
        if (!free.Contains(go))
        {
            free.Add(go);
        }
    }

    /// <summary> Recycles go after seconds of scaled time. </summary>
    public void TimingRecycleObj(float seconds, GameObject go)
    {
        StartCoroutine(RecycleLater(seconds, go));
    }

    private IEnumerator RecycleLater(float seconds, GameObject go)
    {
        yield return new WaitForSeconds(seconds);
        RecycleObj(go);
    }
}
