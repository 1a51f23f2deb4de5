/*
 * Checks the main menu. The constructor opens the Menu scene with no city chosen and runs 0.2
 * seconds. Each test then clicks cards, career-mode buttons, city tags, the play button or console
 * input, runs the engine, and checks the loaded scene and GameManager's level data. Scenes opened
 * later in a test use the same steps, StartScene followed by RunSeconds.
 */
using System.Linq;
using Call911.Assets;
using Call911.GameLogic;
using Call911.Managers;
using Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests : EngineTest
    {
        public StartTests()
        {
            SceneBuilder.RegisterScenes();
            // Clearing cityID before the menu starts keeps a city chosen by an earlier test out of
            // this one.
            Preferences.cityID = null;
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
        }

        private static City[] Cards()
        {
            // Returns the regular career cards in hierarchy order; GameObject.Find only finds
            // active objects, so this throws a NullReferenceException once the list is hidden.
            return GameObject.Find("Canvas/CityWindow/RegularCareerCities").GetComponentsInChildren<City>();
        }

        [Fact]
        public void MenuOpensWithACardPerCityOfTheProfileOnlyTheFirstUnlocked()
        {
            Assert.Equal(PlayerProfileManager.profileInstance.campaign.levelList.Select(s => s.cityId), Cards().Select(c => c.cityId));
            // Cards follow the campaign's level list in order, and of the first two only the
            // second shows its lock image.
            Assert.Equal(new[] { false, true }, Cards().Take(2).Select(c => c.lockImage.activeSelf));
        }

        [Fact]
        public void ClickingTheFirstCityOpensTheGameWithItsLevelAndMap()
        {
            City first = Cards()[0];
            Preferences.searchTutorialCompleted = false;
            EngineHost.Click(first.gameObject);
            EngineHost.RunSeconds(1f);

            Assert.Equal("Game", Application.loadedLevelName);
            GameManager game = GameManager.instance;
            Assert.Equal(first.cityId, game.levelData.cityId);
            // The campaign card's scenario opens the city's own level, whose first call is scripted.
            Assert.Equal("81", game.levelData.scenarioConversations.conversationsSpec[0].callID);
            Assert.NotEmpty(game.cityData.POIs["police"]);
            // One infrastructure object must exist per infrastructure entry of the level, with the
            // management UI shown and the duty UI hidden as the game opens.
            Assert.Equal(game.levelData.infrastructure.Count, game.infastructureList.Count);
            Assert.True(game.managementUI.gameObject.activeSelf);
            Assert.False(game.dutyUI.gameObject.activeSelf);

            // The menu's play button then opens the same city as a free game, with the default level.
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            EngineHost.Click(GameObject.Find("Canvas/PlayButton"));
            EngineHost.RunSeconds(1f);
            Assert.Equal(first.cityId, GameManager.instance.levelData.cityId);
            // A free game has no scripted conversations.
            Assert.Empty(GameManager.instance.levelData.scenarioConversations.conversationsSpec);
        }

        [Fact]
        public void EachCareerModeShowsItsCardsWhichOpenTheirCityInThatMode()
        {
            EngineHost.Click(GameObject.Find("Canvas/CareerModes/SINGLECITY"));
            // Choosing SINGLECITY hides the regular career list, so GameObject.Find no longer
            // returns it.
            Assert.Null(GameObject.Find("Canvas/CityWindow/RegularCareerCities"));
            City single = GameObject.Find("Canvas/CityWindow/SingleCities").GetComponentsInChildren<City>()[0];
            EngineHost.Click(single.gameObject);
            EngineHost.RunSeconds(1f);
            Assert.Equal(single.cityId, GameManager.instance.levelData.cityId);
            Assert.Equal(CareerModes.SINGLECITY, LevelData.careerMode);

            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            // Back in the menu the SingleCities list shows without a click, so the chosen mode
            // lasts across the scene change; DAILYROUTINE then uses the regular cards.
            Assert.NotNull(GameObject.Find("Canvas/CityWindow/SingleCities"));
            EngineHost.Click(GameObject.Find("Canvas/CareerModes/DAILYROUTINE"));
            EngineHost.Click(Cards()[0].gameObject);
            EngineHost.RunSeconds(1f);
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.Equal(CareerModes.DAILYROUTINE, LevelData.careerMode);
        }

        [Fact]
        public void DetectedCitiesListTheTranslatorsCitiesAndTheOneChosenIsTheCityPlayOpens()
        {
            // searchTowns is set before the menu starts again, because the constructor's menu
            // opened without it.
            PlayerPrefs.SetInt("searchTowns", 1);
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.2f);
            // The tag is picked by its label text; First throws if no detected city has that
            // label.
            DetectedCityTag tag = GameObject.Find("Canvas/DetectedCities").GetComponentsInChildren<DetectedCityTag>().First(t => t.GetComponentInChildren<Text>().text == "Sandomierz");
            EngineHost.Click(tag.gameObject);
            EngineHost.RunSeconds(0.2f);
            EngineHost.Click(GameObject.Find("Canvas/PlayButton"));
            EngineHost.RunSeconds(1f);
            // Choosing the tag and pressing play opens the game with that city's id.
            Assert.Equal("31888577", GameManager.instance.levelData.cityId);
        }

        [Fact]
        public void TheMenuCameraDriftsTowardThePointerOverTheBackground()
        {
            Transform camera = Camera.main.transform;
            Vector3 start = camera.position;
            // The mouse point is given in world units over the background: after 0.2 seconds the
            // camera must have moved toward it on both axes, and after 2 seconds it must sit
            // exactly on it, keeping its own z.
            EngineHost.SetMouse(new Vector3(1f, 1.7f, 0f));
            EngineHost.RunSeconds(0.2f);
            Assert.True(camera.position.x > start.x && camera.position.y > start.y);
            EngineHost.RunSeconds(2f);
            Assert.Equal(new Vector3(1f, 1.7f, start.z), camera.position);

            // Off the background the camera keeps its last aim.
            EngineHost.SetMouse(new Vector3(50f, 50f, 0f));
            EngineHost.RunSeconds(2f);
            Assert.Equal(new Vector3(1f, 1.7f, start.z), camera.position);
        }

        [Fact]
        public void ConsoleCommandsAnswerOnlyInTheirScene()
        {
            Text message = GameObject.Find("Console").transform.Find("Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>();
            // BackQuote opens the console, and each command is typed and sent with Return, one
            // frame each.
            EngineHost.PressKey(KeyCode.BackQuote);
            EngineHost.Frame();
            foreach (string command in new[] { "unlockallmaps", "givemethemoney" })
            {
                EngineHost.SetInput(GameObject.Find("Console/Canvas/ConsolePanel/InputPanel/InputField"), command);
                EngineHost.PressKey(KeyCode.Return);
                EngineHost.Frame();
            }

            // The message text keeps every command and its answer: unlockallmaps works in the
            // menu, while givemethemoney gets the unknown-command answer there.
            Assert.Equal("unlockallmaps\nAll maps are unlocked.\ngivemethemoney\nUnknow command", message.text);
            Assert.All(PlayerProfileManager.profileInstance.campaign.levelList, s => Assert.False(s.locked));
            // The second card, locked when the menu opened, now opens the game.
            EngineHost.Click(Cards()[1].gameObject);
            EngineHost.RunSeconds(1f);
            Assert.Equal("Game", Application.loadedLevelName);
        }
    }
}
