/*
 * Spawns and culls pooled objects along the terrain within a window around the camera's horizontal
 * view, on each FixedUpdate. Each update first culls, then spawns procedurally, then spawns
 * manually queued prefabs. Procedural spawning moves a cursor to the right in steps of spawnStep
 * and tries each spawn param in list order at each position. A successful spawn moves the cursor
 * past the new object. Each param has a SpawnInfo that tracks its grouping, spacing and live
 * instances. OnEnable and SetSpawnParamsArray register params and set _firstSpawn, so the next
 * update resets the cursor and all per-param state; OnDisable despawns the tracked instances and
 * clears all state.
 */
using UnityEngine;
using System.Collections.Generic;

public class KSpawner : MonoBehaviour
{
	/// <summary>
	/// A ManualSpawn request, held until its x comes before the forward edge of the spawn window.
	/// </summary>
	class QueuedSpawnParams
	{
		public string prefabKey;
		public Vector3 position;
		public Quaternion rotation;
	}
	
	/// <summary>
	/// Runtime state for one KSpawnParams, created by RegisterSpawnParams and reset on the first
	/// update after enabling.
	/// </summary>
	class SpawnInfo
	{
		public bool enabled;
		/// <summary>
		/// Counts spawns in the current group; once it exceeds maxGroupCount, the next attempt is
		/// spent starting a new group.
		/// </summary>
		public int groupIndex;
		public int maxGroupCount;
		public float lastRadius;
		public float lastSeparation;
		public float lastSpawnPosition;
		public GameObject lastSpawnedInstance;
		public List<GameObject> spawnedInstances = new List<GameObject>();
		
		/// <summary>
		/// Checked against maxAcitveCount; it only shrinks when UpdateCulling removes entries.
		/// </summary>
		public int activeCount { get { return spawnedInstances.Count; } }
		
		/// <summary>
		/// A GameObject already in the list is not added again, so it is not counted twice.
		/// </summary>
		public bool AddInstance(GameObject gameObj)
		{
			if (!spawnedInstances.Contains(gameObj))
			{
				spawnedInstances.Add(gameObj);
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Set in Awake, only for the primary spawner on the game terrain layer.
	/// </summary>
	public static KSpawner Instance;
	public bool isPrimary;
	public KTerrainLayer terrainLayer;
	public int initialSpawnOffset;
	public KSpawnParams[] spawnParamsArray;
	public int spawnStep = 1;
	/// <summary>
	/// World-unit margins past the left and right camera edges that bound spawning and default
	/// culling.
	/// </summary>
	private int backwardSpawnOffset = 100;
	private int forwardSpawnOffset = 100;
	/// <summary>
	/// Objects from queued spawning; culling only checks them against the back edge.
	/// </summary>
	private List<GameObject> _queuedGameObjs = new List<GameObject>();
	private List<KSpawnParams> _spawnParamsList = new List<KSpawnParams>();
	private Dictionary<KSpawnParams, SpawnInfo> _spawnInfoDictionary = new Dictionary<KSpawnParams, SpawnInfo>();
	private Dictionary<string, Queue<QueuedSpawnParams>> _queuedSpawnParamsDictionary = new Dictionary<string, Queue<QueuedSpawnParams>>();
	/// <summary>
	/// Each interval is stored as x = min, y = max.
	/// </summary>
	private List<Vector2> _spawnBlockedIntervals = new List<Vector2>();
	private bool _firstSpawn;
	/// <summary>
	/// The spawn cursor's world x; during play it only moves forward, so each position is visited
	/// once.
	/// </summary>
	private float _currentPosition;
	/// <summary>
	/// The right edge of the last spawned object (its x plus its radius), shared by all params, so
	/// objects of different kinds don't overlap.
	/// </summary>
	private float _minSpawnPosition;
	
	public void AddSpawnBlocked(float min, float max)
	{
		// Intervals that end at or before the current minimum spawn position are dropped.
		if (_minSpawnPosition < max)
		{
			_spawnBlockedIntervals.Add(new Vector2(min, max));
		}
	}
	
	public bool IsBlocked(KTerrain terrain)
	{
		return false;
	}
	
	/// <summary>
	/// Requests are queued per prefab key in FIFO order. UpdateQueuedSpawning stops at the first
	/// entry per key that lies past the window, so entries enqueued out of x order wait behind it.
	/// </summary>
	public void ManualSpawn(string prefabKey, Vector3 position, Quaternion rotation)
	{
		Queue<QueuedSpawnParams> paraQueue;
		
		if (_queuedSpawnParamsDictionary.TryGetValue(prefabKey, out paraQueue))
		{
			paraQueue.Enqueue(new QueuedSpawnParams { prefabKey = prefabKey, position = position, rotation = rotation });
			return;
		}
		
		paraQueue = new Queue<QueuedSpawnParams>();
		paraQueue.Enqueue(new QueuedSpawnParams { prefabKey = prefabKey, position = position, rotation = rotation });
		_queuedSpawnParamsDictionary.Add(prefabKey, paraQueue);
	}
	
	public void SetSpawnParamsArray(KSpawnParams[] spArray)
	{
		// Appends to the current list; params already registered keep their SpawnInfo, but
		// _firstSpawn resets every entry on the next update.
		_spawnParamsList.AddRange(spArray);
		foreach (var param in _spawnParamsList)
			RegisterSpawnParams(param);
		
		_firstSpawn = true;
	}
	
	/// <summary>
	/// Returns the existing SpawnInfo for params already registered. A new SpawnInfo stays disabled
	/// until the first-spawn reset copies debugEnable into it.
	/// </summary>
	private SpawnInfo RegisterSpawnParams(KSpawnParams spawnParams)
	{
		if (!_spawnInfoDictionary.ContainsKey(spawnParams))
		{
			var spawnInfo = new SpawnInfo();
			_spawnInfoDictionary[spawnParams] = spawnInfo;
			return spawnInfo;
		}
	
		return _spawnInfoDictionary[spawnParams];
	}
	
	private GameObject TrySpawn(KSpawnParams spawnParams, float height, Vector3 normal, KSpawnFlags spawnFlags, KCurveChecker curveChecker)
	{
		SpawnInfo info;
		if (!_spawnInfoDictionary.TryGetValue(spawnParams, out info))
			return null;
		
		// Checks run in order: enabled, required travel distance, active limit, then slope. Each
		// check except enabled can be skipped by its flag. The slope is the angle from up, signed
		// by the side the normal leans to, so a 30° slope reads +30 or -30.
		if (!info.enabled ||
			(((spawnFlags & KSpawnFlags.IgnoreDistance) == 0) && (_currentPosition < spawnParams.requiredDistance)) ||
			(((spawnFlags & KSpawnFlags.IgnoreLimit) == 0) && (info.activeCount >= spawnParams.maxAcitveCount)) ||
			(((spawnFlags & KSpawnFlags.IgnoreSlope) == 0) && (!spawnParams.ContainSlope(Vector3.Angle(Vector3.up, normal) * Mathf.Sign(normal.x))))) //不根据角度生成
			return null;
		
		//blackList
		if (spawnParams.blackListCurves.Length > 0 && curveChecker != null && curveChecker.ContainsAnyCurves(spawnParams.blackListCurves, _currentPosition, spawnParams.blackListDistance))
			return null;
		
		// Spacing rule: for example, with lastSpawnPosition 10 and lastSeparation 4, this param
		// can't spawn again before x = 14.
		if (_currentPosition < (_minSpawnPosition + info.lastRadius) || _currentPosition < (info.lastSpawnPosition + info.lastSeparation))
			return null;
		
		// With groupCount 2, spawns happen at groupIndex 0, 1 and 2, so a group has groupCount + 1
		// objects. At 3 this branch resets, and the param then waits the larger separation gap
		// from its last spawn.
		if (info.groupIndex > info.maxGroupCount)
		{
			info.groupIndex = 0;
			info.maxGroupCount = spawnParams.groupCount;
			info.lastSeparation = spawnParams.separation;
			return null;
		}
		
		info.groupIndex++;
		// Z comes from the spawner itself, and terrainOffset is applied last.
		var objPos = new Vector3(_currentPosition, height, transform.position.z) + spawnParams.terrainOffset;
		// LookRotation with the normal as up tilts the object to lie along the slope.
		var objRot = spawnParams.matchSlopeRotation ? Quaternion.LookRotation(Vector3.forward, normal) : Quaternion.identity;
		
		var gameObj = KSpawnPool.Spawn(spawnParams.prefab, objPos, objRot);
		
		//设置Parent和scale
		gameObj.transform.parent = this.transform;
		gameObj.transform.localScale = Vector3.one * spawnParams.scaleFactor;
		
		info.lastRadius = spawnParams.radius;
		// Inside a group, members follow at twice the radius, for example every 3 units for radius
		// 1.5.
		info.lastSeparation = info.lastRadius + info.lastRadius;
		info.lastSpawnPosition = _currentPosition;
		info.lastSpawnedInstance = gameObj;

		info.AddInstance(gameObj);
		
		_minSpawnPosition = _currentPosition + info.lastRadius;
		// The cursor jumps past the new object; the caller skips its spawnStep increment, so the
		// loop resumes from here.
		_currentPosition = _minSpawnPosition;
		
		return gameObj;
	}
	
	private void UpdateSpawning(KTerrain terrain, float cameraLeft, float cameraRight)
	{
		var beginSpawnX = cameraLeft - (float)backwardSpawnOffset;
		var endSpawnX = cameraRight + (float)forwardSpawnOffset;
		
		if (_firstSpawn)
		{
			_currentPosition = beginSpawnX + (float)initialSpawnOffset;
			_minSpawnPosition = _currentPosition;
		
			foreach (var kv in _spawnInfoDictionary)
			{
				kv.Value.enabled = kv.Key.debugEnable;
				kv.Value.maxGroupCount = kv.Key.groupCount;
				kv.Value.lastRadius = kv.Key.radius;
				kv.Value.lastSeparation = kv.Key.separation;
				kv.Value.lastSpawnPosition = _currentPosition;
			}
			
			_firstSpawn = false;
		}
		
		// If the camera has moved ahead, the cursor jumps to the back edge instead of filling the
		// distance left behind.
		_currentPosition = Mathf.Max(_currentPosition, beginSpawnX);

		while (_currentPosition < endSpawnX)
		{
			float height;
			Vector3 normal;
			
			// Where there is no ground, the pass stops without moving the cursor, and the next
			// update retries the same x.
			if (terrain.GetGroundHeightAndNormal(_currentPosition, out height, out normal))
			{
				var curveChecker = terrain.GetCurveChecker(_currentPosition);	
				
				foreach (var param in _spawnParamsList)
				{
					// A returned GameObject counts as true, so the first param that spawns ends
					// the tries at this position.
					if (TrySpawn(param, height, normal, param.spawnFlag, curveChecker))
						goto exitloop;
				}
			}
			else break;
			
			_currentPosition += spawnStep;
			exitloop:;
		}
	}
	
	private void UpdateQueuedSpawning(KTerrain terrain, float cameraLeft, float cameraRight)
	{
		var spawnZ = transform.position.z;
		var endSpawnX = cameraRight + (float)forwardSpawnOffset;
		
		foreach (var kv in _queuedSpawnParamsDictionary)
		{
			if (kv.Value.Count == 0)
				continue;
			
			var prefab = KAssetManager.GetPrefabByName(kv.Key);
			
			// A prefab that can't be found leaves its queue untouched for later updates.
			if (!prefab)
				continue;
			
			// Only the forward edge is checked, so requests already behind the camera are still
			// spawned.
			while (kv.Value.Count > 0 && kv.Value.Peek().position.x < endSpawnX)
			{
				var param = kv.Value.Dequeue();
				// The spawner's z is added to the requested position.
				var position = param.position + new Vector3(0.0f, 0.0f, spawnZ);
				var rotation = param.rotation;
				var spawnObject = KSpawnPool.Spawn(prefab, position, rotation);
				
				spawnObject.transform.parent = this.transform;
				
				if (!_queuedGameObjs.Contains(spawnObject))
					_queuedGameObjs.Add(spawnObject);
			}
		}
	}
	
	private void UpdateCulling(float cameraLeft, float cameraRight)
	{
		foreach (var kv in _spawnInfoDictionary)
		{
			// Each param's cull window is the wider of the default margin and its own cull
			// distance.
			var beginCullX = cameraLeft - (float)Mathf.Max(backwardSpawnOffset, kv.Key.cullBehindDistance);
			var endCullX = cameraRight + (float)Mathf.Max(forwardSpawnOffset, kv.Key.cullForwardDistance);
			
			// Iterating backwards lets RemoveAt run without skipping entries.
			for (int i = kv.Value.spawnedInstances.Count - 1; i >= 0; i--)
			{
				var gameObj = kv.Value.spawnedInstances[i];
				// A copy that went back to the pool by itself no longer counts as active.
				if (!gameObj.activeSelf)
				{
					kv.Value.spawnedInstances.RemoveAt(i);
					continue;
				}
					
				var currentX = gameObj.transform.position.x;

				if (currentX < beginCullX || currentX > endCullX)
				{
					// The group spawner is notified before its object returns to the pool.
					var grpSpawner = gameObj.GetComponent<KGroupSpawner>();
					if (grpSpawner)
						grpSpawner.OnDespawn();
					kv.Value.spawnedInstances.RemoveAt(i);
					
					KSpawnPool.Despawn(gameObj);
				}
			}
		}
		
		foreach (var gameObj in _queuedGameObjs)
		{
			// Queued objects use only the default margins and are culled only behind the camera.
			var beginCullX = cameraLeft - (float)backwardSpawnOffset;
			var endCullX = cameraRight + (float)forwardSpawnOffset;
			
			if (!gameObj || !gameObj.activeSelf)
				continue;
			
			var currentX = gameObj.transform.position.x;
			
			if (currentX < beginCullX)
				KSpawnPool.Despawn(gameObj);
		}
	}
	
	protected virtual void Awake()
	{
		if (terrainLayer == KTerrainLayer.kGame && isPrimary)
			Instance = this;
	}
	
	protected virtual void OnEnable()
	{
		_spawnParamsList.AddRange(spawnParamsArray);
		foreach (var param in _spawnParamsList)
			RegisterSpawnParams(param);
		
		_firstSpawn = true;
	}
	
	/// <summary>
	/// The Unity null check skips destroyed objects. All registries are cleared, so OnEnable starts
	/// from the inspector array again.
	/// </summary>
	protected virtual void OnDisable()
	{
		foreach (var info in _spawnInfoDictionary.Values)
		{
			foreach (var gameObj in info.spawnedInstances)
			{
				if (gameObj)
					KSpawnPool.Despawn(gameObj);
			}
		}
		
		_spawnInfoDictionary.Clear();
		_queuedSpawnParamsDictionary.Clear();
		_spawnParamsList.Clear();
		_spawnBlockedIntervals.Clear();
	}
	
	protected virtual void FixedUpdate()
	{
		var terrain = KTerrain.GetTerrainForLayer(terrainLayer);

		// Without terrain on this layer, culling and spawning both stop.
		if (!terrain)
			return;

		var mainCamera = KGameCamera.GameCamera;
		// The depth from the camera to the spawner's plane, so the viewport edges map to world x
		// at the spawner's depth.
		var dZ = Mathf.Abs(transform.position.z - mainCamera.transform.position.z);
		var cameraLeft = mainCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, dZ)).x;
		var cameraRight = mainCamera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, dZ)).x;
		
		// Culling runs first, so instances freed this update already count against the active
		// limit before spawning.
		UpdateCulling(cameraLeft, cameraRight);
		UpdateSpawning(terrain, cameraLeft, cameraRight);
		UpdateQueuedSpawning(terrain, cameraLeft, cameraRight);
	}
}
