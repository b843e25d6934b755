// Stand-in for Xamarin.Essentials' SecureStorage: on a phone its values are encrypted with a key that the Android
// Keystore holds. With no keystore here, the device host's stand-in keeps them in a file of their own (FilePath) in the
// app's data folder, apart from the app's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly object Lock = new object();

        // File the values are kept in; the device host sets it before first use.
        public static string FilePath { get; set; } = Path.Combine(Environment.CurrentDirectory, "securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            lock (Lock)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (Lock)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();
    }
}
