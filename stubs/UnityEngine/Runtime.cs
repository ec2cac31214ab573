// Stand-in for the game engine's runtime services (UnityEngine 4.x): Time, Input, Screen,
// Application, PlayerPrefs, Debug and LayerMask. Time and input are set by the host each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float sDeltaTime, sUnscaledDeltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float deltaTime { get { return Engine.sInFixedStep ? fixedDeltaTime : sDeltaTime; } }
		internal static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }

		internal static void Reset()
		{
			sDeltaTime = sUnscaledDeltaTime = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
			time = realtimeSinceStartup = 0;
		}

		internal static void Advance(float aSeconds)
		{
			sUnscaledDeltaTime = aSeconds;
			sDeltaTime = aSeconds * timeScale;
			time += sDeltaTime;
			realtimeSinceStartup += aSeconds;
		}
	}

	public enum KeyCode
	{
		None = 0, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
	}

	public static class Input
	{
		static HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sNow = new HashSet<KeyCode>(), sBefore = new HashSet<KeyCode>();
		static bool[] sMouseHeld = new bool[3], sMouseNow = new bool[3], sMouseBefore = new bool[3];

		internal static void Reset()
		{
			sHeld.Clear(); sNow.Clear(); sBefore.Clear();
			sMouseHeld = new bool[3]; sMouseNow = new bool[3]; sMouseBefore = new bool[3];
		}
		internal static void Set(KeyCode aKey, bool aDown) { if (aDown) sHeld.Add(aKey); else sHeld.Remove(aKey); }
		internal static void SetMouse(int aButton, bool aDown) { sMouseHeld[aButton] = aDown; }
		internal static void BeginFrame()
		{
			sBefore = sNow;
			sNow = new HashSet<KeyCode>(sHeld);
			sMouseBefore = sMouseNow;
			sMouseNow = (bool[])sMouseHeld.Clone();
		}

		static KeyCode FromName(string aName) { return (KeyCode)Enum.Parse(typeof(KeyCode), aName, true); }
		public static bool GetKey(KeyCode aKey) { return sNow.Contains(aKey); }
		public static bool GetKeyDown(KeyCode aKey) { return sNow.Contains(aKey) && !sBefore.Contains(aKey); }
		public static bool GetKeyUp(KeyCode aKey) { return !sNow.Contains(aKey) && sBefore.Contains(aKey); }
		public static bool GetKeyUp(string aName) { return GetKeyUp(FromName(aName)); }
		public static bool GetMouseButtonDown(int aButton) { return sMouseNow[aButton] && !sMouseBefore[aButton]; }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static bool fullScreen;
		/// <summary>
		/// Returns the game window's size here; in Unity this is the desktop's resolution when
		/// running windowed.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		internal static void Reset() { width = 1280; height = 720; fullScreen = false; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>A desktop player: no browser page holds the game here.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static void LoadLevel(string aName) { Engine.LoadLevel(aName); }
		/// <summary>
		/// Only prints the address; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string aUrl) { Console.WriteLine("OpenURL: " + aUrl); }
		/// <summary>
		/// ExternalEval and ExternalCall only print here; Unity hands them to the web page holding
		/// a web player.
		/// </summary>
		public static void ExternalEval(string aScript) { Console.WriteLine("ExternalEval: " + aScript); }
		public static void ExternalCall(string aFunction, params object[] aArgs)
		{
			Console.WriteLine("ExternalCall: " + aFunction + "(" + string.Join(", ", aArgs) + ")");
		}
		/// <summary>
		/// Only sets a flag for the host; Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
	}

	/// <summary>Kept in PlayerPrefs.txt in the working directory, one "type key=value" line each.</summary>
	public static class PlayerPrefs
	{
		public const string FILE = "PlayerPrefs.txt";
		static Dictionary<string, object> sValues = new Dictionary<string, object>();

		internal static void Load()
		{
			sValues.Clear();
			if (!File.Exists(FILE)) return;
			foreach (string tLine in File.ReadAllLines(FILE))
			{
				int tSpace = tLine.IndexOf(' '), tEquals = tLine.IndexOf('=');
				if (tSpace < 0 || tEquals < tSpace) continue;
				string tType = tLine.Substring(0, tSpace), tKey = tLine.Substring(tSpace + 1, tEquals - tSpace - 1), tValue = tLine.Substring(tEquals + 1);
				if (tType == "int") sValues[tKey] = int.Parse(tValue, CultureInfo.InvariantCulture);
				else if (tType == "float") sValues[tKey] = float.Parse(tValue, CultureInfo.InvariantCulture);
				else sValues[tKey] = tValue;
			}
		}

		public static void Save()
		{
			List<string> tLines = new List<string>();
			foreach (KeyValuePair<string, object> tPair in sValues)
			{
				string tType = tPair.Value is int ? "int" : tPair.Value is float ? "float" : "string";
				tLines.Add(tType + " " + tPair.Key + "=" + Convert.ToString(tPair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(FILE, tLines);
		}

		public static void SetString(string aKey, string aValue) { sValues[aKey] = aValue ?? string.Empty; }
		public static void SetInt(string aKey, int aValue) { sValues[aKey] = aValue; }
		public static string GetString(string aKey, string aDefault)
		{
			object tValue;
			return sValues.TryGetValue(aKey, out tValue) && tValue is string ? (string)tValue : aDefault;
		}
		public static int GetInt(string aKey, int aDefault)
		{
			object tValue;
			return sValues.TryGetValue(aKey, out tValue) && tValue is int ? (int)tValue : aDefault;
		}
	}

	public static class Debug
	{
		public static void Log(object aMessage) { Console.WriteLine(aMessage); }
		public static void LogWarning(object aMessage) { Console.WriteLine("Warning: " + aMessage); }
		public static void LogError(object aMessage) { Console.WriteLine("Error: " + aMessage); }
		/// <summary>
		/// Draws nothing in this stub; Unity shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration) { }
	}

	public static class LayerMask
	{
		static Dictionary<string, int> sLayers = new Dictionary<string, int>();
		internal static void Reset() { sLayers.Clear(); sLayers["Default"] = 0; }
		/// <summary>"Default" is 0; the project's own layers get 8, 9, … in the order first asked.</summary>
		public static int NameToLayer(string aName)
		{
			int tLayer;
			// An unknown name gets a new layer here, where Unity returns -1 for a name no layer
			// has.
			if (!sLayers.TryGetValue(aName, out tLayer))
			{
				tLayer = 7 + sLayers.Count;
				sLayers[aName] = tLayer;
			}
			return tLayer;
		}
	}
}
