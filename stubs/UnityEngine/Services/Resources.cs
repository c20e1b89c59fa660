// Stand-in for Unity's Resources and TextAsset: no assets exist, so loads return what the host registered.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string _text;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			_text = text ?? "";
		}

		public string text
		{
			get { return _text; }
		}

		public byte[] bytes
		{
			get { return Encoding.UTF8.GetBytes(_text); }
		}
	}

	public static class Resources
	{
		private static readonly List<KeyValuePair<string, Object>> _assets = new List<KeyValuePair<string, Object>>();

		// Not Unity API: the host registers a placeholder asset under its path in a Resources folder,
		// e.g. "Prefabs/Level/Level1".
		public static void Register(string path, Object asset)
		{
			_assets.Add(new KeyValuePair<string, Object>(path.Trim('/'), asset));
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			path = path.Trim('/');
			foreach (var pair in _assets)
			{
				var found = pair.Key == path ? As(pair.Value, type) : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		}

		// Everything at the path, or in the folder it names and the folders below it.
		public static Object[] LoadAll(string path, Type type)
		{
			path = path.Trim('/');
			var found = new List<Object>();
			foreach (var pair in _assets)
			{
				if (path.Length == 0 || pair.Key == path || pair.Key.StartsWith(path + "/", StringComparison.Ordinal))
				{
					var asset = As(pair.Value, type);
					if (asset != null)
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		// The registered assets of a type; in Unity these are the loaded objects not in a scene.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return LoadAll("", type);
		}

		// Unity frees the asset's memory and loads it again when asked; here there is nothing to free.
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		// A prefab answers for a component type with its component, as in Unity.
		private static Object As(Object asset, Type type)
		{
			if (!asset)
			{
				return null;
			}
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			var go = asset as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}
	}
}
