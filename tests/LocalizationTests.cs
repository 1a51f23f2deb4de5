/*
 * Checks localization end to end: choosing a language from the menu's list or the console, loading
 * a workshop language at start, LELocalize components that follow the current language, and adding
 * generated call texts to a dictionary. A language switch is expected to persist through
 * PlayerPrefs under "language" and to leave the current set untouched when a file can't be loaded.
 * Because LEManager keeps its language in static state, every test is followed by a reset to
 * English.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class LocalizationTests : EngineTest, IDisposable
    {
        /// <summary>
        /// The reset runs before the inherited cleanup so that no test starts in the language a
        /// previous one chose.
        /// </summary>
        void IDisposable.Dispose()
        {
            LEManager.CurrentLocSet = "en";
            Dispose();
        }

        /// <summary>
        /// Types the command into the console's input field, presses its button and returns the
        /// whole message text, which callers check only by its ending.
        /// </summary>
        private static string submit(GameObject console, string command)
        {
            EngineHost.SetInput(child(console, "Canvas/ConsolePanel/InputPanel/InputField"), command);
            EngineHost.Click(child(console, "Canvas/ConsolePanel/InputPanel/Button"));
            return child(console, "Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>().text;
        }

        [Fact]
        public void LanguageListSwitchesTextsAndCityNamesForGoodAndRefusesAFileThatCantBeLoaded()
        {
            // A readable file that isn't a language file, offered through the workshop list so the
            // language list gets an "xx" entry that must fail to load.
            string bad = Path.Combine(Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "123")).FullName, "xx.txt");
            File.WriteAllText(bad, "not a language");
            Scenes.SceneBuilder.RegisterScenes();
            EngineHost.StartScene("Menu");
            // The menu fetches the campaign's maps, one a frame.
            EngineHost.RunSeconds(0.5f);
            // Added after the menu has started but before the language list is opened.
            WorkShopTest.instance.languageFiles.Add(bad);
            EngineHost.Click(GameObject.Find("Canvas/OptionsButton"));
            EngineHost.Click(GameObject.Find("Canvas/Options/LanguageButton"));
            OptionsWindow options = GUIMenuManager.instance.options;
            Func<string, GameObject> language = key => options.languageList.GetComponentsInChildren<LanguageButton>().First(b => b.key == key).gameObject;
            Assert.Equal("polski", language("pl").GetComponentInChildren<Text>().text);

            EngineHost.Click(language("pl"));
            EngineHost.Frame();
            Assert.Equal("polski", options.actualLanguage.text);
            Assert.Equal("Pożar", LEManager.Get("ee.fire"));
            Assert.Equal("pl", PlayerPrefs.GetString("language"));
            // The fifth city card is expected to carry the Polish name, so city names follow the
            // language too.
            Assert.Equal("Nowy Jork", GUIMenuManager.instance.citiesList.GetChild(4).GetComponent<CityButton>().cityName);
            Assert.Equal("Rozpocznij samouczek", GameObject.Find("Canvas/PlayButton/Text").GetComponent<Text>().text);

            EngineHost.Click(GameObject.Find("Canvas/Options/LanguageButton"));
            // The failing file must raise a pop-up and keep Polish as the current set.
            EngineHost.Click(language("xx"));
            Assert.Equal("Can't load language file!", PopUpManager.instance.message.text);
            Assert.Equal("pl", LEManager.CurrentLocSet);

            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            Assert.Equal("Nowy Jork", GUIMenuManager.instance.citiesList.GetChild(4).GetComponent<CityButton>().cityName);
        }

        [Fact]
        public void ConsoleChangelangtoSwitchesTheTextsAndRefusesAMissingLanguage()
        {
            GameObject console = new GameObject("Console");
            child(console, "Canvas/ConsolePanel/InputPanel/Button").AddComponent<Button>();
            child(console, "Canvas/ConsolePanel/InputPanel/InputField").AddComponent<InputField>();
            child(console, "Canvas/ConsolePanel/TextField/Image/Message").AddComponent<Text>();
            console.AddComponent<ConsoleManager>();
            EngineHost.Frame();
            Assert.Equal("Fire", LEManager.Get("ee.fire"));

            Assert.EndsWith("Language: pl", submit(console, "changelangto pl"));
            Assert.Equal("Pożar", LEManager.Get("ee.fire"));
            Assert.Equal("pl", PlayerPrefs.GetString("language"));

            Assert.EndsWith("xx language is not exists!", submit(console, "changelangto xx"));
            Assert.Equal("pl", LEManager.CurrentLocSet);
            // A key missing from the dictionary comes back as the error prefix followed by the key
            // itself, not as an exception.
            Assert.Equal(LEMConstants.ErrorKeyNotFound + "no.such.key", LEManager.Get("no.such.key"));
        }

        [Fact]
        public void AChosenWorkshopLanguageIsStillInUseAfterARestart()
        {
            string file = Path.Combine(dataFolder, "Workshop/content/7/de.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{ \"ee.fire\": \"Feuer\" }");
            PlayerPrefs.SetString("language", "de");
            // A new start: no language loaded yet.
            typeof(LEManager).GetField("dictionary", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Scenes.SceneBuilder.RegisterScenes();
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);

            Assert.Equal("de", LEManager.CurrentLocSet);
            Assert.Equal("Feuer", LEManager.Get("ee.fire"));
        }

        [Fact]
        public void LocalizedTextFollowsItsKeyAndTheLanguage()
        {
            GameObject title = new GameObject("title");
            Text text = title.AddComponent<Text>();
            // The Text component is added first; after one frame LELocalize has written the
            // English value for its key.
            title.AddComponent<LELocalize>().localized_string_key = "achiv_valor_name";
            EngineHost.Frame();
            Assert.Equal("Medal of Valor", text.text);

            // Changing the current set alone is enough; the next frame rewrites the text without
            // touching the component.
            LEManager.CurrentLocSet = "pl";
            EngineHost.Frame();
            Assert.Equal("Medal za Odwagę", text.text);
        }

        [Fact]
        public void CallTextsInTheWritersFormAddToTheLanguageAndABadFileIsRefused()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<root><conversations><conversation id=\"c1\" texten=\"Cat in a tree\">"
                + "<scene><injured id=\"cat\" texten=\"Cat\"/></scene></conversation></conversations></root>");
            string file = Path.Combine(Application.persistentDataPath, "en.txt");
            // generateLocKeys writes keys from the XML: a conversation's texten becomes
            // call.<id>.title and each injured's texten becomes call.<id>.scene.<injured id>.
            ScenarioConversations.generateLocKeys(doc, file);
            // addDictionary merges the file into the loaded language, so the built-in ee.fire
            // entry survives alongside the new keys.
            LEManager.addDictionary(file);
            Assert.Equal("Cat in a tree", LEManager.Get("call.c1.title"));
            Assert.Equal("Cat", LEManager.Get("call.c1.scene.cat"));
            Assert.Equal("Fire", LEManager.Get("ee.fire"));

            // JSON without its enclosing braces; getDictionary must throw on it, and switching to
            // a language with no file throws FileNotFoundException, both leaving English in use.
            File.WriteAllText(file, "\"ee.fire\": \"Broken\"");
            Assert.ThrowsAny<Exception>(() => LEManager.getDictionary(file));
            Assert.Throws<FileNotFoundException>(() => LEManager.CurrentLocSet = "xx");
            Assert.Equal("Fire", LEManager.Get("ee.fire"));
            Assert.Equal("en", LEManager.CurrentLocSet);
        }
    }
}
