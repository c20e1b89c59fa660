/*
 * Holds tunable spawn settings; each derived property draws a fresh random value on every read, so
 * reading one twice can give two values.
 */
using UnityEngine;

public class KSpawnParams : MonoBehaviour {
	
	public GameObject prefab 
	{
		get 
		{ 
			// A random entry from prefabs wins over the name lookup through prefabKey whenever the
			// array is non-empty.
			return prefabs.Length > 0 ? prefabs[UnityEngine.Random.Range(0, prefabs.Length)] : KAssetManager.GetPrefabByName(prefabKey); 
		} 
	}
	
	public string prefabKey;
	public GameObject[] prefabs;
	
	public bool debugEnable = true;
	public KSpawnFlags spawnFlag;
	public int maxAcitveCount;
	
	public string requiredKey;
	public float requiredDistance;
	
	public int cullBehindDistance = 50;
	public int cullForwardDistance = 400;
	public int blackListDistance;
	public string[] blackListCurves;
	public bool matchSlopeRotation = true;

	public float radiusMin = 1.0f;
	public float radiusMax = 1.0f;

	public float scaleFactorMin = 1.0f;
	public float scaleFactorMax = 1.0f;

	public float slopeMin = 30.0f;
	public float slopeMax = 90.0f;
	
	public int groupCountMin;
	public int groupCountMax;
	
	public float separationMin = 20.0f;
	public float separationMax = 40.0f;
	
	public Vector3 terrainOffsetMin;
	public Vector3 terrainOffsetMax;
	
	/// <summary>
	/// The int overload excludes the max: groupCountMin 2 and groupCountMax 4 yield 2 or 3.
	/// </summary>
	public int groupCount { get { return UnityEngine.Random.Range(groupCountMin, groupCountMax); } }
	public float radius { get { return UnityEngine.Random.Range(radiusMin, radiusMax); } }
	public float scaleFactor { get { return UnityEngine.Random.Range(scaleFactorMin, scaleFactorMax); } }
	public float separation { get { return UnityEngine.Random.Range(separationMin, separationMax); } }
	
	/// <summary>
	/// All axes share one random t, so the offset lies on the segment between the two bounds.
	/// </summary>
	public Vector3 terrainOffset { get { return Vector3.Lerp(terrainOffsetMin, terrainOffsetMax, UnityEngine.Random.value); } }
	
	/// <summary>
	/// Both bounds are inclusive: with defaults 30 and 90, slope 90 passes and 90.1 fails.
	/// </summary>
	public bool ContainSlope(float slope)
	{
		if (slope >= slopeMin && slope <= slopeMax)
			return true;
		return false;
	}
}
