/*
 * Holds the player's campaign, experience, achievements and tutorial flag, and writes them as XML
 * to PlayerProfile.xml in the persistent data path. CreateScenario builds the ordered city list,
 * adding extra cities only when hasDLCELM or hasDLCSaR report them. Those cities take their ids
 * from the static elmCities and sarCities lists. The achievement list is filled by
 * checkAchievements and extended by getAchivBId, both from the AchievementManager singleton.
 */
using Call911.General;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.IO;
using Call911.GameLogic;
using UnityEngine;

public class PlayerProfile
{
    public Campaign campaign = new Campaign();
    public int experience;
    public List<Achievement> achievementList;
    public bool tutorialPassed = false;
    
    
	/// <summary>
	/// GetDlcCities reads these by position: elmCities feeds Miami and Boston, sarCities feeds
	/// Anchorage and Detroit, so reordering them changes which scenario gets which id.
	/// </summary>
	public static readonly ReadOnlyCollection<string> elmCities = new ReadOnlyCollection<string>(
        new List<string> { "campaign_miami", "158809705" });
    public static readonly ReadOnlyCollection<string> sarCities = new ReadOnlyCollection<string>(
        new List<string> { "150921144", "campaign_detroit" });
    
    public void Save() {
        XmlSerializer serializerPlayer = new XmlSerializer (typeof(PlayerProfile));
        // FileMode.Create replaces any existing profile file rather than appending to it.
        FileStream playerStream = new FileStream (Application.persistentDataPath + "/PlayerProfile.xml", FileMode.Create);
        
     
        
        serializerPlayer.Serialize (playerStream, this);
        playerStream.Close();
    }

    internal Achievement getAchivBId(string Id)
    {
        // An id missing from a list kept from an older profile is added from the full list first.
        if (!this.achievementList.Exists((Achievement item) => { return item.id == Id; }))
        {
            this.achievementList.Add(Singleton<AchievementManager>.instance.allAchievements[Id]);
        }
        // The lookup runs after the add, so an id added just above is found in the same call.
        return this.achievementList[this.achievementList.FindIndex((Achievement item) => { return item.id == Id; })];
    }
    
    /// <summary>
    /// Creates the scenario list: the base cities in order, with the DLC cities inserted between them when owned.
    /// </summary>
    /// <returns>The scenario.</returns>
    public List<Scenario> CreateScenario()
    {
        var cityList = new List<Scenario>();
        
        var baseCities = GetBaseCities();
        var dlcCities = GetDlcCities();
        
        // Only the first base city is unlocked here; the others keep whatever lock state Scenario
        // gives them.
        baseCities[0].locked = false;
        cityList.Add(baseCities[0]); // 150921582, Kapolei
        // With neither check true the list is the six base cities; with both true it has ten, e.g.
        // Kapolei, Miami, Albuquerque, Anchorage, Chicago, Detroit.
        if (Singleton<GameContent>.instance.hasDLCELM()) cityList.Add(dlcCities[0]); // Miami
        cityList.Add(baseCities[1]); // 151364049, Albuquerque
        if (Singleton<GameContent>.instance.hasDLCSaR()) cityList.Add(dlcCities[1]); //"150921144" Anchorage
        cityList.Add(baseCities[2]); // 153388690 Chicago
        if (Singleton<GameContent>.instance.hasDLCSaR()) cityList.Add(dlcCities[2]);
        cityList.Add(baseCities[3]); // 26819236 SF
        cityList.Add(baseCities[4]); // 61785451 NY
        if (Singleton<GameContent>.instance.hasDLCELM()) cityList.Add(dlcCities[3]);
        cityList.Add(baseCities[5]);// 158368533 WASH        
        return cityList;
    }
    
    /// <summary>
    /// Each call returns new instances, and CreateScenario indexes them by position, so order
    /// matters.
    /// </summary>
    public List<Scenario> GetBaseCities()
    {
        return new List<Scenario>{
            new Scenario("Kapolei", "150921582"),
            new Scenario("Albuquerque", "151364049"),
            new Scenario("Chicago", "153388690"),
            new Scenario("San Francisco", "26819236"),
            new Scenario("New York", "61785451"),
            new Scenario("Washington", "158368533"),
        };
        
        
    }
    
    public List<Scenario> GetDlcCities()
    {
        return new List<Scenario> {
            new Scenario("Miami", elmCities[0]),
            new Scenario("Anchorage", sarCities[0]),
            new Scenario("Detroit", sarCities[1]),
            new Scenario("Boston", elmCities[1]),
        };
    }

    internal void checkAchievements()
    {
        if (this.achievementList == null || this.achievementList.Count == 0) {
            // Seeding then saving at once means the next load finds a non-empty list.
            this.achievementList = new List<Achievement>(Singleton<AchievementManager>.instance.allAchievements.Values);
            this.Save();
        }  
    }
}
