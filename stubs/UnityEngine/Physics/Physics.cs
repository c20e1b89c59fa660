// Stand-in for Unity's colliders and rigidbodies: they keep their shape and values; nothing is simulated.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public class Collider : Component
	{
		public bool enabled = true;

		// The nearest point of the collider's world box to the point (the point itself when inside).
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Vector3 min, max;
			WorldBox(out min, out max);
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		// A collider without a shape of its own is a point at its transform.
		internal virtual void WorldBox(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The axis-aligned box around the eight corners of the box in world space.
		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			var t = transform;
			min = max = t.TransformPoint(center - size * 0.5f);
			for (int i = 1; i < 8; i++)
			{
				var corner = new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 0.5f : -0.5f, (i & 4) != 0 ? 0.5f : -0.5f);
				var p = t.TransformPoint(center + Vector3.Scale(size, corner));
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;

		// The velocity the force gives over one physics step; nothing moves the body.
		public void AddForce(float x, float y, float z, ForceMode mode)
		{
			var f = new Vector3(x, y, z);
			switch (mode)
			{
				case ForceMode.Force: velocity += f * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
	}
}
