/*
 * Each enable spawns one pooled prefab at this object's position and rotation.
 */
using UnityEngine;


public class KSimpleSpawner : MonoBehaviour {
	
	public GameObject prefab;
	
	public void OnEnable()
	{
		if(prefab)
		{
			KSpawnPool.Spawn(prefab, this.transform.position, this.transform.rotation);
		}
	}
	
	public void OnDisable()
	{
	}

}
