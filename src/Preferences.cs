/*
 * Holds the game's settings as static fields on a singleton and fills them from Unity PlayerPrefs
 * in setDefaultPreferences. Boolean settings are stored as ints and read as true when above zero.
 * A default is used when the key is absent.
 */
using UnityEngine;
using Call911.GameLogic;
using Call911.Managers;

public class Preferences : Call911.General.Singleton<Preferences>
{
	public static bool showDebugLog = false;
	public static bool showTutorial = true;
	public static string cityID;
    public static string lastCityID;
	/** The default difficulty factor that expert should have.
	 * The expert difficulty is definied in the map xml file,
	 * but it should be a bit more difficult as min expert (>1).
	 */
	public const float expertDifficultyFactor = 4;
	public const string seenELMKey = "seenELM";
	public const string seenSARKey = "seenSAR";
	
	public static string testConversation = string.Empty;
	public static string reportsDB = "reportTypes7";
	public static string conversationsDB = "reportConversation5";
	public static bool autoOneAnswer = true;
	public static bool drawRoads = false;
	public static bool showTexts;
	public static bool showTotd = true;
	public static float difficulty;
    public static bool reimportConv = true;
    public static bool instantReports = false;
	public static bool instantCalls = false;
	public static bool alwaysFight = false;
	public static bool showOnSiteinstantly = false;
	public static bool validateTeams;
	
	public static Scenario currentScenario;
    public static bool preloadImages;
	public static bool moveByEdge;  // Snap to Minimalmap edges?
    public static bool isCareerMode;
	public static bool showAchievements = true;
	public static bool selfTalk = false;

	public static bool searchTowns = false;  
	public static bool isFirstRun;
	public static bool searchTutorialCompleted = false;
	public static bool showStuckInSnowPopUp;

	/// <summary>
	/// Must run before code reads these fields, since most are only set here. Keys read with GetInt
	/// and no default fall back to 0, so instantReports, instantCalls, alwaysFight and
	/// showOnSiteinstantly start false.
	/// </summary>
	public static void setDefaultPreferences () {
		
		showDebugLog = PlayerPrefs.GetInt ("showDebugLog", 0) > 0;
		showTutorial = PlayerPrefs.GetInt("showTutorial",1) > 0;

		// cityID and lastCityID are loaded only when empty, so a value already set in code is kept
		// over the stored one.
		if (cityID == null || cityID == string.Empty) {	
			cityID = PlayerPrefs.GetString ("cityID", "150921582");
		}
        if (lastCityID == null || lastCityID == string.Empty)
        {
            // With no stored key GetString returns an empty string, so lastCityID can remain
            // empty.
            lastCityID = PlayerPrefs.GetString("lastCityID");
        }

        isCareerMode = PlayerPrefs.GetInt ("isCareerMode", 0) > 0;

		showTexts = PlayerPrefs.GetInt ("showTexts",1)>0;
		instantReports = PlayerPrefs.GetInt ("instantReports")>0;
		instantCalls = PlayerPrefs.GetInt ("instantCalls")>0;
		testConversation = PlayerPrefs.GetString("testConversation",string.Empty);
		
		
		alwaysFight=PlayerPrefs.GetInt ("alwaysFight")>0;
		showOnSiteinstantly=PlayerPrefs.GetInt ("showOnSiteinstantly")>0;
		validateTeams = PlayerPrefs.GetInt("validateTeams",1)>0;
        // The database names are reset to these fixed names on every call rather than read from
        // PlayerPrefs.
        reportsDB = "reportTypes7";
		conversationsDB = "reportConversation5";

		preloadImages = PlayerPrefs.GetInt ("preloadImages",1)>0;
		autoOneAnswer = PlayerPrefs.GetInt ("autoOneAnswer",1)>0;
		moveByEdge = PlayerPrefs.GetInt("moveByEdge",1)>0;  // snap to edges
		
		drawRoads = PlayerPrefs.GetInt("drawRoads",0) > 0;
		selfTalk = PlayerPrefs.GetInt("selfTalk",0) > 0;
		searchTowns = PlayerPrefs.GetInt("searchTowns", 0) > 0;
		isFirstRun = PlayerPrefs.GetInt("isFirstRun",1) > 0;
		searchTutorialCompleted = PlayerPrefs.GetInt("searchTutorialCompleted",0) > 0;
		showStuckInSnowPopUp = PlayerPrefs.GetInt("showStuckInSnowPopUp", 1) > 0;
	}
}
