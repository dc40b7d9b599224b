// Stand-in for the Unity engine (4.6): Application, Screen, the Android bridge, PlayerPrefs, Social (never signed in), Debug, LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
	public enum RuntimePlatform { Android = 11 }

	public static class Application {
		/// <summary>
		/// Always Android, where Unity reports the platform the app actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static AsyncOperation LoadLevelAsync(int index) { return Runtime.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) {
			int i = Runtime.SceneIndex(name);
			if (i >= 0) return Runtime.RequestLoad(i);
			Host.Print("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			return new AsyncOperation();
		}
		public static void OpenURL(string url) { Host.Print("OpenURL: " + url); }
	}

	public static class Screen {
		/// <summary>
		/// Width and height are fixed at 720 by 1280, where Unity gives the current screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	// The Android side of the app: "Pay" is the payment activity, which answers unpaid; "JavaExit" ends the app.
	public class AndroidJavaClass : IDisposable {
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public void CallStatic(string methodName, params object[] args) {
			if (methodName == "Pay") Host.Print("Payment for code " + string.Join(", ", args) + " was not made");
			else if (methodName == "JavaExit") Host.Quit = true;
			else Host.Print("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
		public void Dispose() { }
	}

	// Kept in memory and in one plain text file (Host.PrefsPath): one "type<TAB>key<TAB>value" line per key.
	public static class PlayerPrefs {
		internal static string path = Path.Combine(Path.GetTempPath(), "standin-playerprefs.txt");
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		static Dictionary<string, KeyValuePair<char, string>> All {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path)) {
						string[] p = line.Split('\t');
						if (p.Length == 3) prefs[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
					}
				return prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		static string Get(string key, char type) {
			KeyValuePair<char, string> v;
			return All.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}
		/// <summary>
		/// Writes the whole file on every set, where Unity writes only on Save or when the app
		/// quits.
		/// </summary>
		static void Set(string key, char type, string value) { All[key] = new KeyValuePair<char, string>(type, value); Save(); }

		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void Save() {
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in All)
				b.Append(p.Value.Key).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
			File.WriteAllText(path, b.ToString());
		}
		internal static void Unload() { prefs = null; }
	}

	// Unity's front to Game Center / Play Games: here nobody is ever signed in.
	public static class Social {
		sealed class LocalUser : ILocalUser {
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
		}
		static readonly ILocalUser user = new LocalUser();
		public static ILocalUser localUser { get { return user; } }
		public static void ReportScore(long score, string board, Action<bool> callback) {
			Host.Print("Score " + score + " for " + board + " not reported: nobody is signed in");
			if (callback != null) callback(false);
		}
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Host.Print("Achievement " + achievementID + " (" + progress.ToString(CultureInfo.InvariantCulture) + ") not reported: nobody is signed in");
			if (callback != null) callback(false);
		}
		public static void ShowAchievementsUI() { Host.Print("Achievements: nobody is signed in"); }
		public static void ShowLeaderboardUI() { Host.Print("Leaderboards: nobody is signed in"); }
	}

	public static class Debug {
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Host.Print(Text(message)); }
	}

	public struct LayerMask {
		/// <summary>
		/// Only these two layer names are known, each with a fixed number, and any other name gives
		/// -1, where Unity looks the name up among the project's layers.
		/// </summary>
		public static int NameToLayer(string layerName) { return layerName == "UI" ? 5 : layerName == "victimTrigger" ? 10 : -1; }
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser {
		void Authenticate(Action<bool> callback);
	}
}
