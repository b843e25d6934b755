// Replacement for Plugin.Settings (Xam.Plugins.Settings, not served for net10.0): a key/value store kept as a JSON file
// (CrossSettings.FilePath), read on first use and written on every change. Values are stored as invariant-culture text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Unlike Xam.Plugins.Settings, whose members also take an optional file name to choose a
    /// separate preferences store, these members take only the key (and value), so every value
    /// shares the one file at CrossSettings.FilePath.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        long GetValueOrDefault(string key, long defaultValue);
        decimal GetValueOrDefault(string key, decimal defaultValue);
        double GetValueOrDefault(string key, double defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        Guid GetValueOrDefault(string key, Guid defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, long value);
        bool AddOrUpdateValue(string key, decimal value);
        bool AddOrUpdateValue(string key, double value);
        bool AddOrUpdateValue(string key, DateTime value);
        bool AddOrUpdateValue(string key, Guid value);
        void Remove(string key);
        void Clear();
        bool Contains(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> Implementation = new Lazy<ISettings>(() => new FileSettings());

        // File the values are kept in; the device host may set it before first use.
        public static string FilePath { get; set; } = Path.Combine(Environment.CurrentDirectory, "settings.json");

        public static ISettings Current => Implementation.Value;
    }

    internal sealed class FileSettings : ISettings
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private Dictionary<string, string> _values;
        private string _loadedPath;

        private Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedPath != CrossSettings.FilePath)
                {
                    _loadedPath = CrossSettings.FilePath;
                    _values = File.Exists(_loadedPath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_loadedPath)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }

                return _values;
            }
        }

        private T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (this)
            {
                if (!Values.TryGetValue(key, out var text) || text == null)
                    return defaultValue;
                try
                {
                    return parse(text);
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }
        }

        private bool Set(string key, string text)
        {
            lock (this)
            {
                if (text == null)
                    Values.Remove(key);
                else
                    Values[key] = text;
                Save();
                return true;
            }
        }

        private void Save()
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(_loadedPath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(_loadedPath, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue, s => s);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, Inv));
        public long GetValueOrDefault(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, Inv));
        public decimal GetValueOrDefault(string key, decimal defaultValue) => Get(key, defaultValue, s => decimal.Parse(s, Inv));
        public double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, Inv));
        public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.Parse(s, Inv, DateTimeStyles.RoundtripKind));
        public Guid GetValueOrDefault(string key, Guid defaultValue) => Get(key, defaultValue, Guid.Parse);

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString(Inv));
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(Inv));
        public bool AddOrUpdateValue(string key, long value) => Set(key, value.ToString(Inv));
        public bool AddOrUpdateValue(string key, decimal value) => Set(key, value.ToString(Inv));
        public bool AddOrUpdateValue(string key, double value) => Set(key, value.ToString("R", Inv));
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("O", Inv));
        public bool AddOrUpdateValue(string key, Guid value) => Set(key, value.ToString());

        public void Remove(string key) => Set(key, null);

        public bool Contains(string key)
        {
            lock (this)
            {
                return Values.ContainsKey(key);
            }
        }

        public void Clear()
        {
            lock (this)
            {
                Values.Clear();
                Save();
            }
        }
    }
}
