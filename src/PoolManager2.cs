using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances whose scripts reset themselves through Poolable; any other object is destroyed
/// on return and instantiated fresh, so its Awake and Start run again.
/// </summary>
public static class PoolManager2
{
	static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position);
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position)
	{
		GameObject obj = null;
		List<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool))
		{
			// Pooled objects die with their scene or parent, so destroyed entries are skipped.
			while (obj == null && pool.Count > 0)
			{
				obj = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
		}
		if (obj == null)
		{
			obj = Object.Instantiate(prefab, position, prefab.transform.rotation);
			if (obj.GetComponent<Poolable>() != null)
				prefabs[obj] = prefab;
		}
		else
			obj.transform.position = position;
		obj.SetActive(true);
		foreach (Poolable p in obj.GetComponentsInChildren<Poolable>(true))
			p.OnSpawned();
		return obj;
	}

	public static void ReturnToPoolOrDestroy(GameObject obj)
	{
		if (obj == null)
			return;
		GameObject prefab;
		if (!prefabs.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
			pools[prefab] = pool = new List<GameObject>();
		if (pool.Contains(obj))
			return;
		foreach (Poolable p in obj.GetComponentsInChildren<Poolable>(true))
			p.OnPooled();
		obj.SetActive(false);
		pool.Add(obj);
	}
}
