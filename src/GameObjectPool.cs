using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab, reused: a released copy waits, hidden under the root, for an AddChild;
/// they come back in the order they were released, so a list drawn again keeps its order.
/// </summary>
public class GameObjectPool
{
    private GameObject prefab;
    private GameObject root;
    private List<GameObject> used = new List<GameObject>();
    private List<GameObject> free = new List<GameObject>();

    public void Initialize(GameObject prefab, GameObject root)
    {
        this.prefab = prefab;
        this.root = root;
    }

    public GameObject AddChild(GameObject parent)
    {
        GameObject go;
        if (free.Count > 0)
        {
            go = free[0];
            free.RemoveAt(0);
            go.transform.SetParent(parent.transform);
        }
        else
        {
            go = NGUITools.AddChild(parent, prefab);
        }
        go.SetActive(true);
        used.Add(go);
        return go;
    }

    public void Release(GameObject go)
    {
        if (used.Remove(go))
        {
            go.SetActive(false);
            go.transform.SetParent(root != null ? root.transform : null);
            free.Add(go);
        }
    }

    /// <summary>
    /// Destroys the copies waiting in the pool; copies still in use stay and may be released later.
    /// </summary>
    public void Clear()
    {
        foreach (GameObject go in free)
        {
            Object.Destroy(go);
        }
        free.Clear();
    }
}
