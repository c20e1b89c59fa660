/*
 * Physics settings for a surface, with a reference to the KSurface on the same object, looked up
 * in Awake.
 */
using UnityEngine;

public class KSurfaceInfo : MonoBehaviour
{
	public float bounce;

	public float friction;

	public float minSpeed;

	public float maxNormalSpeed = 999f;

	public KSurfaceType surfaceType;

	public KTerrainType terrainType;

	private KSurface _surfaceObj;

	public KSurface surfaceObj => _surfaceObj;

	private void Awake()
	{
		_surfaceObj = GetComponent<KSurface>();
	}
}
