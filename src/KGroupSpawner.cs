/*
 * Places one pooled prefab instance as a child at each offset whenever enabled, then raises
 * CompletedEvent with the category and group size once no children remain; OnDespawn returns
 * members still parented here to the pool.
 */
using System;
using UnityEngine;


public class KGroupSpawner : MonoBehaviour
{

	public static Action<string, int> CompletedEvent;

	public string category;
	public GameObject prefab;
	public GameObject[] prefabs;
	public Vector3[] offsets;
	
	private bool _complete = false;
	
	private GameObject[] _gameObjs;
	
	void Awake()
	{
		_gameObjs = new GameObject[offsets.Length];
	}
	
	void OnEnable()
	{
		
		for(int i = 0; i < offsets.Length; ++i)
		{
			_gameObjs[i] = KSpawnPool.Spawn(prefab);
			_gameObjs[i].transform.parent = transform;
			_gameObjs[i].transform.localPosition = offsets[i];
		}
		_complete = false;			
	}	 	

	public void OnDespawn()
	{
		for(int i = 0; i < _gameObjs.Length; ++i)
		{
			if(_gameObjs[i] && _gameObjs[i].transform.parent == transform)
			{
				KSpawnPool.Despawn(_gameObjs[i]);
			}			
		}
	}	
	
	
	void Update()
	{
		// Fires once per enable, when childCount reaches zero after every member is despawned or
		// moved elsewhere.
		if(_complete == false)
		if(this.transform.childCount == 0)
		{
			_complete = true;
			if(CompletedEvent != null) CompletedEvent(this.category, _gameObjs.Length);
		}
	}
}
