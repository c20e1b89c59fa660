/*
 * Places the game camera each LateUpdate at the followed target plus two eased offsets plus a
 * fading shake. UpdateInterpolate first turns the terrain height ahead of the target into a height
 * factor. UpdatePosition then blends four authored offsets by that factor and by
 * distanceInterpolate, eases toward the result and adds shake. Awake publishes the component as
 * the static Instance that the static helpers read, and Start instantiates camera effect prefabs
 * under the camera for PlayCameraFx and StopCameraFx.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Game execution camera.
/// </summary>
public sealed class KGameCamera : MonoBehaviour
{
	public static KGameCamera Instance;

	public float				terrainHeightMin = 1.0f;		// 摄像头最低视角贴地高度
	public float				terrainHeightMax = 50f;			// 摄像头最高视角贴地高度
	public float				lookAheadDistance = 20f;		// 提前检测的距离

	public Vector3				idleOffset;
	public Vector3				airCloseOffset;
	public Vector3				airFarOffset;
	public Vector3				groundCloseOffset;
	public Vector3				groundFarOffset;

	public float				offsetFilter		= 6.0f;		// 摄像机偏移滤波系数
	public float				playerFilter		= 3.0f;		// 摄像机角色偏移系数

	public float				positionFilter		= 12f;

	private bool				_freed;							// 是否自由视角
	public bool freed { 
		get { return _freed; } 
		set { _freed = value; } 
	}
	private bool				_snaped = false;				// 是否直接贴近目标

	private float				_distanceInterpolate;			// 远近系数
	public float distanceInterpolate { 
		get { return _distanceInterpolate; } 
		set { _distanceInterpolate = value; } 
	}
	private float				_heightInterpolate;				// 地形起伏系数

	private float				_shakeAmplitude;				// 抖动振幅
	private float				_shakeDurationInverse;			// 抖动时间
	private float				_shakeTimer;					// 抖动计时器

	private Camera				_gameCamera;

	private Vector3				_filterOffset;					// 偏移量
	private Vector3				_playerOffset;					// 角色偏移量

	private Vector3				_targetPosition;
	/// <summary>
	/// Follows KPlayerMajor.Instance.lookPosition while a player exists; otherwise it returns the
	/// last position UpdatePosition stored, so the camera holds still.
	/// </summary>
	private Vector3 targetPosition {
		get { 
			if (KPlayerMajor.Instance)
				return KPlayerMajor.Instance.lookPosition;
			return _targetPosition; 
		}
		set { _targetPosition = value; }
	}

	private Hashtable			_cameraFxObjs;

	#region Public Properties
	public static Camera GameCamera { get { return Instance._gameCamera; } }
	public static float DistanceInterpolate { 
		get { return Instance._distanceInterpolate; }
		set { Instance._distanceInterpolate = value; }
	}
		
	public static float HeightInterpolate { 
		get { return Instance._heightInterpolate; }
		set { Instance._heightInterpolate = value; }
	}

	public static Vector3 InitPosition { 
		set { Instance._filterOffset = value; }
	}

	/// <summary>
	/// Subtracts rather than assigns, so repeated sets add up; UpdatePosition then eases the sum
	/// back to zero at playerFilter.
	/// </summary>
	public static Vector3 PlayerOffset { 
		set { Instance._playerOffset -= value; }
	}
	#endregion

	/// <summary>
	/// Needs Start to have filled _cameraFxObjs. An unknown name yields null from the Hashtable,
	/// and nothing happens.
	/// </summary>
	public void PlayCameraFx(string fxName)
	{
		GameObject fxObj = _cameraFxObjs[fxName] as GameObject;
		if (fxObj)
			fxObj.SetActive(true);
	}

	public void StopCameraFx(string fxName)
	{
		GameObject fxObj = _cameraFxObjs[fxName] as GameObject;
		if (fxObj)
			fxObj.SetActive(false);
	}

	/// <summary>
	/// Shake strength fades linearly as _shakeTimer runs down, so a new shake replaces the current
	/// one only if it is stronger than what is left. Example: half a second after Shake(1, 2),
	/// strength 1 remains, so Shake(0.2, 0.8) is ignored and Shake(0.2, 1.5) takes over. A
	/// non-positive duration or amplitude is ignored, which also keeps 1/duration finite.
	/// </summary>
	public void Shake(float duration, float amplitude)
	{
		if (duration > 0.0f && amplitude > 0.0f)
		{
			float oldCurrentAmplitude = _shakeAmplitude * _shakeTimer * _shakeDurationInverse;
			if (amplitude > oldCurrentAmplitude)
			{
				_shakeTimer				= duration;
				_shakeDurationInverse	= 1.0f / duration;
				_shakeAmplitude			= amplitude;		
			}
		}
	}

	private void UpdateInterpolate()
	{
		// Without a game-layer terrain, the factor decays toward 0 (the ground offsets) by
		// deltaTime of the gap each frame. With a terrain that gives no height, the factor keeps
		// its last value.
		KTerrain terrain = KTerrain.GetTerrainForLayer(KTerrainLayer.kGame);
		if (terrain)
		{
			Vector3 lookAheadPosition	= targetPosition;
			lookAheadPosition.x			+= lookAheadDistance;

			float		terrainHeight;

			// Example: with min 1 and max 50, a height of 25.5 gives (25.5-1)/49 = 0.5. Values
			// outside min..max are kept here, and Vector3.Lerp later clamps them to the air or
			// ground offsets.
			if (terrain.GetCameraHeight(lookAheadPosition, out terrainHeight))
				_heightInterpolate = (terrainHeight - terrainHeightMin) / (terrainHeightMax - terrainHeightMin);//所谓高度插补就是目前的高度距离高中低三种摄像机位置偏移之间最短地距离
		}
		else
			_heightInterpolate = Mathf.Lerp(_heightInterpolate, 0.0f, Time.deltaTime);
	}

	private void UpdatePosition(float deltaTime)
	{
		Vector3 offset		= Vector3.zero;
		Vector3 playerPos	= targetPosition;

		if (_freed)
			offset = idleOffset;
		else
		{
			// A height factor of 0 selects the ground pair and 1 the air pair; distanceInterpolate
			// picks between close and far within each pair.
			Vector3 closeOffset	= Vector3.Lerp(airCloseOffset, airFarOffset, _distanceInterpolate);
			Vector3 farOffset	= Vector3.Lerp(groundCloseOffset, groundFarOffset, _distanceInterpolate);

			//根据高度差来按比例插值摄像机的偏移，
			offset = Vector3.Lerp(farOffset, closeOffset, _heightInterpolate);
		}

		if (_snaped)
		{
			_filterOffset = offset;
			_snaped	= false;
		}
		else
		{
			// Exponential easing: with offsetFilter 6 at 60 fps, each frame closes 10% of the gap.
			// At a frame time of 1/6 s or more, Lerp clamps and the offset jumps straight to the
			// target.
			_filterOffset = Vector3.Lerp(_filterOffset, offset, offsetFilter * deltaTime);
			_playerOffset = Vector3.Lerp(_playerOffset, Vector3.zero, playerFilter * deltaTime);
		}

		if (_shakeTimer > 0.0f)
		{
			// Also scaled by deltaTime, then added into _filterOffset, so the jitter stays until
			// the easing pulls it back on later frames.
			float shakeAmplitude = _shakeAmplitude * _shakeTimer * _shakeDurationInverse * deltaTime;
			Vector3 shakeOffset = Vector3.zero;
			shakeOffset.x = Random.Range(-shakeAmplitude, shakeAmplitude);
			shakeOffset.y = Random.Range(-shakeAmplitude, shakeAmplitude);
				
			_shakeTimer -= deltaTime;

			_filterOffset += shakeOffset;
		}

		{
			// Only height is eased: x and z follow the target directly, while y moves
			// positionFilter*deltaTime of the way from last frame's height, e.g. 12/60 = 20% per
			// frame.
			playerPos.y = Mathf.Lerp(_targetPosition.y, playerPos.y, positionFilter * deltaTime);
			_targetPosition = playerPos;//之所以记一个摄像机自己的playerpos实际上还是认为是highlooker，加入了摄像机自己上下的灵敏度，从角色的视角来看他是平滑的
		}

		transform.position = _targetPosition + _playerOffset + _filterOffset;
	}

	private void Awake()
	{
		Instance        = this;
		_gameCamera     = GetComponent<Camera>();
        // The low setting renders only layer 0, Unity's Default layer.
        if(KConfig.Instance && KConfig.Instance.lowSwitch)
            _gameCamera.cullingMask = (1 << 0);
	}

	// Use this for initialization
	private void Start()
	{
		//加载Camera特效
		GameObject[] cameraFxs = Resources.LoadAll<GameObject>("Prefabs/Fx/Camera");
		// Keyed by prefab name; Hashtable.Add throws if two prefabs share a name.
		_cameraFxObjs = new Hashtable(cameraFxs.Length);
		for (int i =0; i < cameraFxs.Length; i++)
		{
			_cameraFxObjs.Add(cameraFxs[i].name, TransformUtils.Instantiate(cameraFxs[i], transform));
		}
	}

	private void LateUpdate()
	{
		// The height factor is updated first, so the position uses this frame's value. LateUpdate
		// runs after all Update calls, so the target has already moved this frame.
		UpdateInterpolate();
		UpdatePosition(Time.deltaTime);
	}

	/// <summary>
	/// z is the distance in front of the camera, as ViewportToWorldPoint expects.
	/// </summary>
	public static float GetCameraLeft(float z)
	{
		return GameCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, z)).x;
	}
	
	public static float GetCameraRight(float z)
	{
		return GameCamera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, z)).x;
	}
	
	public static float GetCameraTop(float z)
	{
		return GameCamera.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, z)).y;
	}
	
	public static float GetCameraBottom(float z)
	{
		return GameCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, z)).y;
	}
	
	public static float GetCameraWidth(float z)
	{
		Camera camera = GameCamera;
		// Turns a world z into a distance from the camera by subtracting the camera's z, which
		// matches when the camera looks along +z.
		z -= camera.transform.position.z;
		return camera.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, z)).x - camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, z)).x;
	}
	
	public static float GetCameraHeight(float z)
	{
		return 0.0f;
	}

	public static Vector3 ViewportToWorldPoint(Vector3 position)
	{
		return GameCamera.ViewportToWorldPoint(position);
	}

	public static bool IsPointVisible(Vector3 position)
	{
		Vector3 screen = GameCamera.WorldToViewportPoint(position);
		// Accepts viewport coordinates from -1 to 1, so points up to one screen width past the left
		// or bottom edge count as visible, but none past the right or top edge.
		return (screen.x >= -1.0f && screen.x <= 1.0f && screen.y >= -1.0f && screen.y <= 1.0f);
	}
}
