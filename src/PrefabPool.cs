using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of prefabs: an instance that was deactivated is free to be handed out again.
/// Instances are made under the given parent.
/// </summary>
public class PrefabPool
{
    private readonly Transform parent;
    private readonly Dictionary<GameObject, List<GameObject>> instances = new Dictionary<GameObject, List<GameObject>>();

    public PrefabPool(Transform parent)
    {
        this.parent = parent;
    }

    /// <summary>
    /// Makes inactive instances until the pool of prefab holds count of them.
    /// </summary>
    public void warmup(GameObject prefab, int count)
    {
        List<GameObject> list = pooled(prefab);
        while (list.Count < count)
        {
            GameObject go = Object.Instantiate(prefab, parent);
            go.SetActive(false);
            list.Add(go);
        }
    }

    /// <summary>
    /// An inactive pooled instance, or a new one, made active.
    /// </summary>
    public GameObject getInstance(GameObject prefab)
    {
        List<GameObject> list = pooled(prefab);
        GameObject go = list.Find(instance => instance != null && !instance.activeSelf);
        if (go == null)
        {
            go = Object.Instantiate(prefab, parent);
            list.Add(go);
        }
        go.SetActive(true);
        return go;
    }

    private List<GameObject> pooled(GameObject prefab)
    {
        List<GameObject> list;
        if (!instances.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            instances.Add(prefab, list);
        }
        return list;
    }
}
