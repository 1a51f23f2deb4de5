using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Refreshes the launcher's files (its settings and the header images of the publisher's games)
/// once a run, when the menu opens.
/// </summary>
public class Launcher : MonoBehaviour
{
    public const string SETTINGS_FILE = "LauncherSettings.json";

    /// <summary>
    /// The folder the launcher reads its settings and images from.
    /// </summary>
    public static string LauncherDirectory
    {
        get { return Path.Combine(Application.persistentDataPath, "Launcher"); }
    }

    /// <summary>
    /// Setting "launcherServer": the server the launcher files come from, in place of the hosts
    /// fixed in LauncherDownloader; each file keeps the path it has there. By default it is the
    /// LauncherServer folder beside the build; an empty value leaves the fixed hosts.
    /// </summary>
    public static string ServerUrl(string url)
    {
        string server = PlayerPrefs.GetString("launcherServer", new Uri(Path.Combine(Application.dataPath, "LauncherServer")).AbsoluteUri);
        return server == string.Empty ? url : server.TrimEnd('/') + new Uri(url).AbsolutePath;
    }

    public static T LoadJson<T>(string path)
    {
        return JsonUtility.FromJson<T>(File.ReadAllText(path));
    }

    void Start()
    {
        // The downloader outlives the menu, so a menu opened again does not download again.
        if (FindObjectOfType<LauncherDownloader>() == null)
        {
            Directory.CreateDirectory(LauncherDirectory);
            new GameObject("LauncherDownloader").AddComponent<LauncherDownloader>().Init(LauncherDirectory, SETTINGS_FILE);
        }
    }
}
