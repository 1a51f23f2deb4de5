using System;
using UnityEngine;

/// <summary>
///  Serializable settings file class,
///  you must localise this file on dedicated url
///  on <see cref="LauncherDownloader.LAUNCHER_SETTINGS_CDN_URL"/>
/// </summary>
[Serializable]
public class LauncherSettings
{
    [SerializeField] private string publisherName;
    [SerializeField] private string publisherWebsite;
    [SerializeField] private float timeToLoad;
    /// <summary>
    /// Each entry supplies the id put into the header image URL and used as the local file name
    /// "&lt;id&gt;.jpg".
    /// </summary>
    [SerializeField] private SteamAppsIds[] steamAppsIds;

    public string PublisherName { get { return publisherName; } }
    public string PublisherWebsite { get { return publisherWebsite; } }
    /// <summary>
    /// Read straight from the settings JSON; this class applies no unit or range check.
    /// </summary>
    public float TimeToLoad { get { return timeToLoad; } }
    public SteamAppsIds[] GetSteamAppsIds { get { return steamAppsIds; } }    
}

/// <summary>
/// Steam app id class, contain game id and game link
/// so that app can dinamically load graphics without editing
/// StreamingAssets folder
/// </summary>
[Serializable]
public class SteamAppsIds
{
    [SerializeField] private string id, link;
    public string ID { get { return id; } }
    public string Link { get { return link; } }
}
