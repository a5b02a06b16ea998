// Stand-in for Unity 4's UnityEngine.PlayerPrefs (engine host, not rebuilt): kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> sValues;
		static string sFile;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (sValues == null || sFile != file)
				{
					sFile = file;
					sValues = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return sValues;
			}
		}
		/// <summary>
		/// Every set rewrites the file at once, while Unity keeps changes in memory until Save or
		/// quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		static bool TryGet(string key, out string value) { return Values.TryGetValue(key, out value); }

		public static void Save() { Dictionary<string, string> values = Values; File.WriteAllText(sFile, JsonSerializer.Serialize(values)); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
	}
}
