/*
 * Instantiate overloads that place a prefab copy as if the prefab's local pose were relative to
 * parent, optionally via KSpawnPool and optionally left parented. GetPath builds a transform's
 * hierarchy path.
 */
using System;
using UnityEngine;

public class TransformUtils 
{
	#region public functions

	public static T Instantiate<T>(T prefab, Transform parent, bool linked) where T : Component
	{
		if (prefab)	
		{
			// The world pose is computed before parenting. Example: an unrotated, unscaled parent
			// at (10,0,0) and a prefab at local (1,2,0) give (11,2,0).
			var position = parent.TransformPoint(prefab.transform.localPosition);
			var rotation = parent.rotation * prefab.transform.localRotation;

			var t = Component.Instantiate(prefab, position, rotation) as T;
			// Assigning parent keeps the world pose, so linked and unlinked copies land in the
			// same place.
			t.transform.parent = linked ? parent : null;

			return t;
		}
		return null;
	}

	public static T Instantiate<T>(T prefab, Transform parent, bool linked, bool pooled) where T : Component
	{
		if (prefab)	
		{
			var position = parent.TransformPoint(prefab.transform.localPosition);
			var rotation = parent.rotation *prefab.transform.localRotation;
			
			var t = pooled ? KSpawnPool.Spawn<T>(prefab, position, rotation) : Component.Instantiate(prefab, position, rotation) as T;
			t.transform.parent = linked ? parent : null;
			
			return t;
		}
		return null;
	}


	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		if (prefab)	
		{
			// Parents first, then copies the prefab's local pose, and removes Unity's "(Clone)"
			// suffix by reusing the prefab's name.
			var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.name = prefab.name;
			go.transform.parent = parent;
			go.transform.localPosition = prefab.transform.localPosition;
			go.transform.localRotation = prefab.transform.localRotation;
			go.transform.localScale = prefab.transform.localScale;
			
			return go;
		}
		return null;
	}

	public static T Instantiate<T>(T prefab, Transform parent) where T : Component
	{
		// Parented and posed as the GameObject overload does.
		return prefab ? Instantiate(prefab.gameObject, parent).GetComponent<T>() : null;
	}

	public static GameObject Instantiate(GameObject prefab, Transform parent, bool linked)
	{
		if (prefab)	
		{	
			var position = parent.transform.TransformPoint(prefab.transform.localPosition);
			var rotation = parent.transform.rotation * prefab.transform.localRotation;
			
			var go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
			go.transform.parent = linked ? parent : null;
			
			return go;
		}
		return null;
	}
	
	public static GameObject Instantiate(GameObject prefab, Transform parent, bool linked, bool pooled)
	{
		if (prefab)	
		{	
			var position = parent.transform.TransformPoint(prefab.transform.localPosition);
			var rotation = parent.transform.rotation * prefab.transform.localRotation;
			
			var go = pooled ? KSpawnPool.Spawn(prefab, position, rotation) : (UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject);
			go.transform.parent = linked ? parent : null;
			
			return go;
		}
		return null;
	}

	public static void Instantiate(GameObject prefab,Transform parent,bool linked,bool pooled,ref GameObject GORef,Vector3 postion,bool collected)
	{
		if (prefab)	
		{
			// A previous object in GORef is despawned only when collected is set.
			if(collected && GORef)
			{
					KSpawnPool.Despawn(GORef);
			}
			GORef = pooled ? KSpawnPool.Spawn(prefab) : (UnityEngine.Object.Instantiate(prefab) as GameObject);
			// Scale and postion are applied only when linked; otherwise the object keeps its
			// spawned placement.
			if(linked)
			{
				GORef.transform.parent = linked ? parent : null;
				GORef.transform.localScale = prefab.transform.localScale;
				GORef.transform.localPosition = postion;
			}
		}
	}
	
    public static string GetPath(Transform transform)
    {
        string path = transform.name;
        // Walks up to the root. Example: Leaf under Mid under Root gives "Root/Mid/Leaf".
        for( Transform t = transform.parent; t; t = t.parent )
        {
            path = t.name + "/" + path;
        }
        return path;
    }

	#endregion
}
