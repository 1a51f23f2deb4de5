/*
 * Loads typed assets from asset bundle files in the Windows bundle folder under streaming assets,
 * opening each bundle file at most once and caching it by full path in loadedAssetBundles for
 * later calls. InitializeSingleton must run before LoadAsset, because it creates the cache and
 * sets the folder path.
 */
using UnityEngine;
using System.IO;

using Call911.General;
using Assets.Scripts.General;

public class AssetDLCManager : Singleton<AssetDLCManager>
{
    static private string assetBundleDir;

    NiceDictionary<string, AssetBundle> loadedAssetBundles;

    public AssetDLCManager()
    {

    }

    protected override void InitializeSingleton()
    {
        loadedAssetBundles = new NiceDictionary<string, AssetBundle>();

        DontDestroyOnLoad(gameObject);

        var dir = Path.Combine("AssetBundles", "Windows");
        assetBundleDir = Path.Combine(Application.streamingAssetsPath, dir);
    }

    public T LoadAsset<T>(string assetId, string optionId = null) where T : Object
    {
        var aFilePath = Path.Combine(assetBundleDir, assetId);
        if (File.Exists(aFilePath))
        {
            AssetBundle bundle = null;

            if (loadedAssetBundles.ContainsKey(aFilePath))
            {
                foreach (var data in loadedAssetBundles)
                {
                    if(data.Key == aFilePath)
                    {
                        bundle = data.Value;
                    }
                }
            }
            else
            {
                bundle = AssetBundle.LoadFromFile(aFilePath);
                loadedAssetBundles.Add(aFilePath, bundle);
            }

            // With no optionId the asset is looked up under the bundle's own file name. For
            // example, assetId "cars" loads asset "cars" from bundle file "cars".
            return optionId == null ? bundle.LoadAsset<T>(assetId) : bundle.LoadAsset<T>(optionId);
        }
        else
        {
            return null;
        }
    }
}
