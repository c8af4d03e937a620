// Stand-in for Plugin.Settings, which cannot be had here: the values are kept in a JSON file of the
// app's own (the file named by the APP_SETTINGS_FILE variable, else settings.json in the user's
// application-data folder), so they survive a relaunch.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string values are offered here, and every method ignores fileName, so all keys share
    /// one file; the real plugin also has overloads for other value types and uses fileName to pick
    /// a separate preferences store.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            static string Path => Environment.GetEnvironmentVariable("APP_SETTINGS_FILE")
                ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MelmeLor.Training", "settings.json");

            Dictionary<string, string> Read() => File.Exists(Path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();

            void Write(Dictionary<string, string> values)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                File.WriteAllText(Path, JsonConvert.SerializeObject(values));
            }

            public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            {
                lock (this) return Read().TryGetValue(key, out var value) ? value : defaultValue;
            }

            public bool AddOrUpdateValue(string key, string value, string fileName = null)
            {
                lock (this)
                {
                    var values = Read();
                    values[key] = value;
                    Write(values);
                }
                return true;
            }

            public void Remove(string key, string fileName = null)
            {
                lock (this)
                {
                    var values = Read();
                    values.Remove(key);
                    Write(values);
                }
            }

            public void Clear(string fileName = null)
            {
                lock (this) Write(new Dictionary<string, string>());
            }
        }
    }
}
