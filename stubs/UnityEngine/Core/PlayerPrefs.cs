// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): typed key/value pairs kept in one JSON file under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			/// <summary>
			/// Floats are read from and written to the file and are checked by HasKey and Remove,
			/// but this stub has no GetFloat or SetFloat, both of which Unity provides.
			/// </summary>
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath { get { return Path.Combine(StandIn.DataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_Store == null)
				{
					string path = FilePath;
					s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return s_Store;
			}
		}

		internal static void ClearCache()
		{
			s_Store = null;
		}

		public static void Save()
		{
			Directory.CreateDirectory(StandIn.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			s_Store = new Store();
			Save();
		}
	}
}
