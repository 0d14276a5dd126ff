// Stand-in for Plugin.Settings and Plugin.Settings.Abstractions (the phone's key/value settings),
// which no registry here serves. Values are kept in a file, as a phone keeps them; the device sets
// the folder. Only the members ObroTra calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        /// <summary>
        /// Folder of the settings file; the device sets it before the app starts.
        /// </summary>
        public static string Folder { get; set; } = Path.Combine(Path.GetTempPath(), "ObroTra");

        public static ISettings Current { get; } = new FileSettings();

        private class FileSettings : ISettings
        {
            private readonly object _lock = new object();

            /// <summary>
            /// Plugin.Settings keeps values in the platform's preferences. Here, every read loads
            /// the whole file again and every change rewrites all of it.
            /// </summary>
            private string FilePath => Path.Combine(Folder, "settings.txt");

            private Dictionary<string, string> Load()
            {
                if (!File.Exists(FilePath))
                {
                    return new Dictionary<string, string>();
                }
                return File.ReadAllLines(FilePath).Where(x => x.Contains('='))
                    .ToDictionary(x => x.Substring(0, x.IndexOf('=')), x => Uri.UnescapeDataString(x.Substring(x.IndexOf('=') + 1)));
            }

            private void Save(Dictionary<string, string> values)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllLines(FilePath, values.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value)));
            }

            public string GetValueOrDefault(string key, string defaultValue)
            {
                lock (_lock)
                {
                    return Load().TryGetValue(key, out var value) ? value : defaultValue;
                }
            }

            public bool GetValueOrDefault(string key, bool defaultValue)
            {
                var value = GetValueOrDefault(key, null);
                return value == null ? defaultValue : bool.Parse(value);
            }

            public bool AddOrUpdateValue(string key, string value)
            {
                lock (_lock)
                {
                    var values = Load();
                    if (value == null)
                    {
                        values.Remove(key);
                    }
                    else
                    {
                        values[key] = value;
                    }
                    Save(values);
                    return true;
                }
            }

            public bool AddOrUpdateValue(string key, bool value)
            {
                return AddOrUpdateValue(key, value.ToString());
            }

            public void Remove(string key)
            {
                AddOrUpdateValue(key, (string)null);
            }
        }
    }
}
