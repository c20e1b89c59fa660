/*
 * Turns local 2D points into world-space line points with a padded bounding box, and registers
 * itself with the terrain for its layer through AddStaticLineCollider. Bounce, friction and speed
 * limits are read from the KSurfaceInfo required on the same object. Awake sizes the point buffer,
 * OnEnable fills it and registers, OnDisable unregisters, and non-static surfaces refresh points
 * and bounds each physics step.
 */
using UnityEngine;

[RequireComponent(typeof(KSurfaceInfo))]
public class KSurface : MonoBehaviour
{
	public KTerrainLayer terrainLayer;

	public KPlayerLayer playerLayerMask = KPlayerLayer.Player;

	public bool isStatic = true;

	public bool usePoint;

	public Vector2[] localPoints;

	private Vector2 _pointsBoundsMin;

	private Vector2 _pointsBoundsMax;

	private Vector2[] _points;

	private Transform _transform;

	private KSurfaceInfo _surfaceInfo;

	public KSurfaceInfo surfaceInfo
	{
		get
		{
			return _surfaceInfo;
		}
		set
		{
			_surfaceInfo = value;
		}
	}

	public KSurfaceType surfaceType => _surfaceInfo.surfaceType;

	public KTerrainType terrainType => _surfaceInfo.terrainType;

	public float bounce => _surfaceInfo.bounce;

	public float friction => _surfaceInfo.friction;

	public float minSpeed => _surfaceInfo.minSpeed;

	public float maxNormalSpeed => _surfaceInfo.maxNormalSpeed;

	public Vector2[] points => _points;

	public Vector2 pointsBoundsMin => _pointsBoundsMin;

	public Vector2 pointsBoundsMax => _pointsBoundsMax;

	public void BreakLine(KPlayerMajor player)
	{
	}

	private void Awake()
	{
		// The buffer length is fixed here, and the later loops run over _points.Length rather than
		// localPoints.Length.
		_points = new Vector2[localPoints.Length];
		_surfaceInfo = GetComponent<KSurfaceInfo>();
		_transform = base.transform;
	}

	private void OnEnable()
	{
		KTerrain terrainForLayer = KTerrain.GetTerrainForLayer(terrainLayer);
		// Points and bounds are computed, and the surface registered, only when a terrain exists
		// for this layer.
		if (terrainForLayer)
		{
			// Bounds start inverted so the first point sets both min and max.
			_pointsBoundsMin = new Vector2(float.MaxValue, float.MaxValue);
			_pointsBoundsMax = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < _points.Length; i++)
			{
				_points[i] = _transform.TransformPoint(localPoints[i]);
				_pointsBoundsMin = Vector2.Min(_pointsBoundsMin, _points[i]);
				_pointsBoundsMax = Vector2.Max(_pointsBoundsMax, _points[i]);
			}
			// Bounds grow by 0.01 each way: points from (0,0) to (2,1) give (-0.01,-0.01) to
			// (2.01,1.01).
			_pointsBoundsMin -= new Vector2(0.01f, 0.01f);
			_pointsBoundsMax += new Vector2(0.01f, 0.01f);
			terrainForLayer.AddStaticLineCollider(this);
		}
	}

	private void OnDisable()
	{
		KTerrain terrainForLayer = KTerrain.GetTerrainForLayer(terrainLayer);
		if (terrainForLayer)
		{
			terrainForLayer.RemoveStaticLineCollider(this);
		}
	}

	private void FixedUpdate()
	{
		// Static surfaces keep the positions computed in OnEnable; moving ones recompute here
		// every physics step but are not registered again.
		if (!isStatic)
		{
			_pointsBoundsMin = new Vector2(float.MaxValue, float.MaxValue);
			_pointsBoundsMax = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < _points.Length; i++)
			{
				_points[i] = _transform.TransformPoint(localPoints[i]);
				_pointsBoundsMin = Vector2.Min(_pointsBoundsMin, _points[i]);
				_pointsBoundsMax = Vector2.Max(_pointsBoundsMax, _points[i]);
			}
			_pointsBoundsMin -= new Vector2(0.01f, 0.01f);
			_pointsBoundsMax += new Vector2(0.01f, 0.01f);
		}
	}
}
