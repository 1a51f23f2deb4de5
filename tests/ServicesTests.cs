/*
 * Drives the game's services through the engine host, one behaviour per test. A console built in
 * code submits commands and reads back its message text. The launcher fetches settings and header
 * images from a server folder. A workshop component uploads, subscribes to and updates custom
 * languages and calls, and the tests also read generable call lists and DLC bundle files and write
 * a screenshot with the Print key. Each test builds its objects, runs frames with EngineHost and
 * checks files under dataFolder or streaming assets; files put in streaming assets are removed in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ServicesTests : EngineTest
    {
        /// <summary>
        /// Creates the input button, input field and message text at their Canvas/ConsolePanel
        /// paths before ConsoleManager is added, then runs one frame so the manager has started
        /// before any command is submitted.
        /// </summary>
        private static GameObject newConsole()
        {
            GameObject console = new GameObject("Console");
            child(console, "Canvas/ConsolePanel/InputPanel/Button").AddComponent<Button>();
            child(console, "Canvas/ConsolePanel/InputPanel/InputField").AddComponent<InputField>();
            child(console, "Canvas/ConsolePanel/TextField/Image/Message").AddComponent<Text>();
            console.AddComponent<ConsoleManager>();
            EngineHost.Frame();
            return console;
        }

        /// <summary>
        /// Returns the whole message text, not only the answer: the isileg test expects the echoed
        /// command, a newline and then the answer.
        /// </summary>
        private static string submit(GameObject console, string command)
        {
            EngineHost.SetInput(child(console, "Canvas/ConsolePanel/InputPanel/InputField"), command);
            EngineHost.Click(child(console, "Canvas/ConsolePanel/InputPanel/Button"));
            return child(console, "Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>().text;
        }

        /// <summary>Runs frames, waiting a little for background downloads, until the launcher
        /// folder holds the settings file (moved last but with everything else).</summary>
        private static void runUntilLauncherFiles()
        {
            // Gives up after 1000 tries of one frame and a 5 ms sleep, about five seconds of
            // sleeping, and returns without error either way, so a launcher that never finishes
            // shows up as a failing assertion in the caller.
            string settings = Path.Combine(Launcher.LauncherDirectory, Launcher.SETTINGS_FILE);
            for (int i = 0; i < 1000 && !File.Exists(settings); i++)
            {
                EngineHost.Frame();
                Thread.Sleep(5);
            }
        }

        private static LanguageButton newLanguageButton(string file)
        {
            GameObject go = new GameObject("LanguageButton");
            go.AddComponent<Button>();
            child(go, "Label").AddComponent<Text>();
            LanguageButton button = go.AddComponent<LanguageButton>();
            button.uploadButton = child(go, "Upload").AddComponent<Button>();
            button.updateButton = child(go, "Update").AddComponent<Button>();
            button.uploadButton.gameObject.SetActive(false);
            button.updateButton.gameObject.SetActive(false);
            button.initalize(file);
            return button;
        }

        [Fact]
        public void LauncherDownloadsItsSettingsAndHeaderImagesFromTheServerStandIn()
        {
            new GameObject("Launcher").AddComponent<Launcher>();
            runUntilLauncherFiles();

            string folder = Launcher.LauncherDirectory;
            // Two ids are expected, each with a .jpg of the same name in the launcher folder.
            LauncherSettings settings = Launcher.LoadJson<LauncherSettings>(Path.Combine(folder, Launcher.SETTINGS_FILE));
            Assert.Equal(new[] { "1001", "1002" }, Array.ConvertAll(settings.GetSteamAppsIds, id => id.ID));
            Assert.True(File.Exists(Path.Combine(folder, "1001.jpg")) && File.Exists(Path.Combine(folder, "1002.jpg")));
        }

        [Fact]
        public void LauncherSkipsMissingOrOutsideImagesAndStillMovesTheRest()
        {
            // Builds a server folder of its own: only app 7 has a header image, app 8 has none,
            // and the id ../out climbs out of the folder it is joined to.
            string server = Path.Combine(dataFolder, "server");
            Directory.CreateDirectory(Path.Combine(server, "launcher"));
            Directory.CreateDirectory(Path.Combine(server, "steam/apps/7"));
            File.WriteAllText(Path.Combine(server, "steam/apps/7/header.jpg"), "jpg");
            // The settings keep the file name of the stand-in's copy, which the downloader asks for.
            string served = Path.GetFileName(Directory.GetFiles(Path.Combine(Application.dataPath, "LauncherServer", "launcher"))[0]);
            File.WriteAllText(Path.Combine(server, "launcher", served),
                "{\"steamAppsIds\":[{\"id\":\"7\"},{\"id\":\"8\"},{\"id\":\"../out\"}]}");
            // The launcher is pointed at this folder through the launcherServer preference,
            // written as an absolute file URI.
            PlayerPrefs.SetString("launcherServer", new Uri(server).AbsoluteUri);

            new GameObject("Launcher").AddComponent<Launcher>();
            runUntilLauncherFiles();

            // Only 7.jpg and the settings file may end up in the launcher folder; names are sorted
            // before comparing, so the expected order holds while the settings file name sorts
            // after 7.jpg.
            Assert.Equal(new[] { "7.jpg", Launcher.SETTINGS_FILE },
                Array.ConvertAll(Directory.GetFiles(Launcher.LauncherDirectory), Path.GetFileName).OrderBy(n => n));
            // The content shows the image was copied from app 7's header.jpg.
            Assert.Equal("jpg", File.ReadAllText(Path.Combine(Launcher.LauncherDirectory, "7.jpg")));
        }

        [Fact]
        public void CustomLanguageIsUploadedToTheWorkshopAndUpdatedFromItsSubscribedItem()
        {
            // The WorkShopTest component's callFiles and languageFiles are checked after the
            // getsubs command below.
            WorkShopTest workshop = new GameObject("WorkShopTest").AddComponent<WorkShopTest>();
            GameObject console = newConsole();
            string custom = Application.streamingAssetsPath + "/CustomLanguages/";
            Directory.CreateDirectory(custom);
            string file = custom + "qq.txt";
            File.WriteAllText(file, "first");
            // The local file is deleted even if the upload fails, so the installed file read
            // below, which still holds first, cannot be this path.
            try
            {
                LanguageButton local = newLanguageButton(file);
                // A button for a file under CustomLanguages shows no update button; upload is
                // clicked while the file still exists.
                Assert.False(local.updateButton.gameObject.activeSelf);
                EngineHost.Click(local.uploadButton.gameObject);
            }
            finally
            {
                File.Delete(file);
            }

            // Item 1 is the id the upload is expected to publish under, as the later update writes
            // to Workshop/published/1.
            SteamUGC.SubscribeItem(new PublishedFileId_t(1));
            string call = Path.Combine(dataFolder, "Workshop/content/2/c_test.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(call));
            File.WriteAllText(call, "<conversation/>");
            // getsubs must report exactly this one call file and install a single language file
            // holding the uploaded text.
            submit(console, "getsubs");
            Assert.Equal(new List<string> { call }, workshop.callFiles);
            string installed = Assert.Single(workshop.languageFiles);
            Assert.Equal("first", File.ReadAllText(installed));

            // The installed copy is changed so the update can be told apart from the upload: its
            // button hides upload, and update must write second into published item 1.
            File.WriteAllText(installed, "second");
            LanguageButton subscribed = newLanguageButton(installed);
            Assert.False(subscribed.uploadButton.gameObject.activeSelf);
            EngineHost.Click(subscribed.updateButton.gameObject);
            Assert.Equal("second", File.ReadAllText(Path.Combine(dataFolder, "Workshop/published/1/qq.txt")));
        }

        [Fact]
        public void ASubscribedGenerableCallJoinsTheCallsOfAFreeGame()
        {
            string folder = Path.Combine(dataFolder, "Workshop/content/9/");
            Directory.CreateDirectory(folder);
            // The new call is gen12 copied under the id wcall, with type=generable added in front
            // of opinioneffect=2, and placed in workshop content folder 9.
            File.WriteAllText(folder + "wcall.xml", File.ReadAllText(Application.streamingAssetsPath + "/Calls/gen12/gen12.xml")
                .Replace("gen12", "wcall").Replace("opinioneffect=2", "type=generable;opinioneffect=2"));
            copyMap("150921582");
            Preferences.cityID = "150921582";
            Scenes.SceneBuilder.RegisterScenes();
            EngineHost.StartScene("Game");
            // After half a second of the Game scene the scenario must list wcall as generable,
            // load it by id and map it to its folder; the folder string keeps its trailing slash,
            // and the map must match it exactly.
            EngineHost.RunSeconds(0.5f);

            ScenarioConversations calls = GameManager.instance.levelData.scenarioConversations;
            Assert.Contains("wcall", calls.getGenerableConversations());
            Assert.Equal("wcall", calls.loadConversationByID("wcall").id);
            Assert.Equal(folder, calls.allConversationsPaths["wcall"]);
        }

        [Fact]
        public void TheGenerableCallListsHoldTheSameCallsHoweverOftenTheyAreAskedFor()
        {
            new GameObject("WorkShopTest").AddComponent<WorkShopTest>();
            GameContent content = new GameObject("Content").AddComponent<GameContent>();
            // Counts are taken once and must be the same on a second call to each list.
            int once = content.getAllGenerableOnceConversations().Count;
            int repeatable = content.getAllGenerableConversations().Count;

            Assert.Equal(once, content.getAllGenerableOnceConversations().Count);
            Assert.Equal(repeatable, content.getAllGenerableConversations().Count);
            // A call one caller draws from its list stays a once-only call to the next.
            content.getAllGenerableOnceConversations().Remove("89");
            Assert.Contains("89", content.getAllGenerableOnceConversations());
        }

        [Fact]
        public void DlcBundleAssetsAreReadFromTheBundleFolderAndAMissingBundleIsNull()
        {
            AssetDLCManager manager = new GameObject("AssetDLCManager", typeof(AssetDLCManager)).GetComponent<AssetDLCManager>();
            string folder = Application.streamingAssetsPath + "/AssetBundles/Windows/";
            Directory.CreateDirectory(folder);
            // A fresh Guid in N form (32 hex digits, no hyphens) keeps the bundle name unique, so
            // a file left by an earlier run cannot satisfy the check.
            string id = "c_bundletest" + Guid.NewGuid().ToString("N");
            File.WriteAllText(folder + id, "<conversations/>");
            try
            {
                Assert.Equal("<conversations/>", manager.LoadAsset<TextAsset>(id).text);
                // LoadAsset must return null, not throw, when no file of that name is in the
                // bundle folder.
                Assert.Null(manager.LoadAsset<TextAsset>("c_nobundle"));
            }
            finally
            {
                File.Delete(folder + id);
            }
        }

        [Fact]
        public void ConsoleIsilegShowsTheFileCheckAnswerAndLogsTheCommand()
        {
            GameObject console = newConsole();
            var log = new List<string>();
            Action<string> listener = log.Add;
            // The listener is added for this test only and removed in finally, so the static event
            // stops feeding this list once the test ends.
            Debug.logged += listener;
            try
            {
                string shown = submit(console, "isileg");
                // The message shows the echoed command, a newline and the checkSteamVersion
                // answer, and the command must also be logged as an analytics event.
                Assert.Equal("isileg\n" + console.GetComponent<ConsoleManager>().checkSteamVersion(), shown);
                Assert.Contains("Analytics event: CODE / ENTERED / isileg / 0", log);
            }
            finally
            {
                Debug.logged -= listener;
            }
        }

        [Fact]
        public void PrintKeySavesAScreenshotUnderScreenshots()
        {
            new GameObject("Screenshoter").AddComponent<Screenshoter>();
            // One frame after the key press must leave exactly one file in Screenshots.
            EngineHost.PressKey(KeyCode.Print);
            EngineHost.Frame();

            string shot = Assert.Single(Directory.GetFiles(Path.Combine(dataFolder, "Screenshots")));
            // The name must end with an underscore, a hyphenated date of four, two and two digits,
            // an underscore, a hyphenated time of three two-digit fields, and .png.
            Assert.Matches(@"_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.png$", shot);
        }
    }
}
