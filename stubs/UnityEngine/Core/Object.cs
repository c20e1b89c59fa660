// Stand-in for UnityEngine.Object: names, the Unity null rule, cloning and destroying objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string _name = "";
		internal bool destroyed;
		internal bool keepOnLoad;

		// A component's name is its GameObject's, as in Unity.
		public string name
		{
			get { return this is Component && ((Component)this).owner != null ? ((Component)this).owner.name : _name; }
			set
			{
				if (this is Component && ((Component)this).owner != null)
				{
					((Component)this).owner.name = value;
				}
				else
				{
					_name = value;
				}
			}
		}

		public override string ToString()
		{
			// The type is named without its namespace, so a GameObject prints as name
			// (GameObject); Unity prints the full type name, such as UnityEngine.GameObject.
			return name + " (" + GetType().Name + ")";
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !x, yNull = !y;
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, Quaternion.identity);
		}

		// The copy is placed before its Awake and OnEnable run, as in Unity.
		private static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			var go = original as GameObject;
			if (go == null && original is Component)
			{
				go = ((Component)original).gameObject;
			}
			if (go == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = go.CloneHierarchy(null, map);
			clone.name = go.name + "(Clone)";
			if (position.HasValue)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation;
			}
			foreach (var pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			clone.Activate();
			return map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		// Copies serialized fields as Unity does: public ones and [SerializeField] ones, arrays, lists and
		// [Serializable] classes deeply; references into the cloned hierarchy are remapped.
		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		// Unity fills the serialized fields of a new script that hold nothing: "" for a string, an empty
		// array or list, a new object of a [Serializable] class.
		internal static void InitFields(object obj, int depth)
		{
			foreach (var f in SerializedFields(obj.GetType()))
			{
				var t = f.FieldType;
				if (f.GetValue(obj) != null || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine" && !t.IsArray)
				{
					continue;
				}
				if (t == typeof(string))
				{
					f.SetValue(obj, "");
				}
				else if (t.IsArray)
				{
					f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
				}
				else if (depth < 7 && !t.IsAbstract && (t.IsGenericType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
				{
					var value = Activator.CreateInstance(t, true);
					InitFields(value, depth + 1);
					f.SetValue(obj, value);
				}
			}
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
			{
				if (type.Assembly == typeof(Object).Assembly && (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)))
				{
					continue;
				}
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || Attribute.IsDefined(f, typeof(SerializeField))) && Serializable(f.FieldType))
					{
						yield return f;
					}
				}
			}
		}

		private static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (t.IsArray)
			{
				return Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType || t.IsValueType && t.Namespace == "UnityEngine";
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
			{
				return value;
			}
			var o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			var array = value as Array;
			if (array != null)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			var list = value as IList;
			if (list != null)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			if (value.GetType().Namespace == "UnityEngine")
			{
				return value;
			}
			var obj = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, obj, map);
			return obj;
		}

		public static void Destroy(Object obj)
		{
			if (obj)
			{
				Host.destroyQueue.Add(obj);
			}
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj)
			{
				Host.Delay(t, () => Destroy(obj));
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj)
			{
				return;
			}
			if (obj is GameObject)
			{
				((GameObject)obj).DestroyNow();
			}
			else if (obj is Transform)
			{
				((Transform)obj).gameObject.DestroyNow();
			}
			else if (obj is Component)
			{
				((Component)obj).DestroyNow();
			}
			else
			{
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go)
			{
				go.transform.root.gameObject.keepOnLoad = true;
			}
			else
			{
				target.keepOnLoad = true;
			}
		}
	}
}
