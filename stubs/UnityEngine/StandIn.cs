// Stand-in host API (not Unity's): lets the example and the tests reset the engine stand-in, step simulated frames and act as the player.
using System;
using System.IO;

namespace UnityEngine
{
	public static class StandIn
	{
		static string s_ResourcesFolder;
		static string s_DataPath;

		public static event Action OnReset;

		public static float FrameTime = 0.05f;

		public static bool InternetReachable = true;

		// Exceptions thrown by game scripts' messages and engine errors (as Unity logs them) since the last Reset.
		public static int ErrorCount;

		public static bool QuitRequested { get; private set; }

		public static string ResourcesFolder
		{
			get
			{
				if (s_ResourcesFolder == null)
					s_ResourcesFolder = FindResources();
				return s_ResourcesFolder;
			}
			set
			{
				s_ResourcesFolder = value;
				Resources.ClearCache();
			}
		}

		public static string DataPath
		{
			get
			{
				if (s_DataPath == null)
					s_DataPath = Path.Combine(Path.GetTempPath(), "icecream-factory-save");
				return s_DataPath;
			}
			set
			{
				s_DataPath = value;
				PlayerPrefs.ClearCache();
			}
		}

		static string FindResources()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string candidate = Path.Combine(d.FullName, "src", "Resources");
					if (Directory.Exists(candidate))
						return candidate;
				}
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
		}

		public static void Reset()
		{
			World.Clear();
			Resources.ClearCache();
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Screen.Reset();
			SceneManagement.SceneManager.s_ActiveScene = string.Empty;
			PlayerPrefs.ClearCache();
			QuitRequested = false;
			InternetReachable = true;
			ErrorCount = 0;
			if (OnReset != null)
				OnReset();
		}

		// Unloads the current scene (its objects not kept by DontDestroyOnLoad) and makes the named one active.
		public static void LoadScene(string name)
		{
			World.UnloadScene();
			SceneManagement.SceneManager.s_ActiveScene = name;
		}

		public static void Step()
		{
			World.Step();
		}

		public static void Run(float seconds)
		{
			int steps = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < steps && !QuitRequested; i++)
				World.Step();
		}

		public static void Pause(bool paused)
		{
			World.SendToAll("OnApplicationPause", paused);
			World.SendToAll("OnApplicationFocus", !paused);
		}

		public static void Quit()
		{
			if (QuitRequested)
				return;
			World.SendToAll("OnApplicationQuit", null);
			QuitRequested = true;
		}

		public static void SetMouse(Vector3 screenPos, bool buttonDown)
		{
			Input.Set(screenPos, buttonDown);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		public static void ClickGUI(string text)
		{
			GUI.s_Clicks.Add(text);
		}

		internal static void ReportException(Exception e)
		{
			ErrorCount++;
			Console.Out.WriteLine("[Error] " + e.GetType().FullName + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		internal static void ReportError(string message)
		{
			ErrorCount++;
			Console.Out.WriteLine("[Error] " + message);
		}
	}
}
