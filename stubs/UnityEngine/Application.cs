// Stand-in for UnityEngine.Application, Time, Input, Screen, SystemInfo, Resources and KeyCode: the player's state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string loadedLevelName { get { return StandInPlayer.sLevel; } }
		public static int loadedLevel { get { return StandInPlayer.sLevelIndex; } }
		public static AsyncOperation LoadLevelAsync(string name) { return StandInPlayer.LoadAsync(name, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return StandInPlayer.LoadAsync(name, true); }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void Quit() { StandInPlayer.sQuit = true; }
	}

	public enum SystemLanguage { English, Unknown }

	public static class Time
	{
		internal static Stopwatch sClock = Stopwatch.StartNew();
		static double sLast;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// Here this is the same as time. In Unity, fixedTime advances in steps of fixedDeltaTime.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup { get { return (float)sClock.Elapsed.TotalSeconds; } }

		internal static void Advance()
		{
			double now = sClock.Elapsed.TotalSeconds;
			unscaledDeltaTime = frameCount == 0 ? 1f / 30 : (float)Math.Min(now - sLast, 1.0 / 3);
			sLast = now;
			deltaTime = unscaledDeltaTime * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = 0;
			timeScale = 1;
			frameCount = 0;
		}
	}

	public static class Input
	{
		internal static HashSet<KeyCode> sPending = new HashSet<KeyCode>(), sKeys = new HashSet<KeyCode>();
		internal static bool[] sNextButtons = new bool[3], sButtons = new bool[3], sLastButtons = new bool[3];
		internal static Vector3 sMouse;

		public static Vector3 mousePosition { get { return sMouse; } }
		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		/// <summary>
		/// A queued key counts as held, down and up during the one frame after it is queued, so all
		/// three answers match. In Unity, GetKey stays true while the key is held, and GetKeyUp is
		/// true only on the frame of release.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return sButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return sButtons[button] && !sLastButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !sButtons[button] && sLastButtons[button]; }

		internal static void NextFrame()
		{
			sKeys = sPending;
			sPending = new HashSet<KeyCode>();
			Array.Copy(sButtons, sLastButtons, 3);
			Array.Copy(sNextButtons, sButtons, 3);
		}

		internal static void Reset()
		{
			sKeys.Clear();
			sPending.Clear();
			sNextButtons = new bool[3];
			sButtons = new bool[3];
			sLastButtons = new bool[3];
			sMouse = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, LeftArrow, RightArrow, Home, End, PageUp, PageDown, Menu,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, Mouse0, Mouse1, Mouse2
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280x720 here, whereas Unity reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
			}
		}
		public static string deviceModel { get { return "StandIn " + Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return StandInPlayer.LoadResource(path); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = StandInPlayer.LoadResource(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
	}
}
