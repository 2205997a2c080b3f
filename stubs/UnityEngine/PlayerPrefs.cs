// Stand-in for the Unity engine: PlayerPrefs kept in a JSON file (folder from PLAYERPREFS_DIR, else the working folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, string> values;

        internal static string Folder
        {
            get { string d = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR"); return string.IsNullOrEmpty(d) ? Directory.GetCurrentDirectory() : d; }
        }
        static string FilePath { get { return Path.Combine(Folder, FileName); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Unload() { values = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>
        /// Each SetString writes the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
