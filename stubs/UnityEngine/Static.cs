// Stand-in for the Unity engine, not Unity itself: time, saved preferences, keys, the application and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime => 0.02f;
		public static float fixedDeltaTime => 0.02f;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad => time;
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> values = new Dictionary<string, int>();
		static string path;

		// The file that Save writes, named by the host; setting it reads back what was saved there.
		public static string file {
			set {
				path = value;
				values.Clear();
				if (File.Exists(value ?? ""))
					foreach (string[] pair in File.ReadAllLines(value).Select(l => l.Split('='))) values[pair[0]] = int.Parse(pair[1]);
			}
		}

		public static int GetInt (string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt (string key, int value) { values[key] = value; }

		public static void Save () {
			if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum KeyCode { None, LeftArrow, RightArrow, Escape }

	public static class Input {
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		public static bool GetKeyDown (KeyCode key) => pressed.Contains(key);
		public static bool GetKeyDown (string name) => GetKeyDown(name == "left" ? KeyCode.LeftArrow : name == "right" ? KeyCode.RightArrow : name == "escape" ? KeyCode.Escape : KeyCode.None);
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform;
		public static void Quit () { Debug.Log("Application.Quit"); }
		public static void OpenURL (string url) { Debug.Log("OpenURL " + url); }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	// Prints, and keeps what it printed for the host and the tests.
	public static class Debug {
		public static List<string> logged = new List<string>();

		public static void Log (object message) {
			Console.WriteLine(message);
			logged.Add("" + message);
		}
	}
}
