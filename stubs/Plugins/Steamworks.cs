// Stand-in for the Steamworks.NET plug-in (Steam client API) and its SteamManager: no Steam
// client. DLC answers "not owned" unless a test sets it; stats and achievements live in memory.
using System.Collections.Generic;

/// <summary>The plug-in's start-up component; the stand-in is always ready.</summary>
public static class SteamManager
{
    public static bool Initialized
    {
        get { return true; }
    }
}

namespace Steamworks
{
    public readonly record struct AppId_t(uint m_AppId)
    {
        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t(value);
        }
    }

    public readonly record struct CGameID(ulong m_GameID);

    public readonly record struct PublishedFileId_t(ulong m_PublishedFileId);

    public readonly record struct UGCUpdateHandle_t(ulong m_UGCUpdateHandle);

    public struct UserStatsReceived_t
    {
    }

    /// <summary>A registration for a Steam callback; the stand-in never raises any.</summary>
    public sealed class Callback<T>
    {
    }

    public enum EWorkshopFileType
    {
        k_EWorkshopFileTypeCommunity = 0
    }

    public static class SteamApps
    {
        static readonly HashSet<AppId_t> owned = new HashSet<AppId_t>();

        public static bool BIsDlcInstalled(AppId_t appID)
        {
            return owned.Contains(appID);
        }

        /// <summary>For tests only: sets whether the player owns a DLC. Nothing in the game or the
        /// player may call it.</summary>
        public static void SetDlcOwned(AppId_t appID, bool isOwned)
        {
            if (isOwned)
            {
                owned.Add(appID);
            }
            else
            {
                owned.Remove(appID);
            }
        }
    }

    /// <summary>Stats and achievements of the signed-in user, kept in memory; every call succeeds
    /// and answers true, as Steam does once the current stats have arrived.</summary>
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            achieved.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo)
            {
                achieved.Clear();
            }
            return true;
        }
    }
}
