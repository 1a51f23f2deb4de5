/*
 * Drives one entry in the language list. Picking it loads that language's dictionary, stores the
 * choice and relabels the city buttons. initalize must run first to bind the file path, derive the
 * language key and hook up the click. When online, the entry also offers a workshop upload for
 * custom language files, or an update for subscribed ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    public string filePath;
    public string key;

    public Button uploadButton;
    public Button updateButton;

    void chooseLanguage()
    {
        // Any failure while loading shows a popup and returns before the choice is saved or the
        // list is closed.
        try
        {
            LEManager.getDictionary(filePath);
            LEManager._locSet = key;
            GUIMenuManager.instance.options.actualLanguage.text = LEManager.returnLangName(key);
        }
        catch (Exception)
        {
            PopUpManager.instance.displayPopUp("Can't load language file!", null);
            return;
        }

        PlayerPrefs.SetString("language", key);
        GUIMenuManager.instance.options.languageList.transform.parent.gameObject.SetActive(false);
        foreach (Transform tc in GUIMenuManager.instance.citiesList)
        {
            tc.GetComponent<CityButton>().setName(GameContent.instance.getLocalizedName(tc.GetComponent<CityButton>().cityId));
        }
    }

    /// <summary>
    /// The key is the file name without its extension, e.g. a path ending in de.txt gives de.
    /// </summary>
    internal void initalize(string filePath)
    {
        this.filePath = filePath;
        key = Path.GetFileNameWithoutExtension(filePath);
        GetComponentInChildren<Text>().text = LEManager.returnLangName(key);
        GetComponent<Button>().onClick.AddListener(chooseLanguage);

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            var imagePath = WorkShopTest.instance.getImagePathFromDir(filePath);

            // Files under the streaming assets CustomLanguages folder count as local custom
            // languages that can be uploaded as new community items.
            if (filePath.Contains(Application.streamingAssetsPath + "/CustomLanguages/"))
            {
                uploadButton.gameObject.SetActive(true);
                //is custom
                uploadButton.onClick.AddListener(
                    () => WorkShopTest.instance.AddWorkshopItem(
                        WorkShopTest.instance.CreateWorkshopItem(key, "Language", new List<string> { "Language" },
                            filePath, imagePath, false),
                        Steamworks.EWorkshopFileType.k_EWorkshopFileTypeCommunity));
            }
            else if (WorkShopTest.instance.languageFiles.Contains(filePath))
            {
                //is subscribed
                Steamworks.UGCUpdateHandle_t updateHandle;

                // A subscribed file sits in a folder named by its numeric published id; if the
                // folder name is not numeric, Convert.ToUInt64 throws.
                var id = Convert.ToUInt64(new DirectoryInfo(Path.GetDirectoryName(filePath)).Name);

                var item = WorkShopTest.instance.CreateWorkshopItem(key, "Language", new List<string> { "Language" },
                    filePath, imagePath, false);
                item.FileId = new Steamworks.PublishedFileId_t(id);
                updateButton.gameObject.SetActive(true);
                updateButton.onClick.AddListener(() => WorkShopTest.instance.UpdateItem(item, out updateHandle, false));
            }
        }
    }
}
