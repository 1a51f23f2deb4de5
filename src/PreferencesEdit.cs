/*
 * Mirrors a fixed set of PlayerPrefs keys in public fields: InitializeSingleton fills them once,
 * and savePreferences writes each one back under the same key it was read from, so a setting added
 * to one method needs the same key in the other.
 */
using Call911.General;
using UnityEngine;

/// <summary>
/// The settings that can be changed while playing (console, options). loadPreferences reads them
/// and Preferences' own settings from PlayerPrefs; savePreferences writes them back.
/// </summary>
public class PreferencesEdit : Singleton<PreferencesEdit>
{
    /// <summary>
    /// Neither loaded nor saved, so it keeps its assigned value whatever PlayerPrefs holds.
    /// </summary>
    public string gameVersion = "1.0";
    /// <summary>
    /// Length of a duty in game seconds.
    /// </summary>
    public float dutyTimeDef;
    public string testConversation;
    public bool quickQuotes;
    public bool muffleDialogs;
    public bool muteOperator;
    public bool modScenario;
    public bool forceCareerMode;
    public int timeToSearch;

    protected override void InitializeSingleton()
    {
        loadPreferences();
    }

    public void loadPreferences()
    {
        // Runs before the difficulty read so that a stored difficulty overrides whatever the
        // defaults set.
        Preferences.setDefaultPreferences();
        Preferences.difficulty = PlayerPrefs.GetFloat("difficulty", 2f);
        // With nothing stored, a duty lasts 600 game seconds.
        dutyTimeDef = PlayerPrefs.GetFloat("dutyTimeDef", 600f);
        testConversation = PlayerPrefs.GetString("testConversation", string.Empty);
        // Flags are stored as ints: any positive value reads as true, and savePreferences writes
        // only 1 or 0.
        quickQuotes = PlayerPrefs.GetInt("quickQuotes", 0) > 0;
        muffleDialogs = PlayerPrefs.GetInt("muffleDialogs", 0) > 0;
        muteOperator = PlayerPrefs.GetInt("muteOperator", 0) > 0;
        modScenario = PlayerPrefs.GetInt("modScenario", 0) > 0;
        forceCareerMode = PlayerPrefs.GetInt("forceCareerMode", 0) > 0;
        timeToSearch = PlayerPrefs.GetInt("timeToSearch", 0);
    }

    public void savePreferences()
    {
        PlayerPrefs.SetFloat("difficulty", Preferences.difficulty);
        PlayerPrefs.SetFloat("dutyTimeDef", dutyTimeDef);
        PlayerPrefs.SetString("testConversation", testConversation);
        PlayerPrefs.SetInt("quickQuotes", quickQuotes ? 1 : 0);
        PlayerPrefs.SetInt("muffleDialogs", muffleDialogs ? 1 : 0);
        PlayerPrefs.SetInt("muteOperator", muteOperator ? 1 : 0);
        PlayerPrefs.SetInt("modScenario", modScenario ? 1 : 0);
        PlayerPrefs.SetInt("forceCareerMode", forceCareerMode ? 1 : 0);
        PlayerPrefs.SetInt("timeToSearch", timeToSearch);
        // Writes to disk right away rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
