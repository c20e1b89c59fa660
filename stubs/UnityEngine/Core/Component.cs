// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the scripts' life cycle and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool onEnabled;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner.transform; }
		}

		// Unity 4's shortcuts to the object's other components.
		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInParent<T>()
		{
			return owner.GetComponentInParent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.SendMessage(methodName, value, options);
		}

		internal virtual bool isEnabled
		{
			get { return true; }
		}

		// Awake once when the object is first active, then OnEnable while enabled.
		internal void Activate()
		{
			if (destroyed || !owner.activeInHierarchy)
			{
				return;
			}
			if (!awoken)
			{
				awoken = true;
				Host.Register(this);
				Host.Call(this, "Awake", null);
			}
			if (isEnabled && !onEnabled && !destroyed && owner.activeInHierarchy)
			{
				onEnabled = true;
				Host.Call(this, "OnEnable", null);
			}
		}

		internal void Deactivate()
		{
			if (onEnabled)
			{
				onEnabled = false;
				Host.StopCoroutines(this);
				Host.Call(this, "OnDisable", null);
			}
		}

		internal virtual void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			// Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
			// a Transform and logs an error instead.
			if (this is Transform)
			{
				owner.DestroyNow();
				return;
			}
			Deactivate();
			if (awoken)
			{
				Host.Call(this, "OnDestroy", null);
			}
			destroyed = true;
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				if (value)
				{
					Activate();
				}
				else if (onEnabled)
				{
					onEnabled = false;
					Host.Call(this, "OnDisable", null);
				}
			}
		}

		internal void SetEnabledQuietly(bool value)
		{
			_enabled = value;
		}

		internal override bool isEnabled
		{
			get { return _enabled; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
