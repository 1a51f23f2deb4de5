namespace Call911.General
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Steamworks;
    using UnityEngine;

    /// <summary>
    /// Steam Workshop: lists the files of the subscribed items (calls and languages) and uploads
    /// or updates custom languages.
    /// </summary>
    public class WorkShopTest : Singleton<WorkShopTest>
    {
        /// <summary>
        /// The &lt;id&gt;.xml of every subscribed call; its folder also holds the call's lang/.
        /// </summary>
        public List<string> callFiles = new List<string>();

        /// <summary>
        /// The language files (&lt;code&gt;.txt) of subscribed items. Each item's folder is named
        /// after its workshop file id.
        /// </summary>
        public List<string> languageFiles = new List<string>();

        private readonly CallResult<CreateItemResult_t> itemCreated = CallResult<CreateItemResult_t>.Create();
        private readonly CallResult<SubmitItemUpdateResult_t> itemSubmitted = CallResult<SubmitItemUpdateResult_t>.Create();

        protected override void InitializeSingleton()
        {
            getNumSubscribedItems();
        }

        /// <summary>
        /// Reads the installed subscribed items again: the .xml files at the top of an item's
        /// folder are calls, the .txt files languages.
        /// </summary>
        public void getNumSubscribedItems()
        {
            callFiles.Clear();
            languageFiles.Clear();
            uint count = SteamUGC.GetNumSubscribedItems();
            var items = new PublishedFileId_t[count];
            count = SteamUGC.GetSubscribedItems(items, count);

            for (int i = 0; i < count; i++)
            {
                ulong size;
                string folder;
                uint timeStamp;
                if (SteamUGC.GetItemInstallInfo(items[i], out size, out folder, 1024, out timeStamp))
                {
                    callFiles.AddRange(Directory.GetFiles(folder, "*.xml"));
                    languageFiles.AddRange(Directory.GetFiles(folder, "*.txt"));
                }
            }
            Debug.Log("Subscribed workshop items: " + count + ", calls: " + callFiles.Count + ", languages: " + languageFiles.Count);
        }

        /// <summary>
        /// The first .png or .jpg in the file's folder, used as the item's preview; null when
        /// there is none.
        /// </summary>
        public string getImagePathFromDir(string filePath)
        {
            return Directory.GetFiles(Path.GetDirectoryName(filePath))
                .FirstOrDefault(f => f.EndsWith(".png") || f.EndsWith(".jpg"));
        }

        public WorkshopItem CreateWorkshopItem(string title, string description, List<string> tags, string contentPath, string previewPath, bool contentIsFolder)
        {
            return new WorkshopItem
            {
                Title = title,
                Description = description,
                Tags = tags,
                ContentPath = contentPath,
                PreviewPath = previewPath,
                ContentIsFolder = contentIsFolder
            };
        }

        /// <summary>
        /// Creates a new workshop item, then uploads the item's content and details to it.
        /// </summary>
        public void AddWorkshopItem(WorkshopItem item, EWorkshopFileType fileType)
        {
            itemCreated.Set(SteamUGC.CreateItem(SteamUtils.GetAppID(), fileType), (result, ioFailure) =>
            {
                if (ioFailure || result.m_eResult != EResult.k_EResultOK)
                {
                    Debug.LogError("Workshop item not created: " + result.m_eResult);
                    return;
                }
                item.FileId = result.m_nPublishedFileId;
                UGCUpdateHandle_t handle;
                UpdateItem(item, out handle, true);
            });
        }

        /// <summary>
        /// Uploads the content (and the preview, when there is one) to the item FileId. Title,
        /// description and tags are only set on a new item, so an update keeps the ones edited on
        /// the workshop page.
        /// </summary>
        public void UpdateItem(WorkshopItem item, out UGCUpdateHandle_t handle, bool isNew)
        {
            handle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), item.FileId);
            if (isNew)
            {
                SteamUGC.SetItemTitle(handle, item.Title);
                SteamUGC.SetItemDescription(handle, item.Description);
                SteamUGC.SetItemTags(handle, item.Tags);
            }
            SteamUGC.SetItemContent(handle, item.ContentIsFolder ? item.ContentPath : contentFolderFor(item));
            if (item.PreviewPath != null)
            {
                SteamUGC.SetItemPreview(handle, item.PreviewPath);
            }

            itemSubmitted.Set(SteamUGC.SubmitItemUpdate(handle, isNew ? "First version" : "Update"), (result, ioFailure) =>
            {
                if (ioFailure || result.m_eResult != EResult.k_EResultOK)
                {
                    Debug.LogError("Workshop item " + item.FileId.m_PublishedFileId + " not uploaded: " + result.m_eResult);
                    return;
                }
                Debug.Log("Workshop item " + item.FileId.m_PublishedFileId + " uploaded: " + item.Title);
            });
        }

        /// <summary>
        /// Steam uploads folders, so a single file is copied alone into a folder of its own.
        /// </summary>
        private string contentFolderFor(WorkshopItem item)
        {
            string folder = Path.Combine(Application.temporaryCachePath, "Workshop", item.FileId.m_PublishedFileId.ToString());
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            File.Copy(item.ContentPath, Path.Combine(folder, Path.GetFileName(item.ContentPath)));
            return folder;
        }
    }

    /// <summary>
    /// What is uploaded to one workshop item; FileId is set once the item exists.
    /// </summary>
    public class WorkshopItem
    {
        public string Title;
        public string Description;
        public List<string> Tags;
        public string ContentPath;
        public string PreviewPath;
        public bool ContentIsFolder;
        public PublishedFileId_t FileId;
    }
}
