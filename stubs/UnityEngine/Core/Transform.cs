// Stand-in for UnityEngine.Transform: local pose, the parent chain and children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal void SetLocal(Transform parent, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			_parent = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			_localPosition = position;
			_localRotation = rotation;
			_localScale = scale;
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Scales are multiplied axis by axis, ignoring any rotation along the parent chain,
		/// whereas Unity derives lossyScale from the world matrix, so the two differ under a
		/// rotated parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		// Re-parenting keeps the world pose, as in Unity.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent == value)
				{
					return;
				}
				var p = position;
				var r = rotation;
				var s = lossyScale;
				bool wasActive = gameObject.activeInHierarchy;
				if (_parent != null)
				{
					_parent.children.Remove(this);
				}
				_parent = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = p;
				rotation = r;
				var ps = value == null ? Vector3.one : value.lossyScale;
				_localScale = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
				if (!wasActive && gameObject.activeInHierarchy)
				{
					gameObject.Activate();
				}
				else if (wasActive && !gameObject.activeInHierarchy)
				{
					gameObject.Deactivate();
				}
			}
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// The loop runs over a copy of the child list taken now, so children added or removed
		/// during the loop don't change it; Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		public void DetachChildren()
		{
			foreach (var child in children.ToArray())
			{
				child.parent = null;
			}
		}

		// Finds a child by name, or by a path such as "a/b".
		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				Transform found = null;
				foreach (var child in t.children)
				{
					if (child.gameObject.name == part)
					{
						found = child;
						break;
					}
				}
				if (found == null)
				{
					return null;
				}
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			var v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(_localScale.x == 0 ? 0 : v.x / _localScale.x, _localScale.y == 0 ? 0 : v.y / _localScale.y, _localScale.z == 0 ? 0 : v.z / _localScale.z);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			var dir = worldPosition - position;
			if (dir.sqrMagnitude > 0)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}
	}
}
