// Stand-in for the iTween plug-in: Hash, and each tween a component on its target that moves position, rotation, scale or alpha over the frames and sends its callbacks.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear, spring, easeInQuad, easeOutQuad, easeOutCubic, easeInOutCubic, easeInQuint, easeInSine, easeOutSine,
		easeInOutSine, easeInExpo, easeOutExpo, easeInBack, easeOutBack, easeOutBounce, easeOutElastic
	}

	public enum LoopType
	{
		none, loop, pingPong
	}

	public static class Defaults
	{
		public static bool useRealTime;
	}

	enum Kind
	{
		Move, MoveBy, Scale, Rotate, RotateAdd, PunchPosition, PunchScale, PunchRotation, ShakeRotation, ShakeScale, Fade
	}

	Kind kind;
	Hashtable args;
	GameObject owner;
	EaseType ease;
	LoopType loop;
	float time, delay, clock, lastReal;
	bool realTime, local, begun, started, reverse, done;
	Vector3 from, to, applied;
	Vector3[] path;
	Quaternion baseRotation;
	Renderer[] renderers;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
		// An odd count drops the last unpaired value and still returns the table, while iTween
		// logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	// Real iTween warms the object up here; a stand-in tween needs no warming.
	public static void Init(GameObject target)
	{
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveFrom(GameObject target, Hashtable args)
	{
		bool local = Bool(args, "islocal");
		Vector3 original = local ? target.transform.localPosition : target.transform.position;
		Vector3 start = Override(args, original, "position");
		if (local)
		{
			target.transform.localPosition = start;
		}
		else
		{
			target.transform.position = start;
		}
		MoveTo(target, Replace(args, "position", original));
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		Launch(target, Hash("amount", amount, "time", time), Kind.MoveBy);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Override(args, original, "scale");
		ScaleTo(target, Replace(args, "scale", original));
	}

	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
		ScaleFrom(target, Hash("scale", scale, "time", time));
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.RotateAdd);
	}

	// RotateBy counts whole turns: each amount is multiplied by 360 degrees.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Vector3 turns = Override(args, Vector3.zero, "amount");
		Launch(target, Replace(args, "amount", turns * 360f), Kind.RotateAdd);
	}

	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchPosition);
	}

	public static void PunchPosition(GameObject target, Vector3 amount, float time)
	{
		PunchPosition(target, Hash("amount", amount, "time", time));
	}

	public static void PunchScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchScale);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		PunchScale(target, Hash("amount", amount, "time", time));
	}

	public static void PunchRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.PunchRotation);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakeRotation);
	}

	public static void ShakeScale(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.ShakeScale);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Fade);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (includechildren)
		{
			foreach (Transform child in target.transform)
			{
				Stop(child.gameObject, true);
			}
		}
	}

	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		Vector3[] points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++)
		{
			points[i] = path[i].position;
		}
		return PathPoint(points, percent);
	}

	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		target.transform.position = PointOnPath(path, percent);
	}

	// Draws the path as an editor gizmo; nothing is drawn here.
	public static void DrawPath(Transform[] path)
	{
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.owner = target;
		// Only "time" sets the length here, and a "speed" argument is ignored, so such a tween
		// takes the 1-second default; iTween turns speed into a time from the distance to travel.
		tween.time = args.Contains("time") ? Float(args, "time") : 1f;
		tween.delay = args.Contains("delay") ? Float(args, "delay") : 0f;
		tween.ease = args.Contains("easetype") ? Parse<EaseType>(args["easetype"]) : EaseType.easeOutExpo;
		tween.loop = args.Contains("looptype") ? Parse<LoopType>(args["looptype"]) : LoopType.none;
		tween.realTime = args.Contains("ignoretimescale") ? Bool(args, "ignoretimescale") : Defaults.useRealTime;
		tween.local = Bool(args, "islocal");
	}

	// Without a delay a tween starts with the frame's Starts, before any Update, and takes over then.
	void Start()
	{
		if (delay <= 0f)
		{
			begun = Begin();
		}
	}

	// The time the object was inactive does not count.
	void OnEnable()
	{
		lastReal = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (done)
		{
			return;
		}
		float now = Time.realtimeSinceStartup;
		clock += realTime ? now - lastReal : Time.deltaTime;
		lastReal = now;
		if (clock < delay)
		{
			return;
		}
		if (!started)
		{
			started = true;
			if (!begun && !Begin())
			{
				return;
			}
			begun = true;
			Send("onstart");
			if (done)
			{
				return;
			}
		}
		float p = time > 0f ? Mathf.Min((clock - delay) / time, 1f) : 1f;
		bool end = p >= 1f;
		Apply(reverse ? 1f - p : p, end);
		if (!end)
		{
			return;
		}
		if (loop == LoopType.none)
		{
			Dispose();
		}
		else
		{
			clock = 0f;
			started = false;
			if (loop == LoopType.pingPong)
			{
				reverse = !reverse;
			}
			else
			{
				applied = Vector3.zero;
			}
		}
		Send("oncomplete");
	}

	// Reads the start values when the tween starts. It takes over from a running tween of the same
	// kind, unless both were given the same arguments; then it ends itself.
	bool Begin()
	{
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other == this || other.done || !other.begun || other.kind != kind)
			{
				continue;
			}
			if (SameArgs(other.args))
			{
				Dispose();
				return false;
			}
			other.Dispose();
		}
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				from = local ? t.localPosition : t.position;
				if (args.Contains("path"))
				{
					// The path must be a Vector3 array here, and a Transform array fails this cast
					// with an InvalidCastException, while iTween accepts both.
					Vector3[] points = (Vector3[])args["path"];
					path = new Vector3[points.Length + 1];
					path[0] = from;
					points.CopyTo(path, 1);
				}
				to = Override(args, from, "position");
				break;
			case Kind.Scale:
				from = t.localScale;
				to = Override(args, from, "scale");
				break;
			case Kind.Rotate:
				from = local ? t.localEulerAngles : t.eulerAngles;
				to = Override(args, from, "rotation");
				to = new Vector3(from.x + DeltaAngle(from.x, to.x), from.y + DeltaAngle(from.y, to.y), from.z + DeltaAngle(from.z, to.z));
				break;
			case Kind.PunchPosition:
				from = t.localPosition;
				break;
			case Kind.PunchScale:
			case Kind.ShakeScale:
				from = t.localScale;
				break;
			case Kind.PunchRotation:
			case Kind.ShakeRotation:
				baseRotation = t.localRotation;
				break;
			case Kind.Fade:
				renderers = GetComponentsInChildren<Renderer>();
				from = new Vector3(renderers.Length > 0 ? renderers[0].material.color.a : 1f, 0f, 0f);
				to = new Vector3(Float(args, args.Contains("alpha") ? "alpha" : "amount"), 0f, 0f);
				break;
		}
		if (kind == Kind.MoveBy || kind == Kind.RotateAdd || kind >= Kind.PunchPosition && kind <= Kind.ShakeScale)
		{
			to = Override(args, Vector3.zero, "amount");
		}
		return true;
	}

	void Apply(float q, bool end)
	{
		float f = end ? q : Ease(ease, q);
		Vector3 v = from + (to - from) * f;
		Vector3 punch = to * (Mathf.Sin(4f * Mathf.PI * q) * (1f - q));
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				if (path != null)
				{
					v = PathPoint(path, f);
				}
				if (local)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			case Kind.MoveBy:
				t.position += t.rotation * (v - applied);
				applied = v;
				break;
			case Kind.Scale:
				t.localScale = v;
				break;
			case Kind.Rotate:
				if (local)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.eulerAngles = v;
				}
				break;
			case Kind.RotateAdd:
				t.localRotation = t.localRotation * Quaternion.Euler(v - applied);
				applied = v;
				break;
			case Kind.PunchPosition:
				t.localPosition = from + punch;
				break;
			case Kind.PunchScale:
				t.localScale = from + punch;
				break;
			case Kind.PunchRotation:
				t.localRotation = baseRotation * Quaternion.Euler(punch);
				break;
			case Kind.ShakeRotation:
				t.localRotation = baseRotation * Quaternion.Euler(Shake(q, end));
				break;
			case Kind.ShakeScale:
				t.localScale = from + Shake(q, end);
				break;
			case Kind.Fade:
				foreach (Renderer r in renderers)
				{
					if (r)
					{
						Color c = r.material.color;
						c.a = v.x;
						r.material.SetColor("_Color", c);
					}
				}
				break;
		}
	}

	// A random offset within the amount, dying away to nothing at the end.
	Vector3 Shake(float q, bool end)
	{
		float left = end ? 0f : 1f - q;
		return new Vector3(to.x * UnityEngine.Random.Range(-1f, 1f), to.y * UnityEngine.Random.Range(-1f, 1f), to.z * UnityEngine.Random.Range(-1f, 1f)) * left;
	}

	void Send(string key)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method))
		{
			return;
		}
		GameObject target = args.Contains(key + "target") ? args[key + "target"] as GameObject : owner;
		if (target)
		{
			target.SendMessage(method, args[key + "params"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Dispose()
	{
		done = true;
		Destroy(this);
	}

	bool SameArgs(Hashtable other)
	{
		if (other.Count != args.Count)
		{
			return false;
		}
		foreach (DictionaryEntry e in args)
		{
			if (!other.Contains(e.Key) || !Equals(other[e.Key], e.Value))
			{
				return false;
			}
		}
		return true;
	}

	static Vector3 Override(Hashtable args, Vector3 v, string whole)
	{
		if (args.Contains(whole))
		{
			v = (Vector3)args[whole];
		}
		if (args.Contains("x"))
		{
			v.x = Float(args, "x");
		}
		if (args.Contains("y"))
		{
			v.y = Float(args, "y");
		}
		if (args.Contains("z"))
		{
			v.z = Float(args, "z");
		}
		return v;
	}

	static Hashtable Replace(Hashtable args, string whole, Vector3 v)
	{
		Hashtable copy = (Hashtable)args.Clone();
		copy.Remove("x");
		copy.Remove("y");
		copy.Remove("z");
		copy[whole] = v;
		return copy;
	}

	static float Float(Hashtable args, string key)
	{
		return Convert.ToSingle(args[key]);
	}

	static bool Bool(Hashtable args, string key)
	{
		return args.Contains(key) && (bool)args[key];
	}

	static T Parse<T>(object value) where T : struct
	{
		return value is string s ? (T)Enum.Parse(typeof(T), s, true) : (T)value;
	}

	static float DeltaAngle(float a, float b)
	{
		float d = (b - a) % 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	// Catmull-Rom spline through the points, its ends extended straight.
	static Vector3 PathPoint(Vector3[] points, float percent)
	{
		int n = points.Length;
		if (n == 1)
		{
			return points[0];
		}
		float s = Mathf.Clamp01(percent) * (n - 1);
		int i = Mathf.Min((int)s, n - 2);
		float u = s - i;
		Vector3 p1 = points[i], p2 = points[i + 1];
		Vector3 p0 = i > 0 ? points[i - 1] : p1 + (p1 - p2);
		Vector3 p3 = i + 2 < n ? points[i + 2] : p2 + (p2 - p1);
		return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
	}

	static float Ease(EaseType e, float t)
	{
		const float c = 1.70158f;
		float u = 1f - t;
		switch (e)
		{
			case EaseType.spring: return 1f - Mathf.Cos(2.5f * Mathf.PI * t) * (float)Math.Exp(-5f * t);
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - u * u;
			case EaseType.easeOutCubic: return 1f - u * u * u;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2f, 10f * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2f, -10f * t);
			case EaseType.easeInBack: return t * t * ((c + 1f) * t - c);
			case EaseType.easeOutBack: return 1f - u * u * ((c + 1f) * u - c);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeOutElastic: return t <= 0f || t >= 1f ? t : (float)Math.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
		}
		return t;
	}

	static float Bounce(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d)
		{
			return n * t * t;
		}
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return n * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return n * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
