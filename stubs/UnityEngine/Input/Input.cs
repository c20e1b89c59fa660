// Stand-in for Unity's Input: touches, mouse buttons and keys are plain state that the host or a test sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape = 27,
		Space = 32
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static Touch[] _touches = new Touch[0];
		// Held buttons (mouse button n, or 1000 + key code) and the frame in which each was pressed.
		private static readonly Dictionary<int, int> _held = new Dictionary<int, int>();

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return _held.ContainsKey(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return PressedThisFrame(button);
		}

		public static bool GetKey(KeyCode key)
		{
			return _held.ContainsKey(1000 + (int)key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return PressedThisFrame(1000 + (int)key);
		}

		// Not Unity API: the host's side. The touches stay as set until they are set again.
		public static void SetTouches(params Touch[] touches)
		{
			_touches = touches ?? new Touch[0];
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			Set(button, pressed);
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			Set(1000 + (int)key, pressed);
		}

		// A press is seen by the next frame the host runs, as Unity reads input between frames.
		private static void Set(int code, bool pressed)
		{
			if (!pressed)
			{
				_held.Remove(code);
			}
			else if (!_held.ContainsKey(code))
			{
				_held[code] = Time.frameCount + 1;
			}
		}

		private static bool PressedThisFrame(int code)
		{
			int frame;
			return _held.TryGetValue(code, out frame) && frame == Time.frameCount;
		}
	}
}
