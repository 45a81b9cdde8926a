// Stand-in for the Plugin.Settings package, which no registry here serves: values are kept in
// settings.json in the phone's data folder (MELBEREN_DATA), so that they outlive a restart.
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	/// <summary>
	/// Each read parses the whole JSON file again and each write rewrites it, under one lock shared
	/// by every caller in the process.
	/// </summary>
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue);
		void AddOrUpdateValue<T>(string key, T value);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new FileSettings();

		class FileSettings : ISettings
		{
			static readonly object locker = new object();

			static string FilePath
			{
				get { return Path.Combine(Environment.GetEnvironmentVariable("MELBEREN_DATA") ?? ".", "settings.json"); }
			}

			static JObject Load()
			{
				return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
			}

			public T GetValueOrDefault<T>(string key, T defaultValue)
			{
				lock (locker)
				{
					JToken value = Load()[key ?? string.Empty];
					return value == null || value.Type == JTokenType.Null ? defaultValue : value.ToObject<T>();
				}
			}

			public void AddOrUpdateValue<T>(string key, T value)
			{
				lock (locker)
				{
					JObject values = Load();
					values[key ?? string.Empty] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
					File.WriteAllText(FilePath, values.ToString());
				}
			}
		}
	}
}
