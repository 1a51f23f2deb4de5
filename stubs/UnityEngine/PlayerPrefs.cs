// Stand-in for the Unity engine: PlayerPrefs, kept in a file under persistentDataPath.
namespace UnityEngine
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Values live in "PlayerPrefs.txt" in Application.persistentDataPath, one "key=value" a line
    /// with backslash escapes. The file is read on first use and again whenever that folder
    /// changes, and written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || file != loadedFrom)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int split = line.IndexOf('=');
                            if (split > 0)
                            {
                                values[Unescape(line.Substring(0, split))] = Unescape(line.Substring(split + 1));
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            // Every value is stored as text, so GetInt and GetFloat parse whatever string the key
            // holds (SetString("k", "5") then GetInt("k") gives 5), unlike Unity, where a key
            // saved with one type gives the default value to a getter of another type.
            return int.TryParse(GetString(key, null), out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Save();
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return float.TryParse(GetString(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                text.Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, text.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
        }

        private static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'e' ? '=' : c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
