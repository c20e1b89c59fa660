// Stand-in for UnityEngine.GameObject: components, active state, tags, lookups and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		private bool _activeSelf = true;
		private Transform _transform;

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when a tag is set that is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Host.creatingAsset;
			_transform = new Transform();
			Attach(_transform);
			if (!isAsset)
			{
				Host.objects.Add(this);
			}
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return !isAsset && !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			if (value)
			{
				_activeSelf = true;
				Activate();
			}
			else
			{
				bool was = activeInHierarchy;
				_activeSelf = false;
				if (was)
				{
					Deactivate();
				}
			}
		}

		// Runs Awake and OnEnable for what has just become active in the hierarchy.
		internal void Activate()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (var c in components.ToArray())
			{
				c.Activate();
			}
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.Activate();
			}
		}

		internal void Deactivate()
		{
			foreach (var c in components.ToArray())
			{
				c.Deactivate();
			}
			foreach (var child in transform.children.ToArray())
			{
				if (child.gameObject._activeSelf)
				{
					child.gameObject.Deactivate();
				}
			}
		}

		private void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			if (c is MonoBehaviour)
			{
				InitFields(c, 0);
			}
			Attach(c);
			c.Activate();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
			{
				if (c && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T GetComponentInChildren<T>()
		{
			var all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !isAsset)
			{
				return;
			}
			foreach (var c in components)
			{
				if (c && c is T)
				{
					list.Add((T)(object)c);
				}
			}
			foreach (var child in transform.children)
			{
				child.gameObject.Collect(list, includeInactive);
			}
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (var c in components)
			{
				if (c && c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				// Components on inactive objects are returned too; Unity's GetComponentInParent
				// returns only components on active GameObjects.
				var c = t.gameObject.GetComponent(typeof(T));
				if (c)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the method on every enabled script of this object, private ones too, as Unity does.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// The message goes out even when this object is inactive; Unity sends no messages to
			// inactive objects.
			foreach (var c in components.ToArray())
			{
				if (c is Behaviour && c)
				{
					received |= Host.Call(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in Host.objects.ToArray())
				{
					if (go && go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						var t = go.transform.Find(parts[1]);
						if (t && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (var go in Host.objects.ToArray())
			{
				if (go && go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined just finds nothing here; Unity throws for a tag that is
			// not defined in the project.
			var list = new List<GameObject>();
			foreach (var go in Host.objects.ToArray())
			{
				if (go && go.tag == tag && go.activeInHierarchy)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		internal GameObject CloneHierarchy(Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(name);
			clone._activeSelf = _activeSelf;
			clone.tag = tag;
			clone.layer = layer;
			map[this] = clone;
			map[transform] = clone.transform;
			clone.transform.SetLocal(parent, transform.localPosition, transform.localRotation, transform.localScale);
			foreach (var c in components)
			{
				if (c is Transform || !c)
				{
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType());
				if (c is Behaviour)
				{
					((Behaviour)copy).SetEnabledQuietly(((Behaviour)c).enabled);
				}
				clone.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in transform.children)
			{
				child.gameObject.CloneHierarchy(clone.transform, map);
			}
			return clone;
		}

		internal void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			if (activeInHierarchy)
			{
				Deactivate();
			}
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			foreach (var c in components.ToArray())
			{
				if (!(c is Transform))
				{
					c.DestroyNow();
				}
			}
			transform.destroyed = true;
			if (transform.parent != null)
			{
				transform.parent.children.Remove(transform);
			}
			destroyed = true;
			Host.objects.Remove(this);
		}
	}
}
