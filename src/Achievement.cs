/*
 * Tracks one achievement by ID; its unlocked flag is refreshed from Steam user stats when Steam is
 * initialized, and is otherwise left as stored.
 */
using UnityEngine;
using Steamworks;

public class Achievement
{
    public string id;
    public bool unlocked;
    internal int valueCondition;
    public int currentValue;

    public Achievement() { } // Parameterless constructor for serialization

    public Achievement(string id, int valueCondition = 0)
    {
        this.id = id;
        this.valueCondition = valueCondition;
        
        unlocked = getState();
    }

    public bool getState()
    {
        if (SteamManager.Initialized)
        {
            SteamUserStats.GetAchievement(id, out unlocked);
        }
        
        return unlocked;
    }
}
