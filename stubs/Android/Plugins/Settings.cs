// Stand-in for Xam.Plugins.Settings (package not served here): the app's preferences, kept as a JSON
// file in the app's data folder like Android's shared preferences, and read from the file on every
// get so that a reload of the app sees what was stored.
using System.Collections.Generic;
using System.IO;
using Android;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		string GetValueOrDefault(string key, string defaultValue);

		bool AddOrUpdateValue(string key, string value);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new SettingsImplementation();

		/// <summary>
		/// The preferences file: data folder/shared_prefs/(package name)_preferences.json.
		/// </summary>
		public static string FilePath => Path.Combine(Phone.DataDirectory, "shared_prefs", Phone.PackageName + "_preferences.json");
	}

	internal class SettingsImplementation : ISettings
	{
		private static readonly object fileLock = new object();

		public string GetValueOrDefault(string key, string defaultValue)
		{
			lock (fileLock)
			{
				return Read().TryGetValue(key, out var value) ? value : defaultValue;
			}
		}

		/// <summary>
		/// A null value removes the key.
		/// </summary>
		public bool AddOrUpdateValue(string key, string value)
		{
			lock (fileLock)
			{
				var values = Read();
				if (value == null)
				{
					values.Remove(key);
				}
				else
				{
					values[key] = value;
				}

				var path = CrossSettings.FilePath;
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
				return true;
			}
		}

		private static Dictionary<string, string> Read()
		{
			var path = CrossSettings.FilePath;
			return File.Exists(path)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
				: new Dictionary<string, string>();
		}
	}
}
