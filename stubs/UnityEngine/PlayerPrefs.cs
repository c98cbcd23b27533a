// Stand-in for the engine (Unity): PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Stores every value in one JSON file named PlayerPrefs.json. Unity instead keeps preferences
	/// in the platform's own store.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;
		private static string _file;

		// The values of the current persistentDataPath, read again when the path changes.
		private static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (_values == null || file != _file)
				{
					_file = file;
					_values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new Dictionary<string, object>();
				}
				return _values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is long number ? (int)number : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = (long)value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string text ? text : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// This stub writes the file only here. Unity also writes preferences to disk by itself
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		internal static void Forget()
		{
			_values = null;
		}
	}
}
