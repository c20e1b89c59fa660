/*
 * Tests a circle moving from origin along direction against a segment or a single point, in 2D. On
 * a hit, the KCollision passed by ref gets the circle's centre at contact, a normal and the travel
 * distance. The segment tests only accept circles approaching from the side that the segment's
 * left normal faces. CircleLinePointIntersection falls back to CirclePointIntersection to test an
 * endpoint. Distances are counted in multiples of direction's length.
 */
using UnityEngine;

public static class KGeometryUtils
{	
	public static bool CircleLineIntersection(Vector2 lineStart, Vector2 lineEnd, Vector2 origin, float radius, Vector2 direction, float maxDistance, ref KCollision collision)
	{
		Vector2 segment = lineEnd - lineStart;
		Vector2 normalized = segment.normalized;
		// This equals minus the dot product of direction with the segment's left normal, so it is
		// positive only when the circle moves against that normal. Motion that is parallel or
		// comes from the other side returns false.
		float denominator = direction.x * normalized.y - direction.y * normalized.x;
		if (denominator > float.Epsilon)
		{
			Vector2 offset = origin - lineStart;
			float alignment = direction.x * normalized.x + direction.y * normalized.y;
			// Gives the position along the segment where the centre's path crosses the line;
			// subtracting radiusOffset times alignment moves it to where the rim first touches.
			// Example: segment (0,0)-(10,0), origin (5,5), radius 1, direction (0,-1) gives
			// denominator 1 and position 5, which lies within 0..10.
			float distance = (direction.x * offset.y - direction.y * offset.x) / denominator;
			float radiusOffset = radius / denominator;
			distance -= radiusOffset * alignment;
			if (distance >= 0f && distance * distance <= segment.sqrMagnitude)
			{
				// Travel until the centre reaches the line, less radius/denominator until the rim
				// touches. In the example 5 - 1 = 4, giving position (5,1) and normal (0,1). A
				// start up to one radius past contact still counts.
				distance = (normalized.x * offset.y - normalized.y * offset.x) / denominator;
				distance -= radiusOffset;
				if (distance >= -radius && distance <= maxDistance)
				{
					collision.position = origin + direction * distance;
					collision.normal = new Vector2(-normalized.y, normalized.x);
					collision.distance = distance;
					return true;
				}
			}
		}
		return false;
	}
	

	public static bool CircleLinePointIntersection(Vector2 lineStart, Vector2 lineEnd, Vector2 origin, float radius, Vector2 direction, float maxDistance, bool checkEndPoints, ref KCollision collision)
	{
		Vector2 segment = lineEnd - lineStart;
		Vector2 normalized = segment.normalized;
		float denominator = direction.x * normalized.y - direction.y * normalized.x;
		if (denominator > float.Epsilon)
		{
			Vector2 offset = origin - lineStart;
			float alignment = direction.x * normalized.x + direction.y * normalized.y;
			float distance = (direction.x * offset.y - direction.y * offset.x) / denominator;
			float radiusOffset = radius / denominator;
			distance -= radiusOffset * alignment;
			if (distance >= 0f && distance * distance <= segment.sqrMagnitude)
			{
				distance = (normalized.x * offset.y - normalized.y * offset.x) / denominator;
				distance -= radiusOffset;
				if (distance >= -radius && distance <= maxDistance)
				{
					collision.position = origin + direction * distance;
					collision.normal = new Vector2(-normalized.y, normalized.x);
					collision.distance = distance;
					return true;
				}
			}
			else if (checkEndPoints)
			{
				// When the touch point falls off the segment, a segment endpoint is tested as a
				// point obstacle instead.
				Vector2 startingPoint = ((denominator <= 0f) ? lineEnd : lineStart);
				return KGeometryUtils.CirclePointIntersection(startingPoint, origin, radius, direction, maxDistance, ref collision);
			}
		}
		else if (denominator <= float.Epsilon && denominator >= -1.401298E-45f && checkEndPoints)
		{
			Vector2 startingPoint2 = ((denominator <= 0f) ? lineEnd : lineStart);
			return KGeometryUtils.CirclePointIntersection(startingPoint2, origin, radius, direction, maxDistance, ref collision);
		}
		return false;
	}
	

	private static bool CirclePointIntersection(Vector2 point, Vector2 origin, float radius, Vector2 direction, float maxDistance, ref KCollision collision)
	{
		Vector2 delta = point - origin;
		// Distance from the point to the centre's line of travel; past the radius the circle
		// misses. along is taken as an absolute value, so a point behind origin counts like one
		// ahead.
		float perpendicular = Mathf.Abs(delta.x * direction.y - delta.y * direction.x);
		if (perpendicular <= radius)
		{
			float along = Mathf.Abs(delta.x * direction.x + delta.y * direction.y);
			float halfChord = Mathf.Sqrt(radius * radius - perpendicular * perpendicular);
			// Example: point (0,5), origin (0,0), direction (0,1), radius 1 gives distance 5 - 1 =
			// 4 and normal (0,-1).
			float distance = along - halfChord;
			if (distance >= 0f && distance <= maxDistance)
			{
				delta = origin + direction * distance;
				collision.distance = distance;
				collision.position = delta;
				collision.normal = Vector3.Normalize(delta - point);
				collision.usePoint = true;
				return true;
			}
		}
		return false;
	}
	

	/// <summary>
	/// Both overloads return the left normal of p2 - p1. This one is unit length; the next is not,
	/// so (0,0),(2,0) gives (0,2,0).
	/// </summary>
	public static void CalculateNormal(Vector3 p1, Vector3 p2, out Vector3 normal)
	{
		normal.x = p1.y - p2.y;
		normal.y = p2.x - p1.x;
		normal.z = 0f;
		normal.Normalize();
	}
	

	public static Vector3 CalculateNormal(Vector3 p1, Vector3 p2)
	{
		return new Vector3(p1.y - p2.y, p2.x - p1.x, 0f);
	}

	public static float Cross( Vector2 v1, Vector2 v2 )
	{
		return ( v1.x * v2.y ) - ( v1.y * v2.x );
	}

	

	public static float Dot( Vector2 v1, Vector2 v2 )
	{
		return ( v1.x * v2.x ) + ( v1.y * v2.y );
	}

	public static Vector2 LeftNormal( Vector2 v )
	{
		return new Vector2( -v.y, v.x );
	}

	public static Vector2 RightNormal( Vector2 v )
	{
		return new Vector2( v.y, -v.x );
	}
}
