/*
 * Holds the result of one collision query: contact point, normal, velocity, speeds and surface
 * response. A distance of int.MaxValue marks it empty; Invalidate sets that and resets the
 * response fields, and IsValid tests for it.
 */
using UnityEngine;

public struct KCollision
{
	public Vector3 position;

	public Vector3 normal;

	public Vector3 velocity;

	public float normalSpeed;

	public float speed;

	public float speedAngle;

	public float distance;

	public bool usePoint;

	public bool visible;

	public float bounce;

	public float friction;

	public KSurfaceType surfaceType;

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
			// A null surface keeps the current bounce, friction and type, which is why Invalidate
			// zeroes those fields itself first.
			if (value != null)
			{
				bounce = value.bounce;
				friction = value.friction;
				surfaceType = value.surfaceType;
			}
		}
	}

	public static KCollision defaultCollision;

	public bool IsValid()
	{
		return distance != int.MaxValue;
	}

	public void Invalidate()
	{
		distance = int.MaxValue;
		usePoint = false;
		visible = true;
		bounce = 0f;
		friction = 0f;
		surfaceType = KSurfaceType.kEarth;
		surfaceInfo = null;
	}
}
