// Stand-in of the Unity engine (not Unity's code): PlayerPrefs, Debug and Handheld, enough for the game's scripts to run under .NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>Integer preferences kept in a key-TAB-value text file, written by Save().</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static bool loaded;

        /// <summary>
        /// Unity keeps preferences in platform storage such as the Windows registry; this stub
        /// keeps only ints, in a text file under local application data.
        /// </summary>
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChessBlitz", "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0)
        {
            Load();
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
        }

        public static void Save()
        {
            Load();
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>Clears the values in memory only; the file stays until the next Save.</summary>
        public static void DeleteAll()
        {
            values.Clear();
            loaded = true;
        }

        private static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0 && int.TryParse(line.Substring(tab + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                {
                    values[line.Substring(0, tab)] = value;
                }
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Unity logs to its console and log file; these stub methods print to standard output with
        /// a tag.
        /// </summary>
        public static void Log(object message)
        {
            Console.WriteLine("[log] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[device] vibrate");
        }
    }
}
