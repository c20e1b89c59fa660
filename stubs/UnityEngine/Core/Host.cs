// Not Unity API: the host's loop that does the engine's part. Only the example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static bool creatingAsset;
		internal static bool stepping;
		private static readonly List<Component> scripts = new List<Component>();
		private static readonly HashSet<Component> started = new HashSet<Component>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<float, Action>> delayed = new List<KeyValuePair<float, Action>>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static float fixedTime;

		// What the game threw; Unity logs it and goes on, and so does the host.
		public static readonly List<Exception> errors = new List<Exception>();

		// The objects a scene would hold, built by the host when that level loads.
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		// A prefab: an object that is not in the scene and runs no scripts; Instantiate copies it.
		public static GameObject Prefab(string name)
		{
			creatingAsset = true;
			try
			{
				return new GameObject(name);
			}
			finally
			{
				creatingAsset = false;
			}
		}

		public static void Run(int frames, float dt)
		{
			for (int i = 0; i < frames; i++)
			{
				Step(dt);
			}
		}

		// One frame in Unity's order: Start, FixedUpdate, Update, coroutines, LateUpdate, destroys.
		public static void Step(float dt)
		{
			stepping = true;
			try
			{
				Time.frameCount++;
				Time.realtimeSinceStartup += dt;
				// Delta time is not clamped here, while Unity caps it at Time.maximumDeltaTime, so
				// one long step here can run more FixedUpdate calls than a single Unity frame
				// would.
				Time.deltaTime = dt * Time.timeScale;
				Time.time += Time.deltaTime;
				RunStarts();
				var frameDelta = Time.deltaTime;
				while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.time)
				{
					fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					CallAll("FixedUpdate");
				}
				Time.deltaTime = frameDelta;
				CallAll("Update");
				foreach (var d in delayed.ToArray())
				{
					if (d.Key <= Time.time)
					{
						delayed.Remove(d);
						d.Value();
					}
				}
				StepCoroutines();
				CallAll("LateUpdate");
				foreach (var o in destroyQueue.ToArray())
				{
					Object.DestroyImmediate(o);
				}
				destroyQueue.Clear();
			}
			finally
			{
				stepping = false;
			}
			LoadPendingLevel();
		}

		internal static void LoadPendingLevel()
		{
			var name = Application.pendingLevel;
			if (name == null)
			{
				return;
			}
			Application.pendingLevel = null;
			foreach (var go in objects.ToArray())
			{
				if (go && go.transform.parent == null && !go.keepOnLoad)
				{
					go.DestroyNow();
				}
			}
			Application.loadedLevelName = name;
			Action build;
			if (scenes.TryGetValue(name, out build))
			{
				build();
			}
			if (Application.pendingLoad != null)
			{
				Application.pendingLoad.isDone = true;
				Application.pendingLoad = null;
			}
			foreach (var c in scripts.ToArray())
			{
				if (c && c.onEnabled)
				{
					// Every receiver gets 0 as the level index, whatever level was loaded; Unity
					// passes the index of the level that loaded.
					Call(c, "OnLevelWasLoaded", 0);
				}
			}
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour)
			{
				scripts.Add(c);
			}
		}

		internal static void Delay(float seconds, Action action)
		{
			delayed.Add(new KeyValuePair<float, Action>(Time.time + seconds, action));
		}

		private static void RunStarts()
		{
			for (int i = 0; i < scripts.Count; i++)
			{
				var c = scripts[i];
				if (c && c.onEnabled && !started.Contains(c))
				{
					started.Add(c);
					var start = Method(c.GetType(), "Start", 0);
					var routine = start == null ? null : Invoke(c, start, null) as IEnumerator;
					if (routine != null)
					{
						StartCoroutine((MonoBehaviour)c, routine);
					}
				}
			}
		}

		private static void CallAll(string name)
		{
			scripts.RemoveAll(c => !c);
			foreach (var c in scripts.ToArray())
			{
				if (c && c.onEnabled && started.Contains(c))
				{
					var m = Method(c.GetType(), name, 0);
					if (m != null)
					{
						Invoke(c, m, null);
					}
				}
			}
		}

		// Calls a message method by name, private ones and those of base classes too.
		internal static bool Call(Component c, string name, object arg)
		{
			var m = Method(c.GetType(), name, arg == null ? 0 : 1) ?? Method(c.GetType(), name, arg == null ? 1 : 0);
			if (m == null)
			{
				return false;
			}
			var result = Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			if (result is IEnumerator && c is MonoBehaviour)
			{
				StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			return true;
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			var key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethod)
					{
						found = m;
						break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		private static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				errors.Add(e.InnerException);
				Console.Error.WriteLine("Exception in " + c.GetType().Name + "." + m.Name + ": " + e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.owner == owner)
				{
					co.done = true;
					coroutines.Remove(co);
				}
			}
		}

		private static void StepCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || co.steppedFrame == Time.frameCount)
				{
					continue;
				}
				if (!co.owner)
				{
					co.done = true;
					coroutines.Remove(co);
					continue;
				}
				var current = co.routine.Current;
				// Any yielded value other than WaitForSeconds or an unfinished Coroutine resumes
				// on the next frame's pass. WaitForEndOfFrame and WaitForFixedUpdate therefore act
				// like yield null here, unlike Unity, which resumes them after rendering or after
				// FixedUpdate.
				if (current is WaitForSeconds && Time.time < co.resumeTime || current is Coroutine && !((Coroutine)current).done)
				{
					continue;
				}
				Advance(co);
			}
		}

		private static void Advance(Coroutine co)
		{
			co.steppedFrame = Time.frameCount;
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				errors.Add(e);
				Console.Error.WriteLine("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				coroutines.Remove(co);
				return;
			}
			var current = co.routine.Current;
			if (current is WaitForSeconds)
			{
				co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			}
		}
	}
}
