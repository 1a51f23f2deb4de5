/*
 * Builds the table of achievements and their thresholds, shows it as a grid of badges, and passes
 * stat and unlock calls to Steam user stats while keeping progress in the player's profile. Start
 * wires the two buttons, fills allAchievements, asks the profile to check achievements and
 * requests Steam stats, in that order. setAchievementStat and unlockAchievement both write to
 * Steam and both call checkAchievementState. That method changes the profile's own copy of the
 * achievement and takes only the threshold from allAchievements. The grid is filled only while it
 * is empty and is emptied when the window is hidden.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Call911.GameLogic;
using Call911.Managers;
using Assets.Scripts.General;
using Call911.Assets;
using LocalizationEditor;
using Steamworks;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;




	/// <summary>
	/// Inherits the static instance field from Singleton, which is how other code, such as
	/// TeamMember.addExperience, reaches this manager.
	/// </summary>
	public class AchievementManager : Call911.General.Singleton<AchievementManager>
	{
        public GameObject badgesGrid;
		public GameObject achievementsWindow;
        public Button achievementButton;
        public Button hideAchievWindow;

        protected Callback<UserStatsReceived_t> m_UserStatsReceived;
        private CGameID gameID;
        /// <summary>
        /// Keyed by the achievement enum name, and each entry's valueCondition is the threshold
        /// checkAchievementState compares against. A second loadAchievements call only logs
        /// duplicate-key errors, because NiceDictionary.Add does not throw.
        /// </summary>
        public NiceDictionary<string, Achievement> allAchievements = new NiceDictionary<string, Achievement>();


        /// <summary>
        /// A listener is added only for a button that is assigned. loadAchievements runs before
        /// anything else here, so allAchievements is filled before the profile or any stat call
        /// reads it.
        /// </summary>
        void Start()
        {
            if (achievementButton)
            {
                achievementButton.onClick.AddListener(showAchievements);
            }
            if (hideAchievWindow)
            {
                hideAchievWindow.onClick.AddListener(hideAchievementWindow);
            }

            loadAchievements();
            PlayerProfileManager.profileInstance.checkAchievements();
            // Steam answers this request later through a callback, not during this call.
            SteamUserStats.RequestCurrentStats();
        }

        /// <summary>
        /// Toggles the window through the menu manager and destroys every badge, so the next
        /// fillAchievements finds an empty grid and rebuilds it with current unlock states.
        /// </summary>
        void hideAchievementWindow()
        {
            GUIMenuManager.instance.changeStateWindow(achievementsWindow);
            foreach (Transform childObj in badgesGrid.transform)
            { //delete previously instiated objects
                Destroy(childObj.gameObject);
            }
        }


        /// <summary>
        /// When the preference is off, a fixed message is shown and the window is not opened.
        /// </summary>
        void showAchievements()
        {
            if (Preferences.showAchievements)
            {              
                GUIMenuManager.instance.changeStateWindow(achievementsWindow);
                fillAchievements();             
            }
            else
            {
                PopUpManager.instance.displayPopUp("Sorry, achievements are not yet available.");                
            }
        }

        void fillAchievements()
        {
            // Badges are built only when the grid has no children, so opening the window twice
            // without hiding it keeps the first set and adds no duplicates.
            if (badgesGrid.transform.childCount==0)
            {
                
                
                foreach (var item in allAchievements.Values)
                {
                    addAchievements(item);
                }
                
            }

        }


        /// <summary>
        /// Spawns one BadgePanel under the grid, keeping its local layout, and points the title and
        /// description at localization keys built from the ID. For example, achiv_valor gives
        /// achiv_valor_name and achiv_valor_desc. Only unlocked badges show an image, loaded from
        /// Achievements/ plus the ID under Resources.
        /// </summary>
        void addAchievements(Achievement item)
        {
            GameObject badgePanel = PrefabsDatabase.instance.Spawn("BadgePanel");
            badgePanel.transform.SetParent(badgesGrid.transform, false);
            Badge badge = badgePanel.GetComponent<Badge>();
            badge.title.GetComponent<LELocalize>().localized_string_key = item.id + "_name";
            badge.description.GetComponent<LELocalize>().localized_string_key = item.id + "_desc";
            if (item.unlocked)
            {
                badge.imageBadge.gameObject.SetActive(true);
                badge.lightEffects.SetActive(true);
                badge.imageBadge.sprite = Resources.Load<Sprite>("Achievements/" + item.id);
            }
            else
                badge.imageBadge.gameObject.SetActive(false);
            
        }

        /// <summary>
        /// The second argument is the count needed to unlock. A threshold of 0 is met by the first
        /// positive change, and a zero change unlocks whatever the threshold is.
        /// </summary>
        public void loadAchievements()
        {
            allAchievements.Add(Achievements.achiv_field.ToString(), new Achievement(Achievements.achiv_field.ToString(),0));
            allAchievements.Add(Achievements.achiv_heart.ToString(), new Achievement(Achievements.achiv_heart.ToString(),0));
            allAchievements.Add(Achievements.achiv_valor.ToString(), new Achievement(Achievements.achiv_valor.ToString(),3));
            allAchievements.Add(Achievements.achiv_meritorius.ToString(), new Achievement(Achievements.achiv_meritorius.ToString(),30));
            allAchievements.Add(Achievements.achiv_community.ToString(), new Achievement(Achievements.achiv_community.ToString(),0));
            allAchievements.Add(Achievements.achiv_lifesaving.ToString(), new Achievement(Achievements.achiv_lifesaving.ToString(),0));
            allAchievements.Add(Achievements.achiv_driving.ToString(), new Achievement(Achievements.achiv_driving.ToString(),50));
            allAchievements.Add(Achievements.achiv_tactical.ToString(), new Achievement(Achievements.achiv_tactical.ToString(),0));
            allAchievements.Add(Achievements.achiv_advanced.ToString(), new Achievement(Achievements.achiv_advanced.ToString(),0));
            allAchievements.Add(Achievements.achiv_sacrefice.ToString(), new Achievement(Achievements.achiv_sacrefice.ToString(),0));
            allAchievements.Add(Achievements.achiv_honor.ToString(), new Achievement(Achievements.achiv_honor.ToString(),0));
            allAchievements.Add(Achievements.achiv_smile.ToString(), new Achievement(Achievements.achiv_smile.ToString(),0));
            allAchievements.Add(Achievements.achiv_meds.ToString(), new Achievement(Achievements.achiv_meds.ToString(),50));
            allAchievements.Add(Achievements.achiv_fires.ToString(), new Achievement(Achievements.achiv_fires.ToString(),50));
            allAchievements.Add(Achievements.achiv_intern.ToString(), new Achievement(Achievements.achiv_intern.ToString(),15));
            allAchievements.Add(Achievements.achiv_above.ToString(), new Achievement(Achievements.achiv_above.ToString(),0));
            allAchievements.Add(Achievements.achiv_honorary.ToString(), new Achievement(Achievements.achiv_honorary.ToString(),0));
            allAchievements.Add(Achievements.achiv_overtime.ToString(), new Achievement(Achievements.achiv_overtime.ToString(),0));
        }

		/// <summary>
		/// The bool that GetStat returns is not checked.
		/// </summary>
		public int getAchievementStat(string stat_ID){
            int tmpValue = 0;
            SteamUserStats.GetStat(stat_ID, out tmpValue);
            return tmpValue;
        } 

		/// <summary>
		/// Adds changeValue to the Steam stat, stores it, then advances the profile's copy by the
		/// same amount. For example, if the profile holds 28 for achiv_meritorius, a change of 2
		/// reaches its threshold of 30 and unlocks it. An exception is logged and swallowed,
		/// skipping the remaining steps.
		/// </summary>
		public void setAchievementStat(string stat_ID, int changeValue, string achivID)
        {
            try
            {
                int tmpValue = getAchievementStat(stat_ID);
                tmpValue += changeValue;
                SteamUserStats.SetStat(stat_ID, tmpValue);
                SteamUserStats.StoreStats();
                checkAchievementState(achivID, changeValue);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
		}

        /// <summary>
        /// Acts only while Steam still reports the achievement as locked, so repeat calls do
        /// nothing. The profile copy is unlocked with the default change of 0 before Steam is told
        /// and stats are stored.
        /// </summary>
        internal void unlockAchievement(string achivID)
        {
            try
            {
                bool unlocked;
                SteamUserStats.GetAchievement(achivID,out unlocked);
                if (!unlocked)
                {
                    Debug.LogWarning("achivement added! " + achivID);
                    checkAchievementState(achivID);
                    SteamUserStats.SetAchievement(achivID);
                    SteamUserStats.StoreStats();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error adding achievement "+achivID+"\n"+e);
                
            }
        }

        /// <summary>
        /// When getState is false: a positive change adds to currentValue and unlocks at the
        /// threshold, a zero change unlocks outright, a negative change alters nothing, and in each
        /// case the profile is saved. An ID missing from allAchievements throws
        /// NiceKeyNotFoundException on a positive change.
        /// </summary>
        public void checkAchievementState(string achivID, int changeValue = 0)
        {
            Achievement achievement = PlayerProfileManager.profileInstance.getAchivBId(achivID);
            if(!achievement.getState()){
                if(changeValue > 0){
                    achievement.currentValue += changeValue;
                    if(achievement.currentValue >= allAchievements[achivID].valueCondition){
                        achievement.unlocked = true;
                    }
                } else if(changeValue == 0){
                    achievement.unlocked = true;
                }
                PlayerProfileManager.profileInstance.Save();
            }
            
        }
	}
