// Stand-in for Xamarin.Essentials (FileSystem, Preferences): folders and settings of the app on this machine.
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        /// <summary>
        /// Environment variable GEOWERT_APPDATA if set, else GEOWertWF under the user's local app data.
        /// </summary>
        public static string AppDataDirectory => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("GEOWERT_APPDATA") is string pfad && pfad != string.Empty
                ? pfad
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GEOWertWF")).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "Cache")).FullName;
    }

    /// <summary>
    /// Kept as text values in preferences.json in the app data folder.
    /// </summary>
    public static class Preferences
    {
        private static readonly object sperre = new object();

        private static string Datei => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        private static Dictionary<string, string> Laden() => File.Exists(Datei)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Datei))
            : new Dictionary<string, string>();

        public static string Get(string key, string defaultValue)
        {
            lock (sperre)
                return Laden().TryGetValue(key, out var wert) ? wert : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (sperre)
            {
                var werte = Laden();
                werte[key] = value;
                File.WriteAllText(Datei, JsonSerializer.Serialize(werte));
            }
        }

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Get(key, (string)null), out var wert) ? wert : defaultValue;

        public static void Set(string key, bool value) => Set(key, value.ToString());
    }
}
