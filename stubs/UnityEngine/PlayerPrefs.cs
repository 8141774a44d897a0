// Stand-in for the Unity engine's PlayerPrefs: typed keys kept in PlayerPrefs.json in the host's
// data directory ({"key": ["int"|"float"|"string", value]}), written at the end of a frame that
// changed them, on Save and on quit, so that the next start of the program finds them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static bool s_dirty;

		static string FilePath { get { return Path.Combine(UnityHost.DataDirectory, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values != null)
					return s_values;
				s_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (KeyValuePair<string, JsonNode> entry in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
					{
						string kind = (string)entry.Value[0];
						JsonNode value = entry.Value[1];
						s_values[entry.Key] = kind == "int" ? (object)(int)value : kind == "float" ? (object)(float)value : (string)value;
					}
				return s_values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			s_dirty = true;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				s_dirty = true;
		}

		public static void DeleteAll()
		{
			Values.Clear();
			s_dirty = true;
		}

		public static void Save()
		{
			JsonObject root = new JsonObject();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				string kind = entry.Value is int ? "int" : entry.Value is float ? "float" : "string";
				JsonNode value = entry.Value is int ? JsonValue.Create((int)entry.Value) : entry.Value is float ? JsonValue.Create((float)entry.Value) : (JsonNode)JsonValue.Create((string)entry.Value);
				root[entry.Key] = new JsonArray(JsonValue.Create(kind), value);
			}
			Directory.CreateDirectory(UnityHost.DataDirectory);
			File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			s_dirty = false;
		}

		// The host's end of frame.
		internal static void Flush()
		{
			if (s_dirty)
				Save();
		}

		// A new data directory: the keys are read again from there.
		internal static void Reset()
		{
			s_values = null;
			s_dirty = false;
		}
	}
}
