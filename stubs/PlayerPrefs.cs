// A plain stand-in for the Unity engine's PlayerPrefs, not the engine: held in memory, read from
// the prefs file (Host.prefsPath) on first use and written on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(Host.prefsPath))
                    {
                        foreach (string line in File.ReadAllLines(Host.prefsPath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Values reach the file only here; Unity's PlayerPrefs also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
                lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(Host.prefsPath, lines);
        }

        internal static void Forget()
        {
            values = null;
        }
    }
}
