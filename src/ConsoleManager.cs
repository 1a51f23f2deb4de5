/*
 * A developer console. Update shows or hides the panel with the backquote or F1 key and submits on
 * Return, while Submit matches the lowercased input against a fixed chain of cheat and test
 * commands that change game state, saves, preferences, Steam stats and downloads. Each branch
 * reports back through addComand, which echoes the typed text and a response into the message
 * area. Many commands run only in the Game or Menu scene. The public helpers resetCamp,
 * deleteFiles and ClearAll delete save files under the persistent data path.
 */
using Call911.Assets;
using Call911.General;
using Call911.GameLogic;
using Call911.Managers;
using Call911.Report;

using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

//console Command
public class ConsoleManager : Singleton<ConsoleManager>
{
    /// <summary>
    /// Unlike the controls found in Start, this is not looked up here, so it must be assigned from
    /// outside; Update dereferences it every frame.
    /// </summary>
    public Transform consolePanel;

    public Button submitButton;
    public InputField inputField;

    public Text message;

    public GameObject alert;
    
    public Transform slotVehicle;

    /// <summary>
    /// Lowercased copy of the last submitted text; the Up arrow puts it back into the input field
    /// while the panel is open.
    /// </summary>
    public string lastCmd;

    public ConsoleManager()
    {

    }

    // Use this for initialization
    void Start()
    {
        // These lookups depend on this exact child hierarchy; if a child is renamed, Find returns
        // null and the GetComponent call on it throws.
        submitButton = transform.Find("Canvas/ConsolePanel/InputPanel/Button").GetComponent<Button>();
        submitButton.onClick.AddListener(Submit);
        inputField = transform.Find("Canvas/ConsolePanel/InputPanel/InputField").GetComponent<InputField>();
        message = transform.Find("Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>();        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote) || Input.GetKeyDown(KeyCode.F1))
        {
            if (consolePanel.gameObject.activeSelf)
            {
                // Closing clears and unfocuses the input before hiding it, so a reopened console
                // starts empty and focused.
                inputField.text = string.Empty;
                inputField.DeactivateInputField();
                consolePanel.gameObject.SetActive(false);
            }
            else
            {
                consolePanel.gameObject.SetActive(true);
                inputField.ActivateInputField();
            }
        }

        if (Input.GetKeyUp(KeyCode.Return) && !inputField.isFocused && consolePanel.gameObject.activeSelf)
        {
            Submit();
        }
        //set input to last command
        if (Input.GetKeyDown(KeyCode.UpArrow) && consolePanel.gameObject.activeSelf)
        {
            inputField.text = lastCmd;
        }
    }

    void Submit()
    {
        // Every submission, recognised or not, is logged as an analytics event with the raw text
        // before it is lowercased.
        GoogleAnalyticsV3.getInstance().LogEvent("CODE", "ENTERED", inputField.text, 0);
        // Matching is done on lowercase text, so arguments cut from it, such as call, report or
        // stat ids, are lowercase as well.
        string cmd = inputField.text.ToLower();
        lastCmd = cmd;

        // Branches are tried in order and the first match wins. Many later ones use Contains, so
        // any text holding the word matches; for example, "myreputation" still adds reputation.
        if (cmd == "givemethemoney" && Application.loadedLevelName == "Game")
        {
            addComand("1.000.000$ has been added.");
            // After adding one million, the new total is pushed to the cash button and the info
            // panel is refreshed so the UI matches.
            Singleton<GameManager>.instance.levelData.cash += 1000000;
            Singleton<ManagmentManager>.instance.setCashButton(Singleton<GameManager>.instance.levelData.cash);
            Singleton<GameManager>.instance.infoPanel.UpdateInfoPanel();
        }
        else if (cmd == "unlockallmaps" && Application.loadedLevelName == "Menu")//make all maps unlock 
        {
            addComand("All maps are unlocked.");
            // Unlocks every scenario in the campaign level list, then saves the profile so the
            // change persists.
            foreach (Scenario sce in PlayerProfileManager.profileInstance.campaign.levelList)
            {
                sce.unlock();
            }
            PlayerProfileManager.profileInstance.Save();
        }
        else if (cmd == "resolveall" && Application.loadedLevelName == "Game") //kill all reports
        {
            if (Singleton<GameManager>.instance.dutyMode)
            {
                if (Singleton<GameManager>.instance.reportList.Count == 0)
                {
                    addComand("No reports!");
                }
                else
                {
                    addComand("All reports are resolved!");
                    // Each report is despawned and counted as done. The list is cleared only after
                    // the loop, because removing from a List during foreach would throw.
                    foreach (ReportBase rep in Singleton<GameManager>.instance.reportList)
                    {
                        Singleton<PrefabsDatabase>.instance.Despawn(rep.gameObject);
                        Singleton<GameManager>.instance.levelData.statistics.reportsDoneTotal += 1;
                    }
                    Singleton<GameManager>.instance.infoPanel.UpdateInfoPanel();
                    Singleton<GameManager>.instance.reportList.Clear();
                }
            }
            else
            {
                addComand("Start duty to resolve reports!");
            }
        }
        else if (cmd == "resetcamp" && Application.loadedLevelName == "Menu")//reset Camp (all maps = lock)
        {            
            resetCamp(); //goUp directory, search *.xml remove, load fresh profile with no data    
            addComand("All maps are locked.");
        }
        else if (cmd == "finishd" && Application.loadedLevelName == "Game" && Singleton<GameManager>.instance.dutyMode)//finish duty
        {
            addComand("Duty has been finished.");
            Singleton<GameManager>.instance.endDuty();
            Singleton<GameManager>.instance.timeLeft = 0;
        }
        else if (cmd == "saveg" && Application.loadedLevelName == "Game")//save level
        {
            addComand("Game has been saved.");
            Singleton<GameManager>.instance.levelData.SaveXML();
        }
        else if (cmd == "loadg" && Application.loadedLevelName == "Game")//load from Save
        {
            Application.LoadLevel("Game");
            addComand("Game has been loaded.");
        }
        else if (cmd == "resetl" ) //reset Level(map)
        {     
            // Deletes the saved file for the current city so that reloading Game starts that map
            // fresh. In career mode this is the Career copy, or else the Stories copy, never both;
            // in free mode it is the FreeGames copy.
            if(LevelData.isCareer)
            {
                //Career
                if (File.Exists(Application.persistentDataPath + "/Career/" + Preferences.cityID + ".xml"))
                {
                    File.Delete(Application.persistentDataPath + "/Career/" + Preferences.cityID + ".xml");
                }
                //Stories 
                else if (File.Exists(Application.persistentDataPath + "/Stories/" + Preferences.cityID + ".xml"))
                {
                    File.Delete(Application.persistentDataPath + "/Stories/" + Preferences.cityID + ".xml");
                }
            }
            else
            {
                //Free mod
                if (File.Exists(Application.persistentDataPath + "/FreeGames/" + Preferences.cityID + ".xml"))
                {
                    File.Delete(Application.persistentDataPath + "/FreeGames/" + Preferences.cityID + ".xml");
                }
            }
            addComand("Resetting level...");
            //Level Reset           
            Application.LoadLevel("Game");
            addComand("Level has been reset.");
        }
        else if(cmd == "instantcalls")
        {
            // Toggles the flag; the response prints the new value, for example "Instant Call is
            // True".
            Preferences.instantReports = !Preferences.instantReports;
            addComand("Instant Call is " + Preferences.instantReports);
        }
        else if (cmd == "alwaysfight")//!even if AlwaysFight = false player can fight!
        {
            Preferences.alwaysFight = !Preferences.alwaysFight;
            addComand("AlwaysFight is " + Preferences.alwaysFight);
        }
        else if (cmd == "makebasesave")
        {
            // Writes the current level as a base scenario named by city id, under
            // Resources/Scenarios inside the project data path.
            string path = Application.dataPath + "/Resources/Scenarios/" + Preferences.cityID + ".xml";
            Singleton<GameManager>.instance.levelData.Save(path);

            addComand("Base save made at " + path);
        }
        else if (cmd == "clearall")
        {
            ClearAll();
            addComand("All saves has been deleted!");
        }
        else if (cmd == "downloadcontent")
        {
            // Unlike the next three commands, this coroutine is started on the console object
            // itself, so it stops if this object is destroyed or deactivated.
            StartCoroutine(Singleton<MapDownloader>.instance.downloadContent());
            addComand("Start downloading maps!");     
        }   
        else if (cmd == "downloadcontentpl")
        {
            Singleton<MapDownloader>.instance.StartCoroutine(Singleton<MapDownloader>.instance.downloadContentPL());
            addComand("Start downloading maps!");
        } 
        else if (cmd == "downloadcontentbig")
        {
            Singleton<MapDownloader>.instance.StartCoroutine(Singleton<MapDownloader>.instance.downloadContentBIG());
            addComand("Start downloading BIG maps!");
        }
        else if (cmd == "preload")
        {
            // Runs the menu manager's preload coroutine on the MapDownloader object, so its
            // lifetime follows that object rather than the menu manager.
            Singleton<MapDownloader>.instance.StartCoroutine(Singleton<Call911.Managers.GUIMenuManager>.instance.preloadAll());
            addComand("preloading...");
        }
        else if (cmd.Contains("startcall") && Application.loadedLevelName == "Game")
        {
            // Substring(10) skips "startcall " (nine letters and a space), so "startcall abc"
            // gives "abc". The code assumes the command starts the text, and shorter input throws
            // ArgumentOutOfRangeException.
            string convId = cmd.Substring(10);
            addComand("starting call " + convId);
            Singleton<PreferencesEdit>.instance.testConversation = convId;
            Singleton<GameManager>.instance.startCall(convId);
            // The id is checked only after startCall has been tried, so the error line appears
            // after the start message.
            if (!Singleton<GameManager>.instance.levelData.scenarioConversations.allConversationsXML.ContainsKey(convId))
            {
                addComand("unable to load call!");
            }
       }
        else if (cmd.Contains("addrep") && Application.loadedLevelName == "Game")
        {
            //addrep FireVehicle_p1
            string repID = cmd.Substring(7);
            // The id is the text after "addrep " (seven characters), and the report is requested
            // as "rep_" plus that id. For example, "addrep firevehicle_p1" asks for
            // "rep_firevehicle_p1".
            addComand("starting report " + repID);
            Singleton<GameManager>.instance.addReportByID("rep_" + repID);
        }
        else if (cmd.Contains("retestc"))
        {
            //restartCall
            Singleton<GameManager>.instance.levelData.scenarioConversations.loadLocal();
            // Local conversations are reloaded first so the repeated call uses the current files;
            // then the conversation last stored by startcall is restarted.
            Singleton<GameManager>.instance.startCall(Singleton<PreferencesEdit>.instance.testConversation, true);
        }
        else if (cmd.Contains("reputation"))
        {
            Singleton<GameManager>.instance.addReputation(100);
            addComand("+100 Reputation");
        }
        else if(cmd.Contains("saveprefs"))//good for SaR - city space
        {
            addComand("Saving prefs...");
            Singleton<PreferencesEdit>.instance.savePreferences();
            addComand("preferences saved!");
        }
        else if (cmd.Contains("importloc")) //bad idea for live - player can import illegal convsations
        {
            addComand("Loading local conversations");
            Singleton<GameManager>.instance.levelData.scenarioConversations.loadLocal();
            addComand("Loaded!");
        }
        else if(cmd.Contains("selftalk"))
        {
            Preferences.selfTalk = !Preferences.selfTalk;
            addComand("Preferences.selfTalk is now " + Preferences.selfTalk);
        }
        else if (cmd.Contains("quickd"))
        {
            Singleton<PreferencesEdit>.instance.quickQuotes = !Singleton<PreferencesEdit>.instance.quickQuotes;
            addComand("PreferencesEdit.quickQuotes is now " + Singleton<PreferencesEdit>.instance.quickQuotes);
        }
        else if (cmd.Contains("setdutytime"))
        {
            //setdutytime 30
            Singleton<PreferencesEdit>.instance.dutyTimeDef = float.Parse(cmd.Substring(cmd.IndexOf(" ")));
            // The value above is parsed from the first space onward, so "setdutytime 30" parses "
            // 30" to 30. Text with no space gives IndexOf -1 and Substring throws, and float.Parse
            // uses the current culture and throws on non-numeric text.
            addComand("dutyTimeDef is now " + Singleton<PreferencesEdit>.instance.dutyTimeDef);
        }
        else if (cmd.Contains("changelangto"))
        {
            //changelangto ru
            string lang = cmd.Substring(13);
            // Substring(13) drops "changelangto " (twelve letters and a space). The language is
            // accepted only if a matching .txt file exists under StreamingAssets/Languages; it is
            // then stored in PlayerPrefs under "language" and applied at once.
            if (File.Exists(Application.streamingAssetsPath + "/Languages/" + lang + ".txt"))
            {
                PlayerPrefs.SetString("language", lang);
                LocalizationEditor.LEManager.CurrentLocSet = lang;
                addComand("Language: " + LocalizationEditor.LEManager.CurrentLocSet);
            }
            else
	        {
                addComand(lang + " language is not exists!");
	        }            
        }
        else if (cmd.Contains("refreshscene"))//for testing some sctipt from other scenes  without restart game
        {          
            var s = SceneManager.GetActiveScene();
            SceneManager.LoadScene(s.name);
        }
        else if (cmd.Contains("resetachiv"))
        {      
            // Passing true resets achievements as well as stats.
            Steamworks.SteamUserStats.ResetAllStats(true);
            addComand("Achievements has been restored");
        }
        else if (cmd.Contains("getachiv_"))//getachiv_FinishAllScenariosCareer
        {
            // Substring(9) takes the text after "getachiv_" (nine characters), so "getachiv_x"
            // reads the stat "x".
            string achv = cmd.Substring(9);
            addComand("Current value of " + achv + ": " + Singleton<AchievementManager>.instance.getAchievementStat(achv));
        }
        else if (cmd.Contains("setachiv "))
        {
            string achv = cmd.Substring(9);
            // Adds one to the named stat, taken from the text after "setachiv ", writes it back,
            // then calls StoreStats so the change is sent; for example, a stat at 4 becomes 5.
            int value = Singleton<AchievementManager>.instance.getAchievementStat(achv);
            value += 1;
            Steamworks.SteamUserStats.SetStat(achv, value);
            addComand("Current value of " + achv + ": " + value);
            Steamworks.SteamUserStats.StoreStats();
        }
        else if (cmd == "getsubs")
        {
            Singleton<WorkShopTest>.instance.getNumSubscribedItems();          
        }
        else if (cmd.Contains("isileg"))
        {
            bool isIleg = checkSteamVersion();
            Debug.LogWarning("isleg: " + isIleg);
            addComand("" + isIleg);
        }
        else if (cmd.Contains("startevent "))
        {
            // Substring(11) drops "startevent ", and the event id is "event_" plus the rest. The
            // event is applied only if it exists and the level lists it among its possible events.
            string eventName = cmd.Substring(11);
            string evid = "event_" + eventName;
          
            //hack
            ScenarioEvent scEvent = ScenarioEvent.getEventByID(evid);
            if(scEvent != null)
            {
                if (Singleton<GameManager>.instance.levelData.getPossibleEvents().Contains(evid))
                {
                    addComand("event started!" + evid);
                    //hack
                    Singleton<GameManager>.instance.levelData.scenarioEvent = scEvent;
                                        
                    //set Times
                    var eventLog = Singleton<GameManager>.instance.levelData.eventsLog.Find(x => x.id == evid);
                    if (eventLog == null)
                    {
                        Singleton<GameManager>.instance.levelData.eventsLog.Add(new EventLog(evid, 0)); //add eventlog
                    }                        
                }
                else
                {
                    addComand(evid + "is non available!");
                } 
            }
            else
            {
                addComand("Can't find " + evid);
            }  
        }
        else if (cmd.Contains("downloadcity") && SceneManager.GetActiveScene().name == "Game")
        {
            // Substring(13) drops "downloadcity " (twelve letters and a space). Nothing is
            // downloaded when Maps already holds that id's xml.
            string id = cmd.Substring(13);
            if (!File.Exists(Application.persistentDataPath +"/Maps/" + id + ".xml"))
            {
                // The quiet flag is set before the network check, so it stays set even when no
                // download starts.
                Singleton<MapDownloader>.instance.quietDownloading = true;
                //check network
                if (Singleton<MapDownloader>.instance.checkNetworkReachability())
                {
                    Singleton<MapDownloader>.instance.downloadCity(id);
                    addComand("Downloading city with id: " + id);
                }
                else
                {
                    addComand("Check network connection!");
                }
            }
            else
            {
                addComand("City with id: " + id + " exists!");
            }

        }
        else if (cmd == "updateosm" && SceneManager.GetActiveScene().name == "Menu")
        {
             //check for updates
            Singleton<MapDownloader>.instance.updateByOSM = true;
            // Only sets the updateByOSM flag on MapDownloader; this branch starts no download
            // itself.
            addComand("Try to find an updated city. \nUpdating maps from OSM may take longer than usual.");
        }
        else if(cmd.Contains("look") && Singleton<GameManager>.instance.dutyMode && Singleton<GameContent>.instance.hasDLCSaR())
        {
            // Picks one report type whose type is "search" at random. Integer Random.Range
            // excludes its upper bound, so the index runs from 0 to Count-1; an empty list makes
            // the indexing throw.
            List<ReportType> searches = Singleton<GameManager>.instance.reportGenerator.reportTypes.Values.ToList().FindAll(x => x.type == "search");
            ReportType look = searches[UnityEngine.Random.Range(0, searches.Count)];
            Singleton<GameManager>.instance.addReportByID(look.id);
        }
        else
        {
            addComand("Unknow command");
        }
    }

    /// <summary>
    /// Returns true if the folder above the data path holds any .txt file while steam_appid.txt is
    /// absent, or any file matching "*.co*", "*SteamEmu.*", "cert.bin" or "unins000.*". Otherwise
    /// it returns false, for example when steam_appid.txt is the only such file.
    /// </summary>
    public bool checkSteamVersion()
    {
        // Application.dataPath plus "/../" points at the folder that contains the data folder.
        string gameDirectory = Application.dataPath + "/../";

        if ((Directory.GetFiles(gameDirectory, "*.txt").Length > 0 && !File.Exists(gameDirectory + "steam_appid.txt")) ||
        (Directory.GetFiles(gameDirectory, "*.co*").Length > 0 ||
        Directory.GetFiles(gameDirectory, "*SteamEmu.*").Length > 0 ||                                     // Look for signs of SteamEmu
        Directory.GetFiles(gameDirectory, "cert.bin").Length > 0 ||
        Directory.GetFiles(gameDirectory, "unins000.*").Length > 0))                                       // Game has an uninstaller
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //clear one console()
    void addComand(string response)
    {
        // Both branches echo the typed text in its original case, then clear and refocus the
        // input. The first only avoids a leading newline, so the first output reads, for example,
        // "givemethemoney\n1.000.000$ has been added.".
        if (message.text == string.Empty)
        {
            message.text = inputField.text + "\n" + response;
            inputField.text = string.Empty;

            inputField.ActivateInputField();
        }
        else
        {
            message.text += "\n" + inputField.text + "\n" + response;
            inputField.text = string.Empty;

            inputField.ActivateInputField();
        }
    }

    public void resetCamp()
    {
        // Empties the Career and Stories folders, deletes every xml under the one-city directory
        // including subfolders, then deletes the profile file and creates a new profile with a
        // null achievement list.
        deleteFiles(Application.persistentDataPath + "/Career");
        deleteFiles(Application.persistentDataPath + "/Stories");

        //oneCity
        var maps = Directory.GetFiles(PlayerProfileManager.oneCityDirectory, "*.xml", SearchOption.AllDirectories);
        for (int i = 0; i < maps.Length; i++)
        {
            File.Delete(maps[i]);
        }

        List<Achievement> achievementList = null;
        File.Delete(Application.persistentDataPath + "/PlayerProfile.xml");
        Singleton<PlayerProfileManager>.instance.createNewPlayerProfile(achievementList);
    }

    public void deleteFiles(string path)
    {
        // Only files directly in the folder are deleted, not subfolders; Directory.GetFiles throws
        // if the folder does not exist.
        string[] files = Directory.GetFiles(path);
        foreach (string item in files)
        {
            File.Delete(item);
        }
    }

    public void ClearAll()
    {
        resetCamp();
        deleteFiles(Application.persistentDataPath + "/FreeGames");
        deleteFiles(Application.persistentDataPath + "/Maps");

        //clear preferences        
        cleanUp();

        // The two seen flags are read before DeleteAll and written back after it, so they survive
        // while every other PlayerPrefs key is removed. GetInt returns 0 for a missing key.
        int seenELM = PlayerPrefs.GetInt(Preferences.seenELMKey);
        int seenSAR = PlayerPrefs.GetInt(Preferences.seenSARKey);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(Preferences.seenELMKey, seenELM);
        PlayerPrefs.SetInt(Preferences.seenSARKey, seenSAR);

        // Preferences are reloaded from the now mostly empty PlayerPrefs, and career mode is
        // switched on.
        Singleton<PreferencesEdit>.instance.loadPreferences();       
        LevelData.isCareer = true;
        // When a GUIMenuManager instance is present, the menu is refreshed: each career city
        // button is relinked to its scenario in the new profile by matching cityId, and buttons of
        // locked scenarios get the lock image.
        if (Singleton<GUIMenuManager>.instance)
        {
            Singleton<GUIMenuManager>.instance.addListenerAndTitle("Menu.button.startTutorial");
            Singleton<GUIMenuManager>.instance.options.init();
            Singleton<GUIMenuManager>.instance.setTutorialToggle();

            foreach (Transform city in Singleton<GUIMenuManager>.instance.cityWindow.regularCareerCities)
            {
                var cityUI = city.GetComponent<City>();
                foreach (var sce in PlayerProfileManager.profileInstance.campaign.levelList)
                {    
                    if(sce.cityId == cityUI.cityId)
                    {
                        sce.menuUIelement = cityUI;
                        cityUI.scenario = sce;

                        if (sce.locked)
                        {
                            cityUI.lockImg();
                        }
                        // Stops at the first scenario with this city id, so later duplicates are
                        // never linked.
                        break;
                    }
                }
            }
        }
    }

    public void cleanUp()
    {
        // Clears both the current and the last city id, so ClearAll leaves no city selected.
        Preferences.cityID = string.Empty;
        Preferences.lastCityID = string.Empty;
    }

}
