// Stand-in for Unity's Camera and Screen: a 1024x768 screen and a simple orthographic mapping.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		// The first enabled camera, on an active object, tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					var cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled)
					{
						return cam;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera
		{
			get { return main; }
		}

		public float pixelWidth
		{
			get { return Screen.width; }
		}

		public float pixelHeight
		{
			get { return Screen.height; }
		}

		// Viewport (0..1, 0..1, distance along the view) to world, around the camera's position.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var t = transform;
			float halfHeight = orthographicSize, halfWidth = halfHeight * pixelWidth / pixelHeight;
			return t.position + t.right * ((v.x - 0.5f) * 2f * halfWidth) + t.up * ((v.y - 0.5f) * 2f * halfHeight) + t.forward * v.z;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var t = transform;
			float halfHeight = orthographicSize, halfWidth = halfHeight * pixelWidth / pixelHeight;
			var d = p - t.position;
			return new Vector3(Vector3.Dot(d, t.right) / (2f * halfWidth) + 0.5f, Vector3.Dot(d, t.up) / (2f * halfHeight) + 0.5f, Vector3.Dot(d, t.forward));
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
	}
}
