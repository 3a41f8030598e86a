// Stands in for the community ObjectPool script: spawns copies of a prefab, reusing pooled copies that were deactivated.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static readonly Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

	public static void CreatePool(Transform prefab)
	{
		if (!pools.ContainsKey(prefab)) pools[prefab] = new List<Transform>();
	}

	public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
	{
		if (!pools.TryGetValue(prefab, out List<Transform> pool))
			return (Transform)Object.Instantiate(prefab, position, rotation);
		pool.RemoveAll(t => !t);
		Transform obj = pool.Find(t => !t.gameObject.activeSelf);
		if (obj)
		{
			obj.position = position;
			obj.rotation = rotation;
			obj.gameObject.SetActive(true);
		}
		else
		{
			obj = (Transform)Object.Instantiate(prefab, position, rotation);
			pool.Add(obj);
		}
		return obj;
	}
}
