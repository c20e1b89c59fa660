/*
 * Inspector-set settings for one curve kind: height and segment-count ranges, an angle window,
 * distance limits and prefabs to queue. CheckValid gates placement by the distance window and by
 * separation from appearPosition.
 */
using System;
using UnityEngine;

public class KCurveParams : MonoBehaviour
{
	[Serializable]
	public class QueuedSpawnParams
	{
		public string prefabKey;

		public Vector3[] positions;

		public Quaternion[] rotations;
	}

	public string curveName;

	public int heightMin = 1;

	public int heightMax = 1;

	public int angleOffset;

	public int angleLength = 360;

	public int probability = 1;

	public int segmentCountMin = 20;

	public int segmentCountMax = 20;

	public float smoothFactor = 0.5f;

	public KCurveParams nextCurveParams = null;

	/// <summary>
	/// Starts at float.MinValue so the separation test passes until appearPosition is first set.
	/// </summary>
	private float _appearPosition = float.MinValue;

	public float appearDistanceMin;

	public float appearDistanceMax = 99999f;

	public float appearSeparation;

	public float operationalDistance = 100f;

	public bool preventSpawning;

	public QueuedSpawnParams[] queuedSpawnParams;

	public float appearPosition
	{
		get
		{
			return _appearPosition;
		}
		set
		{
			_appearPosition = value;
		}
	}

	/// <summary>
	/// Integer Random.Range excludes the max, so min 1 and max 3 gives 1 or 2.
	/// </summary>
	public int height => UnityEngine.Random.Range(heightMin, heightMax);

	public int segmentCount => UnityEngine.Random.Range(segmentCountMin, segmentCountMax);

	public bool CheckValid(float positionKey)
	{
		return positionKey >= appearDistanceMin && positionKey <= appearDistanceMax && positionKey > appearPosition + appearSeparation;
	}
}
