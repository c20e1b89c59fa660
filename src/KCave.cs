using UnityEngine;

/// <summary>
/// A cave: a roof laid over the terrain, with a point column every segmentWidth from this object's
/// position. topHeights (local) give the roof's upper side, which can be run on, and bottomHeights
/// its underside, the cave's ceiling. Like KSurface, it registers with the terrain of its layer
/// while enabled.
/// </summary>
public class KCave : MonoBehaviour
{
	public KTerrainLayer terrainLayer;

	public float segmentWidth = 1.0f;

	public float[] topHeights;

	public float[] bottomHeights;

	private Vector3[] _topPoints;

	private Vector3[] _bottomPoints;

	private Vector2 _pointsBoundsMin;

	private Vector2 _pointsBoundsMax;

	public Vector3[] topPoints => _topPoints;

	public Vector3[] bottomPoints => _bottomPoints;

	public int pointCount => _topPoints.Length;

	public Vector2 pointsBoundsMin => _pointsBoundsMin;

	public Vector2 pointsBoundsMax => _pointsBoundsMax;

	private void Awake()
	{
		int count = Mathf.Min(topHeights.Length, bottomHeights.Length);
		_topPoints = new Vector3[count];
		_bottomPoints = new Vector3[count];
	}

	private void OnEnable()
	{
		KTerrain terrainForLayer = KTerrain.GetTerrainForLayer(terrainLayer);
		if (terrainForLayer)
		{
			// The bounds run exactly from the first to the last column, unpadded, so that KTerrain's
			// lookups of a segment and the one after it stay inside the arrays.
			Vector3 origin = base.transform.position;
			_pointsBoundsMin = new Vector2(float.MaxValue, float.MaxValue);
			_pointsBoundsMax = new Vector2(float.MinValue, float.MinValue);
			for (int i = 0; i < _topPoints.Length; i++)
			{
				_topPoints[i] = origin + new Vector3(i * segmentWidth, topHeights[i], 0.0f);
				_bottomPoints[i] = origin + new Vector3(i * segmentWidth, bottomHeights[i], 0.0f);
				_pointsBoundsMin = Vector2.Min(_pointsBoundsMin, _bottomPoints[i]);
				_pointsBoundsMax = Vector2.Max(_pointsBoundsMax, _topPoints[i]);
			}
			terrainForLayer.AddCave(this);
		}
	}

	private void OnDisable()
	{
		KTerrain terrainForLayer = KTerrain.GetTerrainForLayer(terrainLayer);
		if (terrainForLayer)
		{
			terrainForLayer.RemoveCave(this);
		}
	}
}
