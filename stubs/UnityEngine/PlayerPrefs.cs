// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file (PLAYERPREFS, else PlayerPrefs.json in the working folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sPrefs;
		static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? "PlayerPrefs.json" : p;
			}
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (sPrefs != null) return sPrefs;
				sPrefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return sPrefs;
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						string raw = p.Value.GetRawText();
						if (p.Value.ValueKind == JsonValueKind.String) sPrefs[p.Name] = p.Value.GetString();
						else if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0) sPrefs[p.Name] = p.Value.GetInt32();
						else sPrefs[p.Name] = p.Value.GetSingle();
					}
				return sPrefs;
			}
		}

		internal static void Reload() { sPrefs = null; }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		static void Set(string key, object value)
		{
			Prefs[key] = value;
			// Writes the whole file on every change, while Unity keeps changes in memory until
			// Save is called or the application quits.
			Save();
		}

		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save()
		{
			var parts = new List<string>();
			foreach (var kv in Prefs)
			{
				string v;
				if (kv.Value is string) v = JsonSerializer.Serialize((string)kv.Value, sJson);
				else if (kv.Value is int) v = ((int)kv.Value).ToString(CultureInfo.InvariantCulture);
				else
				{
					v = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture);
					if (v.IndexOfAny(new[] { '.', 'E' }) < 0) v += ".0";
				}
				parts.Add("  " + JsonSerializer.Serialize(kv.Key, sJson) + ": " + v);
			}
			File.WriteAllText(FilePath, "{\n" + string.Join(",\n", parts) + "\n}\n");
		}
	}
}
