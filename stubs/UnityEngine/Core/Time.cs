// Stand-in for UnityEngine.Time and Application: the clock the host advances, level loading and paths.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Application
	{
		internal static string pendingLevel;
		internal static AsyncOperation pendingLoad;

		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static int targetFrameRate = -1;

		// Saves go to the folder named by GAME_DATA_PATH, else to a temp folder.
		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "game-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// The app's own cache folder, beside its saves.
		public static string temporaryCachePath
		{
			get { return Directory.CreateDirectory(Path.Combine(persistentDataPath, "Cache")).FullName; }
		}

		// The level loads at the end of the frame, as in Unity.
		public static void LoadLevel(string name)
		{
			pendingLevel = name;
			if (!Host.stepping)
			{
				Host.LoadPendingLevel();
			}
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingLoad = new AsyncOperation();
			LoadLevel(name);
			return pendingLoad;
		}

		// No screen is rendered here, so there is nothing to capture.
		public static void CaptureScreenshot(string filename)
		{
		}

		// There is no browser here.
		public static void OpenURL(string url)
		{
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float resumeTime;
		internal int steppedFrame;
	}
}
