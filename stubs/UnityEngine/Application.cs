// Stand-in for Unity 4's UnityEngine.Application (engine host, not rebuilt): scenes are empty; a level load clears the scene.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Application
	{
		static string sPendingLevel;
		static AsyncOperation sPendingOp;

		public static int targetFrameRate { get; set; } = 30;
		public static string loadedLevelName { get; private set; } = "";
		public static bool isEditor { get { return false; } }
		public static bool quitRequested { get; private set; }
		// Raised with the level name once a level has been loaded (the start prints it).
		public static event Action<string> levelLoaded;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit() { quitRequested = true; Debug.Log("Application.Quit()"); }
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// The level switch happens at the end of the current frame (or of the next one when called between frames).
		public static void LoadLevel(string name) { LoadLevelAsync(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			sPendingLevel = name;
			return sPendingOp = new AsyncOperation();
		}

		internal static void ProcessLevelLoad()
		{
			if (sPendingLevel == null) return;
			string name = sPendingLevel;
			AsyncOperation op = sPendingOp;
			sPendingLevel = null;
			sPendingOp = null;
			foreach (GameObject go in PlayerLoop.sObjects.ToArray())
				if (go.mTransform.mParent == null && !go.mDestroyed && !go.Tree(true).Any(n => n.mDontDestroyOnLoad)) PlayerLoop.DestroyNow(go);
			loadedLevelName = name;
			op.isDone = true;
			levelLoaded?.Invoke(name);
		}

		internal static void ResetLevel()
		{
			sPendingLevel = null;
			sPendingOp = null;
			loadedLevelName = "";
			quitRequested = false;
		}
	}
}
