// Stand-in for the Unity engine (UnityEngine.Time, Input, Screen, Application, NetworkReachability, Debug, GUI): simulated time, host-set input and console output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		internal static float s_DeltaTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_FixedDeltaTime = 0.02f;
		internal static float s_TimeScale = 1f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }

		internal static void BeginFrame()
		{
			s_UnscaledDeltaTime = StandIn.FrameTime;
			s_DeltaTime = StandIn.FrameTime * s_TimeScale;
			s_Time += s_DeltaTime;
			s_UnscaledTime += s_UnscaledDeltaTime;
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_InFixed = false;
		}
	}

	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_Held;
		static bool s_PressPending;
		static bool s_ReleasePending;
		static bool s_Down;
		static bool s_Up;

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button)
		{
			// Only button 0 is tracked, so every other button always reads false, unlike Unity.
			return button == 0 && s_Held;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_Down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_Up;
		}

		internal static void Set(Vector3 position, bool down)
		{
			s_MousePosition = position;
			if (down && !s_Held)
				s_PressPending = true;
			if (!down && s_Held)
				s_ReleasePending = true;
			s_Held = down;
		}

		internal static void BeginFrame()
		{
			s_Down = s_PressPending;
			s_Up = s_ReleasePending;
			s_PressPending = s_ReleasePending = false;
		}

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_Held = s_PressPending = s_ReleasePending = s_Down = s_Up = false;
		}
	}

	public static class Screen
	{
		internal static int s_Width = 720;
		internal static int s_Height = 1280;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		internal static void Reset()
		{
			s_Width = 720;
			s_Height = 1280;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(StandIn.DataPath);
				return StandIn.DataPath;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return StandIn.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static void Quit()
		{
			StandIn.Quit();
		}

		public static void OpenURL(string url)
		{
			// Writes the URL to the console instead of opening it as Unity does.
			Console.Out.WriteLine("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message ?? "Null");
		}

		public static void LogWarning(object message)
		{
			Console.Out.WriteLine("[Warning] " + (message ?? "Null"));
		}

		public static void LogError(object message)
		{
			Console.Out.WriteLine("[Error] " + (message ?? "Null"));
		}
	}

	public static class GUI
	{
		internal static readonly List<string> s_Clicks = new List<string>();

		// True once for a text the host clicked (StandIn.ClickGUI) before this frame's OnGUI.
		public static bool Button(Rect position, string text)
		{
			// The position is ignored and nothing is drawn, whereas Unity reacts only to a click
			// inside the rectangle.
			return s_Clicks.Remove(text);
		}

		internal static void EndFrame()
		{
			s_Clicks.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
		}
	}
}
