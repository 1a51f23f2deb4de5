/*
 * Fetches a launcher settings file and one header image per listed app id into a temporary cache
 * folder, then moves every file there into the given launcher directory. Init clears the temp
 * folder and starts StartDownload, which runs DownloadFileToTemp for each file in turn; a shared
 * counter of finished image downloads tells it when every image is done. IsInTempFolder keeps each
 * written file inside the temp folder.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class LauncherDownloader : MonoBehaviour
{
    #region Consts
    private const string LAUNCHER_SETTINGS_CDN_URL = "https://launcher-cdn.example/launcher/911Operator.json";

    private const string STEAM_ID_FORMAT = "steamID";
    /// <summary>
    /// The placeholder token is formatted into the URL here and later replaced by an app id, so id
    /// 730 gives .../apps/730/header.jpg.
    /// </summary>
    private readonly string STEAM_GRAPHIC_URL_PART = string.Format("https://steamcdn-a.akamaihd.net/steam/apps/{0}/header.jpg", STEAM_ID_FORMAT);
    #endregion

    private string LAUNCHER_TEMP_PATH { get { return Path.Combine(Application.temporaryCachePath, "Launcher"); } }

    /// <summary>
    /// Incremented once per counted download on every exit path, success or failure; StartDownload
    /// waits until it equals the number of app ids.
    /// </summary>
    private int downloadedGraphics;

    private void Awake()
    {
        // Keeps the object, and so its running coroutines, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Init(string launcherDirectoryPath, string settingsFullNameFile)
    {
        InitTemp();

        StartCoroutine(StartDownload(launcherDirectoryPath, settingsFullNameFile));
    }

    private void InitTemp()
    {
        if (!Directory.Exists(LAUNCHER_TEMP_PATH))
        {
            Directory.CreateDirectory(LAUNCHER_TEMP_PATH);
        }
        else
        {
            // Only top-level files are removed; leftovers would otherwise be moved into the
            // launcher directory later.
            string[] files = Directory.GetFiles(LAUNCHER_TEMP_PATH);
            for (int i = 0; i < files.Length; i++)
            {
                File.Delete(files[i]);
            }
        }
    }

    private IEnumerator StartDownload(string launcherDirectoryPath, string settingsFullNameFile)
    {
        yield return DownloadFileToTemp(LAUNCHER_SETTINGS_CDN_URL, settingsFullNameFile);

        string tempSettingsFullPath = Path.Combine(LAUNCHER_TEMP_PATH, settingsFullNameFile);
        // A failed settings download leaves no file, so nothing is fetched or moved.
        if (File.Exists(tempSettingsFullPath))
        {
            LauncherSettings settings = Launcher.LoadJson<LauncherSettings>(tempSettingsFullPath);

            SteamAppsIds[] steamAppsIds = settings.GetSteamAppsIds;
            for (int i = 0; i < steamAppsIds.Length; i++)
            {
                string graphicURL = STEAM_GRAPHIC_URL_PART.Replace(STEAM_ID_FORMAT, steamAppsIds[i].ID);

                // Waiting on the nested coroutine runs the image downloads one after another.
                yield return StartCoroutine(DownloadFileToTemp(graphicURL, string.Format("{0}.jpg", steamAppsIds[i].ID), true));
            }

            while (downloadedGraphics != steamAppsIds.Length)
            {
                yield return null;
            }

            string[] filesPath = Directory.GetFiles(LAUNCHER_TEMP_PATH);

            foreach (string filePath in filesPath)
            {
                string destFilePath = Path.Combine(launcherDirectoryPath, Path.GetFileName(filePath));

                // File.Move throws when the destination exists, so the old copy is deleted first.
                if (File.Exists(destFilePath))
                {
                    File.Delete(destFilePath);
                }

                File.Move(filePath, destFilePath);
            }
        }
    }

    private IEnumerator DownloadFileToTemp(string url, string fullFileName, bool count = false)
    {
        string tempFilePath = Path.Combine(LAUNCHER_TEMP_PATH, fullFileName);
        // A file name containing ".." or a rooted path could resolve outside the temp folder; such
        // names are skipped but still counted.
        if (!IsInTempFolder(tempFilePath))
        {
            if (count) { downloadedGraphics++; }
            yield break;
        }

        using WWW www = new WWW(Launcher.ServerUrl(url));

        while (!www.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            if (count) { downloadedGraphics++; }
            yield break;
        }

        File.WriteAllBytes(tempFilePath, www.bytes);

        while (!File.Exists(tempFilePath))
        {
            yield return null;
        }

        if (count) { downloadedGraphics++; }
    }

    private bool IsInTempFolder(string path)
    {
        string basePath = Path.GetFullPath(LAUNCHER_TEMP_PATH);
        // The trailing separator stops a sibling folder such as "Launcher2" from passing the
        // prefix test.
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        return Path.GetFullPath(path).StartsWith(basePath, StringComparison.Ordinal);
    }
}
