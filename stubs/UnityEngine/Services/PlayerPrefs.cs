// Stand-in for Unity's PlayerPrefs: the values live in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		/// <summary>
		/// Unity keeps PlayerPrefs in a platform store and writes them on Save or on quit. This
		/// stub keeps them in one tab-separated text file under Application.persistentDataPath and
		/// rewrites that file on every change.
		/// </summary>
		private const string FileName = "PlayerPrefs.txt";
		private static Dictionary<string, object> _values;
		private static string _file;

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		// Every change is written at once, so nothing is lost if the program ends without Save.
		public static void Save()
		{
			var text = new StringBuilder();
			foreach (var pair in Values)
			{
				char kind = pair.Value is int ? 'i' : pair.Value is float ? 'f' : 's';
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			File.WriteAllText(_file, text.ToString());
		}

		// Not Unity API: forgets the values held in memory, so the next use reads the file as after a restart.
		public static void Reload()
		{
			_values = null;
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		// Read on first use, and again when the data path has changed.
		private static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, FileName);
				// Unlike Unity, the values are read again whenever persistentDataPath points
				// somewhere new.
				if (_values == null || file != _file)
				{
					_file = file;
					_values = Read(file);
				}
				return _values;
			}
		}

		private static Dictionary<string, object> Read(string file)
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(file))
			{
				return values;
			}
			foreach (var line in File.ReadAllLines(file))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(value, CultureInfo.InvariantCulture); break;
					default: values[key] = value; break;
				}
			}
			return values;
		}
	}
}
