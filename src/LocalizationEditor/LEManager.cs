namespace LocalizationEditor
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text.Json;
    using Call911.Managers;
    using UnityEngine;

    /// <summary>
    /// Holds the texts of the language in use, read from a JSON object of "key": "text" pairs
    /// (the form ScenarioConversations.generateLocKeys writes, trailing comma included).
    /// </summary>
    public class LEManager
    {
        /// <summary>
        /// The code of the language in use. LanguageButton sets it after getDictionary has loaded
        /// the chosen file.
        /// </summary>
        public static string _locSet;

        private static Dictionary<string, string> dictionary;

        private static readonly JsonDocumentOptions jsonOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>
        /// Setting a code loads Languages/&lt;code&gt;.txt; a file that can't be read throws and
        /// keeps the language in use.
        /// </summary>
        public static string CurrentLocSet
        {
            get
            {
                load();
                return _locSet;
            }
            set
            {
                getDictionary(Application.streamingAssetsPath + "/Languages/" + value + ".txt");
                _locSet = value;
            }
        }

        public static string Get(string key)
        {
            return GetLocString(key);
        }

        /// <summary>
        /// The text of the key in the language in use, or LEMConstants.ErrorKeyNotFound followed
        /// by the key.
        /// </summary>
        public static string GetLocString(string key)
        {
            load();
            string text;
            if (dictionary.TryGetValue(key, out text))
            {
                return text;
            }
            return LEMConstants.ErrorKeyNotFound + key;
        }

        /// <summary>
        /// Replaces every text with those of the file.
        /// </summary>
        public static void getDictionary(string file)
        {
            dictionary = readFile(file);
        }

        /// <summary>
        /// Adds the texts of the file (a call's own language file), replacing those with the same
        /// key.
        /// </summary>
        public static void addDictionary(string file)
        {
            Dictionary<string, string> texts = readFile(file);
            load();
            foreach (KeyValuePair<string, string> pair in texts)
            {
                dictionary[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// The language's own name ("English", "polski"), or the code itself for a language the
        /// platform does not know.
        /// </summary>
        public static string returnLangName(string code)
        {
            LECulture culture = LECultureFactory.Get(code);
            return culture != null ? culture.NativeName : code;
        }

        /// <summary>
        /// On first use loads the language saved under "language" from where the language list
        /// finds it (the game's, the player's or a subscribed one), or English when there is none
        /// or its file is gone.
        /// </summary>
        private static void load()
        {
            if (dictionary == null)
            {
                string code = PlayerPrefs.GetString("language", "en");
                string file = GUIMenuManager.allLanguageFiles().Find(f => Path.GetFileNameWithoutExtension(f) == code);
                if (file == null)
                {
                    CurrentLocSet = "en";
                    return;
                }
                getDictionary(file);
                _locSet = code;
            }
        }

        private static Dictionary<string, string> readFile(string file)
        {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), jsonOptions))
            {
                foreach (JsonProperty property in document.RootElement.EnumerateObject())
                {
                    texts[property.Name] = property.Value.GetString();
                }
            }
            return texts;
        }
    }
}
