using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of the prefabs of PrefabManager.Prefabs by name: a spawn takes an idle copy or makes a
/// new one, a despawn deactivates it and keeps it for the next spawn.
/// </summary>
public static class PoolUtil
{
	private static Dictionary<string, List<Transform>> idle = new Dictionary<string, List<Transform>>();

	private static Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();

	public static T Spawn<T>(string name)
	{
		return Spawn<T>(name, PrefabManager.Prefabs[name].position);
	}

	public static T Spawn<T>(string name, Vector3 position)
	{
		List<Transform> pool;
		if (!idle.TryGetValue(name, out pool))
		{
			pool = new List<Transform>();
			idle[name] = pool;
		}
		// Copies that went with an unloaded level are dropped.
		pool.RemoveAll(t => t == null);

		Transform copy;
		if (pool.Count > 0)
		{
			copy = pool[0];
			pool.RemoveAt(0);
			copy.position = position;
			copy.gameObject.SetActive(true);
		}
		else
		{
			copy = (Transform)Object.Instantiate(PrefabManager.Prefabs[name], position, Quaternion.identity);
			copy.name = name;
			spawned[copy] = name;
		}
		return copy.GetComponent<T>();
	}

	public static void Despawn(Transform transform)
	{
		string name;
		if (!transform.gameObject.activeSelf || !spawned.TryGetValue(transform, out name))
		{
			transform.gameObject.SetActive(false);
			return;
		}
		transform.gameObject.SetActive(false);
		idle[name].Add(transform);
	}
}
