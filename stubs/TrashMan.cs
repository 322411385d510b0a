// Stand-in for the TrashMan object-pool plug-in: only what src/ calls, written from its callers.
using System.Collections.Generic;
using UnityEngine;

public static class TrashMan
{
    // Despawned copies waiting for reuse, by prefab.
    static readonly Dictionary<GameObject, List<GameObject>> _despawned =
        new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

    // The prefab each spawned copy was made from.
    static readonly Dictionary<GameObject, GameObject> _prefabOf =
        new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool;
        if (_despawned.TryGetValue(prefab, out pool))
        {
            while (pool.Count > 0)
            {
                GameObject go = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                if (go == null)
                {
                    // Destroyed while despawned (e.g. on scene reload): forget it.
                    _prefabOf.Remove(go);
                    continue;
                }
                go.transform.position = position;
                go.transform.rotation = rotation;
                go.SetActive(true);
                return go;
            }
        }

        var made = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        made.SetActive(true);
        _prefabOf[made] = prefab;
        return made;
    }

    public static void despawn(GameObject go)
    {
        if (go == null)
            return;
        go.SetActive(false);

        GameObject prefab;
        if (!_prefabOf.TryGetValue(go, out prefab))
            return;  // not one of ours: just deactivated
        List<GameObject> pool;
        if (!_despawned.TryGetValue(prefab, out pool))
            _despawned[prefab] = pool = new List<GameObject>();
        if (!pool.Contains(go))
            pool.Add(go);
    }
}
