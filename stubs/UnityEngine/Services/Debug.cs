// Stand-in for Unity's Debug, Gizmos and GUI: errors go to stderr; logs, gizmos and the debug GUI show nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Kept quiet so that the tests' and the example's output stay readable.
		public static void Log(object message)
		{
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	// Immediate-mode GUI: nothing is drawn and nothing is clicked, so buttons are never pressed.
	public static class GUI
	{
		public static Color color = Color.white;

		public static void Label(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return text;
		}
	}
}
