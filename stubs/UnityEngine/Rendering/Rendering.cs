// Stand-in for Unity's renderers, materials, textures and meshes: they hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField]
		private Material _material;
		private bool _instanced;

		// As in Unity, the first read of material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (!_instanced && _material != null)
				{
					_material = new Material(_material);
					_instanced = true;
				}
				return _material;
			}
			set
			{
				_material = value;
				_instanced = true;
			}
		}

		public Material sharedMaterial
		{
			get { return _material; }
			set
			{
				_material = value;
				_instanced = false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Material : Object
	{
		private Dictionary<string, object> _properties = new Dictionary<string, object>();
		public int renderQueue = 2000;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			renderQueue = source.renderQueue;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public Texture mainTexture
		{
			get
			{
				object value;
				return _properties.TryGetValue("_MainTex", out value) ? (Texture)value : null;
			}
			set { _properties["_MainTex"] = value; }
		}

		// The main colour, white until set, as shaders default it.
		public Color color
		{
			get
			{
				object value;
				return _properties.TryGetValue("_Color", out value) ? (Color)value : Color.white;
			}
			set { _properties["_Color"] = value; }
		}

		// A material here has the properties that were set on it.
		public bool HasProperty(string propertyName)
		{
			return _properties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			_properties[propertyName] = color;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices;
		public Vector2[] uv;
		public int[] triangles;

		// Nothing reads a mesh's normals or bounds here: no mesh is drawn or hit.
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}

	public sealed class TextMesh : Component
	{
		public string text;
	}

	public sealed class GUIText : Behaviour
	{
		public string text;
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}
}
