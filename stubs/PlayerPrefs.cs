// Stand-in for PreviewLabs.PlayerPrefs, a file-backed replacement for Unity's PlayerPrefs: the values
// are kept in memory and Flush writes them to PlayerPrefs.json under Application.persistentDataPath,
// from where they are read back. A missing string is null.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_file;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.json");
				if (file != s_file)
				{
					s_file = file;
					s_values = new Dictionary<string, object>();
					if (File.Exists(file))
					{
						foreach (KeyValuePair<string, JsonElement> saved in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)))
						{
							s_values[saved.Key] = saved.Value.ValueKind == JsonValueKind.Number ? (object)saved.Value.GetInt32() : saved.Value.GetString();
						}
					}
				}
				return s_values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key)
		{
			object value;
			Values.TryGetValue(key, out value);
			return value as string;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Flush()
		{
			Dictionary<string, object> values = Values;
			Directory.CreateDirectory(Path.GetDirectoryName(s_file));
			File.WriteAllText(s_file, JsonSerializer.Serialize(values));
		}
	}
}
