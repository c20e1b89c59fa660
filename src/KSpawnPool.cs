using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of prefab copies. A spawn hands back an idle copy of the prefab (or a new one), placed and
/// activated, so its OnEnable runs again; a despawn deactivates the copy and keeps it for reuse.
/// </summary>
public static class KSpawnPool
{
	static Dictionary<GameObject, List<GameObject>> g_idle = new Dictionary<GameObject, List<GameObject>>();
	static Dictionary<GameObject, GameObject> g_prefabs = new Dictionary<GameObject, GameObject>();

	public static GameObject Spawn(GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
	}

	public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> idle;
		GameObject go = null;
		if (g_idle.TryGetValue(prefab, out idle))
		{
			// Copies destroyed while idle (by a level load) are dropped.
			while (!go && idle.Count > 0)
			{
				go = idle[idle.Count - 1];
				idle.RemoveAt(idle.Count - 1);
			}
		}
		if (go)
		{
			// Placed like a new copy before it is activated.
			go.transform.parent = null;
			go.transform.localScale = prefab.transform.localScale;
			go.transform.position = position;
			go.transform.rotation = rotation;
		}
		else
		{
			go = Object.Instantiate(prefab, position, rotation) as GameObject;
			g_prefabs[go] = prefab;
		}
		go.SetActive(true);
		return go;
	}

	public static T Spawn<T>(T prefab) where T : Component
	{
		return Spawn(prefab.gameObject).GetComponent<T>();
	}

	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return Spawn(prefab.gameObject, position, rotation).GetComponent<T>();
	}

	/// <summary>
	/// An object that did not come from the pool is only deactivated.
	/// </summary>
	public static void Despawn(GameObject go)
	{
		go.SetActive(false);
		GameObject prefab;
		if (g_prefabs.TryGetValue(go, out prefab))
		{
			if (!g_idle.ContainsKey(prefab))
			{
				g_idle[prefab] = new List<GameObject>();
			}
			// A second despawn must not hand the same copy out twice.
			if (!g_idle[prefab].Contains(go))
			{
				g_idle[prefab].Add(go);
			}
		}
	}

	public static void Despawn<T>(T component) where T : Component
	{
		Despawn(component.gameObject);
	}
}
