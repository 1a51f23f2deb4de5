/*
 * Drives the Menu and Game scenes of one city through clicks, drags, key presses and timed frames,
 * and checks the resulting money, rosters, pop-ups and UI state. The constructor prepares a known
 * start: scenes registered, tutorial off, Steam stats reset and the chosen city's map copied into
 * place. Helpers open the Game scene, find shop tags and crew rows on the management screen,
 * answer pop-ups, and step from deployment into a duty, so most tests are a sequence of these.
 * Singletons such as GameManager.instance, ManagmentManager.instance and PopUpManager.instance are
 * read again after each scene start.
 */
using System.IO;
using System.Linq;
using Call911.Assets;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using Scenes;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The menu's cards and achievements, the management screen, deployment, the duty's clock
    /// and speed, and the end of a duty, on the Menu and Game scenes of the first city.
    /// </summary>
    public class ManagementTests : EngineTest
    {
        /// <summary>
        /// Runs before each test: the tutorial is switched off, achievements start cleared, and the
        /// map of the city chosen in Preferences is copied before any scene is started.
        /// </summary>
        public ManagementTests()
        {
            SceneBuilder.RegisterScenes();
            PlayerPrefs.SetInt("showTutorial", 0);
            SteamUserStats.ResetAllStats(true);
            Preferences.cityID = "150921582";
            copyMap("150921582");
        }

        private static GameManager OpenGame()
        {
            // Half a second of frames lets the scene's start-up finish before the test reads
            // GameManager.instance.
            EngineHost.StartScene("Game");
            EngineHost.RunSeconds(0.5f);
            return GameManager.instance;
        }

        private static ManagmentManager Screen
        {
            // Read anew on every access, since a scene start can create a new instance.
            get { return ManagmentManager.instance; }
        }

        private static GameObject ShopTag(Transform shop, string id)
        {
            // Matches on the GameObject name, which the tests expect to equal the equipment or
            // building id such as e_vest; First throws if none matches.
            return shop.GetComponentsInChildren<DragableTag>().First(t => t.name == id).gameObject;
        }

        /// <summary>
        /// The crew row of the first squad whose vehicle is of the service.
        /// </summary>
        private static PolicemanPanel Row(string service, int index = 0)
        {
            // Picks the squad by the type of its first vehicle, so a squad with no vehicles throws
            // here; index 0 is the first crew row of that card.
            SquadPanel card = Screen.SquadsGrid.GetComponentsInChildren<SquadPanel>().First(c => c.policeSquad.vehicles[0].ofType.type == service);
            return card.policemanLabels.GetComponentsInChildren<PolicemanPanel>()[index];
        }

        private static void Answer(bool ok)
        {
            // One frame after the click lets the pop-up's callback apply before the caller checks
            // its effects.
            EngineHost.Click((ok ? PopUpManager.instance.okButton : PopUpManager.instance.cancelButton).gameObject);
            EngineHost.Frame();
        }

        private static string PopUpText()
        {
            // Null, not the stale message, when the pop-up is hidden, so tests can tell whether a
            // question is open.
            return PopUpManager.instance.popUp.activeSelf ? PopUpManager.instance.message.text : null;
        }

        private static void Deploy(GameManager game)
        {
            // startDeployment may answer with a pop-up instead of entering deployment; the half
            // second lets either outcome settle.
            game.startDeployment();
            EngineHost.RunSeconds(0.5f);
        }

        private static void StartDuty(GameManager game)
        {
            Deploy(game);
            // Clicks finishDeployment after deployment has settled, which the tests expect to put
            // the game into duty mode.
            EngineHost.Click(game.finishDeployment.gameObject);
            EngineHost.Frame();
        }

        [Fact]
        public void MenuShowsTheCampaignCardsWithOnlyTheFirstUnlockedAndTheVersion()
        {
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.3f);

            City[] cards = GUIMenuManager.instance.cityWindow.regularCareerCities.GetComponentsInChildren<City>();
            Assert.Equal(PlayerProfileManager.profileInstance.campaign.levelList.Count, cards.Length);
            // Expected lock pattern: the first card unlocked and every later card locked, e.g.
            // three cards give false, true, true.
            Assert.Equal(new[] { false }.Concat(Enumerable.Repeat(true, cards.Length - 1)), cards.Select(c => c.lockImage.activeSelf));
            Assert.EndsWith("\nv: " + PreferencesEdit.instance.gameVersion, Object.FindObjectOfType<VersionDisplay>().GetComponent<Text>().text);

            // The second card is locked, so clicking it keeps the Menu; the first card loads Game
            // in campaign mode.
            EngineHost.Click(cards[1].gameObject);
            EngineHost.RunSeconds(0.3f);
            Assert.Equal("Menu", Application.loadedLevelName);
            EngineHost.Click(cards[0].gameObject);
            EngineHost.RunSeconds(0.3f);
            Assert.Equal("Game", Application.loadedLevelName);
            Assert.Equal(CareerModes.CAMPAIGN, LevelData.careerMode);
        }

        [Fact]
        public void AchievementsWindowShowsABadgePerAchievementWithTheUnlockedLit()
        {
            // Set before the Menu starts so the achievement manager sees it as unlocked when it
            // loads.
            SteamUserStats.SetAchievement("achiv_valor");
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.3f);
            AchievementManager achievements = AchievementManager.instance;

            EngineHost.Click(achievements.achievementButton.gameObject);
            EngineHost.Frame();
            Badge[] badges = achievements.badgesGrid.GetComponentsInChildren<Badge>();
            Assert.True(achievements.achievementsWindow.activeSelf);
            Assert.Equal(achievements.allAchievements.Count, badges.Length);
            // Exactly one badge may be lit, identified through the localization key on its title.
            Assert.Equal(new[] { "achiv_valor_name" }, badges.Where(b => b.imageBadge.gameObject.activeSelf).Select(b => b.title.GetComponent<LELocalize>().localized_string_key));

            EngineHost.Click(achievements.hideAchievWindow.gameObject);
            EngineHost.Frame();
            Assert.False(achievements.achievementsWindow.activeSelf);
            // Closing the window removes the badges instead of only hiding them.
            Assert.Equal(0, achievements.badgesGrid.transform.childCount);
        }

        [Fact]
        public void AnUnlockedAchievementIsInTheProfileAndLitAgainAfterARestartOfItsPlayerOnly()
        {
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.3f);
            AchievementManager.instance.unlockAchievement("achiv_field");
            // Reads the saved profile file directly, showing the unlock was written to disk
            // without a separate save step.
            PlayerProfile saved = (PlayerProfile)PlayerProfileManager.instance.deserializeXML(dataFolder + "/PlayerProfile.xml", typeof(PlayerProfile));
            Assert.True(saved.getAchivBId("achiv_field").unlocked);

            // The other folder is checked first: a player with a separate data path must see
            // nothing unlocked, then the original folder must show the one achievement.
            Assert.Empty(LitAfterRestart(dataFolder + "/OtherPlayer"));
            Assert.Equal(new[] { "achiv_field" }, LitAfterRestart(dataFolder));
        }

        private static string[] LitAfterRestart(string folder)
        {
            // Resets the engine and changes the data path before starting Menu, so the managers
            // load from that folder as on a new launch.
            EngineHost.Reset();
            Application.persistentDataPath = folder;
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(0.3f);
            return AchievementManager.instance.allAchievements.Values.Where(a => a.unlocked).Select(a => a.id).ToArray();
        }

        [Fact]
        public void EquipmentIsBoughtByDragIntoACrewSlotAndSoldAtTheMarketForHalf()
        {
            GameManager game = OpenGame();
            int cash = game.levelData.cash;
            PolicemanPanel row = Row("police");

            // Dropping the shop tag only asks; the cash is unchanged until the question is
            // answered yes.
            EngineHost.Drag(ShopTag(Screen.equipmentShop, "e_vest"), row.equipSlot2.gameObject);
            Assert.Equal(cash, game.levelData.cash);
            Answer(true);
            EquipmentInstance vest = row.policeman.equipment2;
            Assert.Equal("e_vest", vest.ofTypeId);
            // The vest costs 1500, and selling it back at the market returns half, 750, so the net
            // change over both steps is minus 750.
            Assert.Equal(cash - 1500, game.levelData.cash);
            // The tag in the slot must refer to the same EquipmentInstance the policeman holds, so
            // later drags act on that object.
            Assert.Same(vest, row.equipSlot2.item.GetComponent<DragableTag>().gameLogicObject);

            EngineHost.Drag(row.equipSlot2.item, Object.FindObjectOfType<Market>().gameObject);
            Assert.NotNull(PopUpText());
            Answer(true);
            Assert.Null(row.policeman.equipment2);
            Assert.Null(row.equipSlot2.item);
            Assert.Equal(cash - 750, game.levelData.cash);
            // The management screen's cash button shows the amount followed by " $".
            Assert.Equal(cash - 750 + " $", Screen.cashButton.GetComponentInChildren<Text>().text);
        }

        [Fact]
        public void PurchasesAreRefusedWhenTheCashIsShortAndWrongEquipmentTypesAreRefused()
        {
            GameManager game = OpenGame();
            // With 100 in cash neither the vest nor the rifle can be bought, whether dragged to a
            // slot or bought with the label's Buy button.
            game.levelData.cash = 100;
            int stock = game.levelData.unassignedEquipent.Count;

            EngineHost.Drag(ShopTag(Screen.equipmentShop, "e_vest"), Row("police").equipSlot2.gameObject);
            Assert.Equal(LEManager.Get("popup.message.noMoney"), PopUpText());
            Answer(true);
            EngineHost.Click(ShopTag(Screen.equipmentShop, "e_rifle").GetComponentInParent<ShopLabel>().transform.Find("Buy").gameObject);
            Assert.Equal(LEManager.Get("popup.message.noMoney"), PopUpText());
            Answer(true);
            Assert.Equal(100, game.levelData.cash);
            Assert.Equal(stock, game.levelData.unassignedEquipent.Count);

            game.levelData.cash = 100000;
            GameObject pistol = ShopTag(Screen.equipmentShop, "e_pistol");
            // A pistol dropped into a medical crew's first slot is refused for its type; the tag
            // returns to its shop slot and no money moves even with ample cash.
            EngineHost.Drag(pistol, Row("medical").equipSlot1.gameObject);
            Assert.Equal(LEManager.Get("popup.message.incorrectType"), PopUpText());
            Assert.Equal("Slot", pistol.transform.parent.name);
            Assert.Equal(100000, game.levelData.cash);
        }

        [Fact]
        public void RecruitsAreHiredByDragAfterTheQuestionAndADeclinedOneGoesBackToTheShop()
        {
            GameManager game = OpenGame();
            int cash = game.levelData.cash;
            GameObject resources = Object.FindObjectOfType<AllResources>().gameObject;
            DragableTag first = Screen.PolicemanRec.GetComponentsInChildren<DragableTag>()[0];
            TeamMember declined = (TeamMember)first.gameLogicObject;

            // After a declined hire the shop must hold a different tag for the same recruit, hence
            // the check that it differs from first.
            EngineHost.Drag(first.gameObject, resources);
            Answer(false);
            Assert.Contains(declined, game.levelData.recruitablePoliceman);
            Assert.Contains(Screen.PolicemanRec.GetComponentsInChildren<DragableTag>(), t => t.gameLogicObject == declined && t != first);

            // Read before the drag, because afterwards the tag sits in the staff grid.
            TeamMember hired = (TeamMember)Screen.PolicemanRec.GetComponentsInChildren<DragableTag>().Last().gameLogicObject;
            EngineHost.Drag(Screen.PolicemanRec.GetComponentsInChildren<DragableTag>().Last().gameObject, resources);
            Answer(true);
            Assert.Contains(hired, game.levelData.unassignedPoliceman);
            Assert.DoesNotContain(hired, game.levelData.recruitablePoliceman);
            Assert.Contains(Screen.staffGrid.GetComponentsInChildren<DragableTag>(), t => t.gameLogicObject == hired);
            Assert.Equal(cash - hired.price, game.levelData.cash);
        }

        [Fact]
        public void CrewMovedToTheStaffLeavesItsEquipmentAndTakesAFreeSeatBack()
        {
            GameManager game = OpenGame();
            PolicemanPanel row = Row("police");
            TeamMember member = row.policeman;
            PoliceSquad squad = member.assignedTo;
            EquipmentInstance pistol = member.equipment1;

            // Dropped on the staff grid's DropSlot, the member leaves the squad and its pistol
            // goes back to the unassigned equipment and the equipment grid.
            EngineHost.Drag(row.memberSlot.item, Screen.staffGrid.Find("DropSlot").gameObject);
            EngineHost.Frame();
            Assert.DoesNotContain(member, squad.members);
            Assert.Contains(member, game.levelData.unassignedPoliceman);
            Assert.Null(member.equipment1);
            Assert.Contains(pistol, game.levelData.unassignedEquipent);
            Assert.Contains(Screen.equipmentGrid.GetComponentsInChildren<DragableTag>(), t => t.gameLogicObject == pistol);

            DragableTag tag = Screen.staffGrid.GetComponentsInChildren<DragableTag>().First(t => t.gameLogicObject == member);
            // Dragging the staff tag onto the same member slot restores both the squad membership
            // and the row's link to the member.
            EngineHost.Drag(tag.gameObject, row.memberSlot.gameObject);
            Assert.Contains(member, squad.members);
            Assert.DoesNotContain(member, game.levelData.unassignedPoliceman);
            Assert.Same(member, row.policeman);
        }

        [Fact]
        public void ACrewSavedBelowFullHealthGoesToTheStaffWhenTheCityOpensAgain()
        {
            GameManager game = OpenGame();
            int squadNo = Row("police").policeman.assignedTo.squadNo;
            foreach (TeamMember member in Row("police").policeman.assignedTo.members)
                member.fighter.healthPoints = 95f;
            EngineHost.Click(GameObject.Find("UIRoot (Management)/Canvas/SaveButton"));

            // Opening the Game scene again reloads the saved level; the expected result is the
            // whole squad in the staff, with the card still bound to the emptied squad.
            game = OpenGame();
            PoliceSquad squad = game.levelData.squads.First(s => s.squadNo == squadNo);
            Assert.Empty(squad.members);
            Assert.Same(squad, squad.squadLabel.policeSquad);
            Assert.Contains(game.levelData.unassignedPoliceman, m => m.fighter.healthPoints == 95f);
            Assert.Equal(game.levelData.unassignedPoliceman.Count, Screen.staffGrid.GetComponentsInChildren<DragableTag>().Length);
            // The shop must be filled again after the reload too.
            Assert.NotEmpty(Screen.equipmentShop.GetComponentsInChildren<DragableTag>());
        }

        [Fact]
        public void ASquadCardDroppedOnAnotherTakesItsPlace()
        {
            GameManager game = OpenGame();
            SquadPanel[] cards = Screen.SquadsGrid.GetComponentsInChildren<SquadPanel>();

            // Card 2 dropped on card 0 takes its place and pushes the others along, giving the
            // order 2, 0, 1 both on screen and in levelData.squads.
            EngineHost.Drag(cards[2].gameObject, cards[0].gameObject);
            EngineHost.Frame();
            Assert.Equal(new[] { cards[2], cards[0], cards[1] }, Screen.SquadsGrid.GetComponentsInChildren<SquadPanel>().Take(3));
            Assert.Same(cards[2].policeSquad, game.levelData.squads[0]);
        }

        [Fact]
        public void ABoughtVehicleTakesANumberNoSquadHasAndASquadTakesVehiclesUpToItsTypesLimit()
        {
            GameManager game = OpenGame();
            // A level's squads need not be listed in the order of their numbers.
            game.levelData.squads.Reverse();
            // Buying the first vehicle in the shop must pick a squad number no existing squad has,
            // even with the list out of number order.
            EngineHost.Click(Screen.vehicleShop.GetComponentInChildren<ShopLabel>().transform.Find("Buy").gameObject);
            Assert.Equal(game.levelData.squads.Count, game.levelData.squads.Select(s => s.squadNo).Distinct().Count());

            // A vehicle type allowing two per team: the first two assignments succeed and the
            // third is refused.
            PoliceVehicleType pair = new PoliceVehicleType { id = "ve_pair", maxInTeam = 2 };
            PoliceSquad squad = new PoliceSquad();
            Assert.True(squad.assignVehicle(new PoliceVehicleInstance(pair)));
            Assert.True(squad.assignVehicle(new PoliceVehicleInstance(pair)));
            Assert.False(squad.assignVehicle(new PoliceVehicleInstance(pair)));
        }

        [Fact]
        public void DeploymentIsRefusedWithItsReasonUntilTheRosterIsValid()
        {
            GameManager game = OpenGame();
            LevelData ld = game.levelData;
            PoliceSquad squad = Row("police").policeman.assignedTo;
            var crew = squad.members.ToList();
            // An emptied squad makes deployment fail with the invalid-teams pop-up and puts the
            // no-members warning on its label.
            squad.members.Clear();

            Deploy(game);
            Assert.Equal(LEManager.Get("popup.message.invalidTeams"), PopUpText());
            Assert.Equal(LEManager.Get("TeamLabel.Warning.noMembers"), squad.squadLabel.warningMessage.text);
            Answer(true);
            squad.members.AddRange(crew);

            // Removing every medical squad gives a different refusal, the medical-team message,
            // and deployment mode stays off.
            var medical = ld.squads.Where(s => s.vehicles[0].ofType.type == "medical").ToList();
            ld.squads.RemoveAll(medical.Contains);
            Deploy(game);
            Assert.Equal(LEManager.Get("med.team.valid"), PopUpText());
            Answer(true);
            Assert.False(game.deploymentMode);

            // With the roster whole again deployment starts, the management screen is hidden and
            // the old warning is cleared.
            ld.squads.AddRange(medical);
            Deploy(game);
            Assert.True(game.deploymentMode);
            Assert.False(Screen.gameObject.activeSelf);
            Assert.Equal("", squad.squadLabel.warningMessage.text);
        }

        [Fact]
        public void ABoughtBuildingIsPlacedAtAMapPointAndReturnCancelsAPlacement()
        {
            GameManager game = OpenGame();
            game.levelData.cash = 1000000;
            int buildings = game.levelData.infrastructure.Count;
            // The i_radar tag's label is expected to read SpeedCamera; its Buy button starts a
            // placement.
            GameObject buy = ShopTag(Screen.infrastructureShop, "i_radar").GetComponentInParent<ShopLabel>().transform.Find("Buy").gameObject;
            Assert.Equal("SpeedCamera", buy.transform.parent.Find("Name").GetComponent<Text>().text);

            EngineHost.Click(buy);
            Assert.True(Screen.UIRootAssignment.gameObject.activeSelf);
            Assert.False(Screen.gameObject.activeSelf);
            // Return during placement cancels it: no building, no charge, and the management
            // screen comes back.
            EngineHost.PressKey(KeyCode.Return);
            EngineHost.Frame();
            Assert.Equal(buildings, game.levelData.infrastructure.Count);
            Assert.Equal(1000000, game.levelData.cash);
            Assert.True(Screen.gameObject.activeSelf);

            EngineHost.Click(buy);
            // The mouse is put on the map point for the city's ymin and xmin, and a left press
            // places the building there for 150000.
            EngineHost.SetMouse(game.latLonToVect(game.cityData.ymin, game.cityData.xmin));
            EngineHost.PressMouse(0);
            EngineHost.Frame();
            Assert.Equal(buildings + 1, game.levelData.infrastructure.Count);
            Assert.Equal(1000000 - 150000, game.levelData.cash);
            Assert.Same(Screen.getInfra, game.infastructureList.Last().infrastructure);
            Assert.Equal(game.cityData.ymin, Screen.getInfra.lat, 3);
            Assert.True(Screen.gameObject.activeSelf);
        }

        [Fact]
        public void StartingTheDutyRunsTheClock()
        {
            GameManager game = OpenGame();
            StartDuty(game);
            Assert.True(game.dutyMode);
            // A duty starts at normal speed; two seconds of frames take about two seconds off
            // timeLeft, checked to one decimal.
            Assert.Equal(1f, game.getTimeMultiplexer());
            float left = game.timeLeft;

            EngineHost.RunSeconds(2f);
            Assert.Equal(left - 2f, game.timeLeft, 1);
            Assert.Matches("^09:5[89]$", game.topPanel.clock.timeText.text);
        }

        [Fact]
        public void SpeedButtonsAndKeysSetTheTimeSpeedAndExpertCannotPause()
        {
            GameManager game = OpenGame();
            StartDuty(game);
            TimeLeft clock = game.topPanel.clock;

            // Traced: button 3 gives 2x, X doubles it to 4x, Z halves it back to 2x and P pauses
            // at 0x, under which a second of frames leaves timeLeft unchanged.
            EngineHost.Click(clock.speedButtons[3].gameObject);
            Assert.Equal(2f, game.getTimeMultiplexer());
            EngineHost.PressKey(KeyCode.X);
            EngineHost.Frame();
            Assert.Equal(4f, game.getTimeMultiplexer());
            EngineHost.PressKey(KeyCode.Z);
            EngineHost.Frame();
            Assert.Equal(2f, game.getTimeMultiplexer());
            EngineHost.PressKey(KeyCode.P);
            EngineHost.Frame();
            Assert.Equal(0f, game.getTimeMultiplexer());
            float left = game.timeLeft;
            EngineHost.RunSeconds(1f);
            Assert.Equal(left, game.timeLeft);

            EngineHost.Click(clock.speedButtons[2].gameObject);
            // After button 2 sets 1x, a difficulty of 4 makes P leave the speed at 1 instead of
            // pausing.
            game.levelData.difficulty = 4f;
            EngineHost.PressKey(KeyCode.P);
            EngineHost.Frame();
            Assert.Equal(1f, game.getTimeMultiplexer());
        }

        [Fact]
        public void TheEndOfADutyPaysHealsRecruitsAndShowsTheSummary()
        {
            GameManager game = OpenGame();
            LevelData ld = game.levelData;
            // The first squad's first two members become the lightly and the heavily hurt cases.
            TeamMember light = ld.squads[0].members[0];
            TeamMember heavy = ld.squads[0].members[1];
            StartDuty(game);
            ld.statistics.reputation = 20f;
            light.fighter.healthPoints = 95f;
            heavy.fighter.healthPoints = 50f;
            var recruits = ld.recruitablePoliceman.ToList();
            // Expected cash: current cash minus salaries and vehicle upkeep, plus base income,
            // plus 500 for each of the 20 reputation points, plus 2 times 5000; computed before
            // endDuty because endDuty changes the cash.
            int expected = ld.cash - ld.getSalaries() - ld.getVehiclesMaintenance() + ld.baseIncome + 20 * 500 + 2 * 5000;

            game.endDuty();
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(expected, ld.cash);
            Assert.True(game.dutySummary.gameObject.activeSelf);
            Assert.Equal("20", game.dutySummary.reputationText.text);
            Assert.Equal(1, ld.globalStatistics.dutiesDone);
            // As traced: 95 ends at 100 and 50 ends at 60; the member still hurt is moved to the
            // staff, and the summary lists a single member.
            Assert.Equal(100f, light.fighter.healthPoints);
            Assert.Equal(60f, heavy.fighter.healthPoints);
            Assert.Contains(heavy, ld.unassignedPoliceman);
            Assert.Single(game.dutySummary.teamMembersParent.Cast<Transform>());
            // At least one recruit not offered before the duty must now be in the recruit list.
            Assert.Contains(ld.recruitablePoliceman, m => !recruits.Contains(m));
            Assert.Equal(1, AchievementManager.instance.getAchievementStat("stat_dutiesDone"));
            Assert.True(Screen.gameObject.activeSelf);

            EngineHost.Click(game.dutySummary.closeButton.gameObject);
            Assert.False(game.dutySummary.gameObject.activeSelf);
        }

        [Fact]
        public void ClosingTheSummaryOfAFinishedCampaignCityOpensTheNextOne()
        {
            CloseTheSummaryOfAMetTarget(CareerModes.CAMPAIGN);

            Assert.False(PlayerProfileManager.profileInstance.campaign.levelList[1].locked);
            Assert.Equal("Menu", Application.loadedLevelName);
            Assert.Equal(LEManager.Get("popup.message.cityUnlocked"), PopUpText());
        }

        [Fact]
        public void ClosingTheSummaryOfAMetSingleCityTargetShowsTheNextChapterAndStaysInTheCity()
        {
            // Single-city mode keeps the player in the Game scene with the chapter panel shown and
            // leaves the campaign's second city locked.
            CloseTheSummaryOfAMetTarget(CareerModes.SINGLECITY);

            Assert.Equal("Game", Application.loadedLevelName);
            Assert.True(Screen.gameObject.activeSelf);
            Assert.Equal("Chapter 1", CreditsManager.instance.chapterText.text);
            Assert.True(CreditsManager.instance.chapterPanel.activeSelf);
            Assert.True(PlayerProfileManager.profileInstance.campaign.levelList[1].locked);
        }

        private void CloseTheSummaryOfAMetTarget(CareerModes mode)
        {
            // Career flags are static and must be set before the Game scene opens; a target of one
            // duty with zero efficiency is met by the first duty.
            LevelData.isCareer = true;
            LevelData.careerMode = mode;
            GameManager game = OpenGame();
            game.levelData.endCityAfterDuties = 1;
            game.levelData.endConditions.efficiency = 0;
            StartDuty(game);

            game.endDuty();
            EngineHost.RunSeconds(0.5f);
            EngineHost.Click(game.dutySummary.closeButton.gameObject);
            EngineHost.RunSeconds(0.5f);
        }

        [Fact]
        public void WithoutATutorialEveryActionGoesThroughAndATutorialHoldsTheGameInItsPhases()
        {
            GameManager game = OpenGame();
            TutorialManager tutorial = TutorialManager.instance;
            // Without startTutorial every gate is open: deployment and duty allowed, nothing
            // rolling, search not blocked.
            Assert.True(tutorial.canStartDeployment() && tutorial.canStartDuty() && !tutorial.isRolling() && !tutorial.blockSearch());

            tutorial.startTutorial();
            // Each notifyAction advances the phase: STARTDUTY leads to CALL, FIRSTOPTION starts
            // rolling and blocks deployment, CONVERSATIONEND turns the tutorial off and shows the
            // dispatch hint.
            tutorial.notifyAction(TutorialManager.TUTORIALACTION.STARTDUTY);
            Assert.Equal(TutorialManager.TUTORIAL_PHASE.CALL, tutorial.state);
            Assert.False(tutorial.isRolling());
            tutorial.notifyAction(TutorialManager.TUTORIALACTION.FIRSTOPTION);
            Assert.True(tutorial.isRolling());
            Assert.False(tutorial.canStartDeployment());
            tutorial.notifyAction(TutorialManager.TUTORIALACTION.CONVERSATIONEND);
            Assert.Equal(TutorialManager.TUTORIAL_PHASE.OFF, tutorial.state);
            Assert.Equal(LEManager.Get("tutorial.DISPATCH"), tutorial.hint.text);
        }
    }
}
