// Stand-in for the Steamworks.NET plug-in (Steam client API) and its SteamManager: no Steam
// client. DLC answers "not owned" unless a test sets it; stats and achievements are kept in a file
// and the workshop in a folder, both under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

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

    public readonly record struct SteamAPICall_t(ulong m_SteamAPICall);

    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFileNotFound = 9
    }

    public struct CreateItemResult_t
    {
        public EResult m_eResult;
        public PublishedFileId_t m_nPublishedFileId;
    }

    public struct SubmitItemUpdateResult_t
    {
        public EResult m_eResult;
    }

    /// <summary>The answer to an asynchronous call. The stand-in's calls are done at once, so Set
    /// hands the answer over right away; an unknown call arrives as an IO failure.</summary>
    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        internal static readonly Dictionary<SteamAPICall_t, T> answers = new Dictionary<SteamAPICall_t, T>();
        static ulong lastCall;
        APIDispatchDelegate func;

        public static CallResult<T> Create(APIDispatchDelegate func = null)
        {
            return new CallResult<T> { func = func };
        }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            T answer;
            bool known = answers.Remove(hAPICall, out answer);
            (func ?? this.func)?.Invoke(answer, !known);
        }

        internal static SteamAPICall_t Answer(T answer)
        {
            var call = new SteamAPICall_t(++lastCall);
            answers[call] = answer;
            return call;
        }
    }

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

    public static class SteamUtils
    {
        /// <summary>The stand-in runs as no particular app.</summary>
        public static AppId_t GetAppID()
        {
            return default(AppId_t);
        }
    }

    /// <summary>The workshop, as a folder: Workshop/published/&lt;id&gt; holds what an upload sent,
    /// Workshop/content/&lt;id&gt; a subscribed item as installed. Nothing goes over a network.</summary>
    public static class SteamUGC
    {
        sealed class Update
        {
            public PublishedFileId_t id;
            public string title, description, content, preview;
            public IList<string> tags;
        }

        static readonly Dictionary<UGCUpdateHandle_t, Update> updates = new Dictionary<UGCUpdateHandle_t, Update>();
        static ulong lastHandle;

        static string Folder(string kind)
        {
            return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Workshop", kind)).FullName;
        }

        static string Folder(string kind, PublishedFileId_t id)
        {
            return Path.Combine(Folder(kind), id.m_PublishedFileId.ToString());
        }

        public static uint GetNumSubscribedItems()
        {
            return (uint)Directory.GetDirectories(Folder("content")).Length;
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            string[] items = Directory.GetDirectories(Folder("content"));
            uint count = 0;
            for (; count < items.Length && count < cMaxEntries; count++)
            {
                pvecPublishedFileID[count] = new PublishedFileId_t(ulong.Parse(Path.GetFileName(items[count])));
            }
            return count;
        }

        /// <summary>The folder of an installed subscribed item; size and time stamp are not kept.</summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out uint punTimeStamp)
        {
            pchFolder = Folder("content", nPublishedFileID);
            punSizeOnDisk = 0;
            punTimeStamp = 0;
            return Directory.Exists(pchFolder);
        }

        /// <summary>Subscribing installs a copy of the published item at once. The game never
        /// subscribes; only a test's own call does.</summary>
        public static SteamAPICall_t SubscribeItem(PublishedFileId_t nPublishedFileID)
        {
            string from = Folder("published", nPublishedFileID);
            if (Directory.Exists(from))
            {
                Copy(from, Folder("content", nPublishedFileID));
            }
            return new SteamAPICall_t(0);
        }

        /// <summary>A new item takes the id after the highest one published or installed.</summary>
        public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
        {
            ulong last = 0;
            foreach (string item in Directory.GetDirectories(Folder("published")).Concat(Directory.GetDirectories(Folder("content"))))
            {
                last = Math.Max(last, ulong.Parse(Path.GetFileName(item)));
            }
            var id = new PublishedFileId_t(last + 1);
            Directory.CreateDirectory(Folder("published", id));
            return CallResult<CreateItemResult_t>.Answer(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = id });
        }

        public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
        {
            var handle = new UGCUpdateHandle_t(++lastHandle);
            updates[handle] = new Update { id = nPublishedFileID };
            return handle;
        }

        public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle)
        {
            updates[handle].title = pchTitle;
            return true;
        }

        public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription)
        {
            updates[handle].description = pchDescription;
            return true;
        }

        public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags)
        {
            updates[updateHandle].tags = pTags;
            return true;
        }

        public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder)
        {
            updates[handle].content = pszContentFolder;
            return true;
        }

        public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile)
        {
            updates[handle].preview = pszPreviewFile;
            return true;
        }

        /// <summary>Replaces the published item's files with the content folder's; an item that
        /// was never created, or a missing folder, answers k_EResultFileNotFound.</summary>
        public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
        {
            Update update = updates[handle];
            updates.Remove(handle);
            string to = Folder("published", update.id);
            EResult result = EResult.k_EResultFileNotFound;
            if (Directory.Exists(to) && Directory.Exists(update.content))
            {
                Directory.Delete(to, true);
                Copy(update.content, to);
                result = EResult.k_EResultOK;
            }
            return CallResult<SubmitItemUpdateResult_t>.Answer(new SubmitItemUpdateResult_t { m_eResult = result });
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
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

    /// <summary>Stats and achievements of the signed-in user, kept as the Steam client keeps them:
    /// in a file (Steam/UserGameStats.txt under persistentDataPath, one "stat name value" or
    /// "achievement name" a line, tab-separated), read on first use and again whenever that folder
    /// changes, and written by StoreStats. Every call succeeds and answers true, as Steam does once
    /// the current stats have arrived.</summary>
    public static class SteamUserStats
    {
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "Steam", "UserGameStats.txt"); }
        }

        static void Load()
        {
            if (loadedFrom == FilePath)
            {
                return;
            }
            loadedFrom = FilePath;
            stats.Clear();
            achieved.Clear();
            if (File.Exists(loadedFrom))
            {
                foreach (string line in File.ReadAllLines(loadedFrom))
                {
                    string[] parts = line.Split('\t');
                    if (parts[0] == "stat")
                    {
                        stats[parts[1]] = int.Parse(parts[2]);
                    }
                    else if (parts[0] == "achievement")
                    {
                        achieved.Add(parts[1]);
                    }
                }
            }
        }

        public static bool RequestCurrentStats()
        {
            Load();
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            Load();
            stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            Load();
            stats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            Load();
            pbAchieved = achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            Load();
            achieved.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            Load();
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> stat in stats)
            {
                lines.Add("stat\t" + stat.Key + "\t" + stat.Value);
            }
            foreach (string name in achieved)
            {
                lines.Add("achievement\t" + name);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllLines(loadedFrom, lines);
            return true;
        }

        /// <summary>Clears the stats (and the achievements too, when asked) and stores at once,
        /// as Steam does.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            Load();
            stats.Clear();
            if (bAchievementsToo)
            {
                achieved.Clear();
            }
            return StoreStats();
        }
    }
}
