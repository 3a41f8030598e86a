// Stands in for UnityEngine.PlayerPrefs: typed values kept in a file (env GAME_PLAYERPREFS or PlayerPrefs.txt).
// One line a key: type (i, f, s), tab, key, tab, value; backslash, tab, CR and LF escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? "PlayerPrefs.txt" : p;
			}
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null) Reload();
				return prefs;
			}
		}

		public static void Reload()
		{
			prefs = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (var line in File.ReadAllLines(FilePath))
			{
				var f = line.Split('\t');
				if (f.Length != 3) continue;
				var key = Unescape(f[1]);
				var v = Unescape(f[2]);
				if (f[0] == "i") prefs[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[0] == "f") prefs[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else prefs[key] = v;
			}
		}

		/// <summary>
		/// Values reach the file only when Save is called, whereas Unity also writes PlayerPrefs to
		/// disk by itself when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(FilePath, Prefs.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Escape(kv.Key) + "\t" +
				Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				var c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
			}
			return b.ToString();
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
	}
}
