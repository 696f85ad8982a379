// A stand-in for the Unity engine, written for this project: time, input, screen, application and logs.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static Vector3 mouse;
		internal static bool mouseHeld, mouseWasHeld;
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttons = new HashSet<string>(), buttonsWere = new HashSet<string>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// Only button 0 is tracked, so the right and middle buttons always read false; Unity
		/// reports them too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		/// <summary>
		/// The same value as GetAxis here; in Unity GetAxis can smooth input and GetAxisRaw does
		/// not.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !buttonsWere.Contains(buttonName); }

		// Down and Up hold only in the frame the state changed.
		internal static void EndFrame() {
			mouseWasHeld = mouseHeld;
			keysDown.Clear();
			buttonsWere = new HashSet<string>(buttons);
		}
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
		public static Resolution[] resolutions { get { return new Resolution[] { new Resolution { width = 1280, height = 720 } }; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static string persistentDataPath { get { return Host.dataPath; } }
		public static int loadedLevel { get { return Host.scenes.IndexOf(Host.loadedScene); } }

		public static void LoadLevel(string name) { Host.Load(name, false); }
		public static void LoadLevel(int index) { Host.Load(Host.scenes[index], false); }
		public static void LoadLevelAdditive(string name) { Host.Load(name, true); }
		public static bool CanStreamedLevelBeLoaded(string name) { return Host.scenes.Contains(name); }
		public static void Quit() { Host.quit = true; }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept only in memory and cleared by Host.Reset; Unity writes PlayerPrefs to disk so they
		/// outlast the process.
		/// </summary>
		internal static Dictionary<string, float> floats = new Dictionary<string, float>();
		public static void SetFloat(string key, float value) { floats[key] = value; }
		public static float GetFloat(string key) { float v; return floats.TryGetValue(key, out v) ? v : 0; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}
