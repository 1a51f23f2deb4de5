/*
 * Loads or creates the player's profile from PlayerProfile.xml in Unity's persistent data folder
 * and keeps it in the static profileInstance that other code reads. On start it either
 * deserializes the saved file through Load and deserializeXML or builds a fresh profile, then
 * refreshes the campaign screen when the menu scene is active. Loading also reconciles the saved
 * city list with the cities now available. It inserts or drops DLC cities, and decides unlocks by
 * reading single values from other save files through getFromXML.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;
using System;
using Call911.GameLogic;
using System.Collections.Generic;
using System.IO;
using Call911.Managers;

public class PlayerProfileManager : Call911.General.Singleton<PlayerProfileManager>
{
	/// <summary>
	/// Null until Load or createNewPlayerProfile assigns it.
	/// </summary>
	public static PlayerProfile profileInstance;

	void Start()
	{
        if (System.IO.File.Exists(Application.persistentDataPath + "/PlayerProfile.xml"))
        {
            Load(Application.persistentDataPath + "/PlayerProfile.xml");
        }
        else
        {
            createNewPlayerProfile();
        }
        // Runs after the profile is set, so the campaign screen fills from the loaded or new
        // profile.
        if (SceneManager.GetActiveScene().name == "Menu")
        {
            Call911.General.Singleton<GUIMenuManager>.instance.cityWindow.fillCampaignScreen();
        }
    }
    
    public void Load(string path) 
	{
        Debug.Log("Loading PlayerProfile from: " + path);
        profileInstance = (PlayerProfile) deserializeXML(path, typeof(PlayerProfile));
        // Cities are reconciled only when the modScenario preference is off; with it on, the saved
        // city list is kept exactly as loaded.
        if (!Call911.General.Singleton<PreferencesEdit>.instance.modScenario)
        {
            checkScenarioDifference();
        }
    }


    /// <summary>
    /// Walks the available cities and the saved levelList in step, comparing only entries at the
    /// same index. A matching id ends the inner scan for that index. On a mismatch, a saved city
    /// found in GetDlcCities is removed. Otherwise an available city found there is inserted at
    /// that index, unlocked when the saved city before it is open and completed. Any mismatch marks
    /// the profile changed, and it is saved once at the end.
    /// </summary>
    private void checkScenarioDifference()
    {
        bool changed = false;

        List<Scenario> availableCities = profileInstance.CreateScenario();
        
        for (int i = 0; i < availableCities.Count; i++) 
        {
            for(int j =0 ; j < profileInstance.campaign.levelList.Count ; j++)
            {
                //if cities are the same on the same place
                if(i == j)
                {
                    string cityIdFromSave =  profileInstance.campaign.levelList[j].cityId;
                    //if cities are the same
                    if (availableCities[i].cityId == cityIdFromSave)
                    {
                       //info aout unlocked cities is saving properly
                        break;
                    }
                    else
                    {
                        List<Scenario> dlcInSave = profileInstance.GetDlcCities();
                        if (dlcInSave.Exists(x => x.cityId == cityIdFromSave))
                        {
                            profileInstance.campaign.levelList.RemoveAt(j);
                        }
                        else if(dlcInSave.Exists(x => x.cityId == availableCities[i].cityId))
                        {
                            Scenario newDlcCity = availableCities[i];
                            // Example: inserting at index 3 checks saved entry 2; if that city is
                            // unlocked and its save shows it finished, the new city starts
                            // unlocked.
                            if (isNewCityUnlocked(profileInstance.campaign.levelList[j-1]))
                            {
                                newDlcCity.locked = false;
                            }
                            profileInstance.campaign.levelList.Insert(i, newDlcCity);
                        }
                        changed = true;
                    }
                }
            }
         }
        if (changed)
        {
            profileInstance.Save();
        }
    }
    //check if previous is completed
    private bool isNewCityUnlocked(Scenario dlcCity)
    {
        // A city that is still locked can't have been completed, so no save files are read.
        if (!dlcCity.locked)
        {
            string cityInStories =  Application.persistentDataPath + "/Stories/" + dlcCity.cityId + ".xml";
            string cityInCareer = Application.persistentDataPath + "/Career/" + dlcCity.cityId + ".xml";
            // The city counts as finished if either its Stories or its Career save shows
            // completion.
            return isPreviousCityCompleted(cityInStories) || isPreviousCityCompleted(cityInCareer);
        }
        return false;
    }

    /// <summary>
    /// A Stories save counts as complete when dutiesDone &gt;= endCityAfterDuties. A Career save
    /// counts when reputation &gt;= reputationBorder. A missing file, or a save missing one of
    /// these values, gives false.
    /// </summary>
    private bool isPreviousCityCompleted(string path)
    {
        bool open = false;
        
        if (File.Exists(path))
        {
            // The mode is chosen from the path text, so a path containing neither folder name
            // stays false.
            if (path.Contains("Stories"))
            {
                int dutiesDone, endCityAfterDuties;
                // Example: dutiesDone 10 and endCityAfterDuties 10 gives true; 9 and 10 gives
                // false.
                open =
                     int.TryParse(getFromXML(path, "globalStatistics", "dutiesDone"), out dutiesDone) &&
                     int.TryParse(getFromXML(path, "endCityAfterDuties"), out endCityAfterDuties) &&
                     dutiesDone >= endCityAfterDuties;
            }
            else if (path.Contains("Career"))
            {
                float reputation, reputationBorder;
                // Invariant culture makes a stored value like 12.5 parse the same on machines
                // whose locale uses a comma decimal separator.
                open =
                     float.TryParse(getFromXML(path, "globalStatistics", "reputation"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out reputation) &&
                     float.TryParse(getFromXML(path, "reputationBorder"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out reputationBorder) &&
                     reputation >= reputationBorder;
            }
        }
        return open;
    }


    internal void createNewPlayerProfile(List<Achievement> achievementsList = null)
    {
		// A new profile gets the current city list from CreateScenario and, when given, an
		// existing achievement list, then is written to disk at once.
		profileInstance = new PlayerProfile();
		profileInstance.campaign.levelList = profileInstance.CreateScenario();
        if(achievementsList != null)
        {
            profileInstance.achievementList = achievementsList;
        }
		profileInstance.Save();
	}


    /// <summary>
    /// Reads the whole file at path into an object of the given type; the caller casts the result.
    /// </summary>
    public object deserializeXML(string path, Type type) 
	{
		XmlSerializer reader = new XmlSerializer(type);
	    using FileStream file = new FileStream(path,FileMode.Open);
	    object obj = reader.Deserialize(System.Xml.XmlReader.Create(file));
        file.Close();
	    return obj;
	}

    /// <summary>
    /// Returns the text of the first element named firstFollow, or, when secondFollow is given, of
    /// the first secondFollow element after it in document order. ReadStartElement moves onto the
    /// element's text, whose Value is returned. If an element is not found, ReadStartElement throws
    /// and an empty string comes back, which the callers' TryParse turns into false.
    /// </summary>
    public string getFromXML(string path, string firstFollow, string secondFollow = null)
    {
        using System.Xml.XmlReader reader = System.Xml.XmlReader.Create(path);
        reader.ReadToFollowing(firstFollow);
        if (secondFollow != null)
        {
            reader.ReadToFollowing(secondFollow);
        }
        try
        {
            reader.ReadStartElement();
            string value = reader.Value;
            reader.Close();
            return value;
        }
        catch (Exception e)
        {
            return string.Empty;
        }
    }
    
    

    /// <summary>
    /// Root folder for one-city saves; each city gets a subfolder named by its id.
    /// </summary>
    public static string oneCityDirectory
    {
        get {
            return Path.Combine(Application.persistentDataPath, "OneCity");
        }
    }

    /// <summary>
    /// Example: city id 42 gives the OneCity folder, then 42, then the lastduty name with .xml
    /// appended.
    /// </summary>
    public static string oneCityLastSave(string cityId)
    {
        return Path.Combine(Path.Combine(oneCityDirectory, cityId), OneCitySaves.lastduty + ".xml");
    }
    public static string oneCityCheckpoint(string cityId)
    {
        return Path.Combine(Path.Combine(oneCityDirectory, cityId), OneCitySaves.checkpoint + ".xml");
    }
}
