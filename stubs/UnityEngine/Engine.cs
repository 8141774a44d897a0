// Stand-in for the Unity engine's Time, Screen, Application and Debug. The clock moves by a fixed
// step per frame (UnityHost.FrameTime) so that a run is repeatable; the screen size is the host's;
// scenes are the ones that the host registered; logs go to standard error.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time;
		internal static float s_realtime;
		internal static float s_levelLoadTime;
		internal static int s_frameCount;
		internal static bool s_inFixedUpdate;
		static float s_timeScale = 1f;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : UnityHost.FrameTime * s_timeScale; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = Math.Max(0f, value); }
		}
	}

	public static class Screen
	{
		internal static int s_width = 1280;
		internal static int s_height = 720;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
	}

	public static class Application
	{
		internal static string s_loadedLevelName = string.Empty;

		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Android here, whatever machine runs the program; Unity reports the platform it
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// Always English here; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate = -1;

		public static string loadedLevelName { get { return s_loadedLevelName; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(UnityHost.DataDirectory, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool CanStreamedLevelBeLoaded(string levelName) { return UnityHost.SceneIndex(levelName) >= 0; }

		// The scene is built at the end of the frame, as Unity does.
		public static void LoadLevel(string name)
		{
			if (UnityHost.SceneIndex(name) < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			UnityHost.s_pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			if (UnityHost.SceneIndex(levelName) < 0)
			{
				Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			op.m_scene = levelName;
			op.m_frame = Time.frameCount;
			UnityHost.s_levelLoads.Add(op);
			return op;
		}

		/// <summary>
		/// Only prints the URL to standard output; Unity opens it with the system's handler, such
		/// as a browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

		public static void Quit() { UnityHost.s_quitRequested = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
	}
}
