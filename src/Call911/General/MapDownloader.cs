namespace Call911.General
{
    using System;
    using System.Collections;
    using System.IO;
    using UnityEngine;

    /// <summary>
    /// Fetches city maps from the content server into Maps/&lt;cityId&gt;.xml under
    /// persistentDataPath. The server is the address in serverUrl (PlayerPrefs "mapServer"; by
    /// default the MapServer folder beside the game), holding &lt;cityId&gt;.xml for each city and
    /// translator.txt, one "name;cityId" a line.
    /// </summary>
    public class MapDownloader : Singleton<MapDownloader>
    {
        /// <summary>
        /// The campaign cities.
        /// </summary>
        private static readonly string[] content = { "150921582", "151364049", "153388690", "26819236", "61785451", "158368533", "campaign_miami", "150921144", "campaign_detroit", "158809705" };
        private static readonly string[] contentPL = { "31888577" };
        private static readonly string[] contentBIG = { "61785451", "153388690", "26819236" };

        public string serverUrl;

        /// <summary>
        /// Downloads without telling the player.
        /// </summary>
        public bool quietDownloading;

        /// <summary>
        /// Maps already downloaded are fetched again (the server rebuilds them from OSM).
        /// </summary>
        public bool updateByOSM;

        protected override void InitializeSingleton()
        {
            serverUrl = PlayerPrefs.GetString("mapServer", new Uri(Application.dataPath + "/MapServer/").AbsoluteUri);
        }

        public bool checkNetworkReachability()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public void downloadCity(string cityId)
        {
            StartCoroutine(download(cityId));
        }

        /// <summary>
        /// Makes sure the map of a chosen city is there, then makes it the chosen city.
        /// </summary>
        public IEnumerator checkMaps(string cityId, string cityName)
        {
            if (!File.Exists(mapPath(cityId)) || updateByOSM)
            {
                yield return download(cityId);
            }
            if (File.Exists(mapPath(cityId)))
            {
                Preferences.cityID = cityId;
                Debug.Log("City chosen: " + cityName + " (" + cityId + ")");
            }
        }

        /// <summary>
        /// Finds the id of a city known only by name in the server's translator list, then checks
        /// its map.
        /// </summary>
        public IEnumerator checkTranslator(string cityName)
        {
            WWW www = new WWW(serverUrl + "translator.txt");
            yield return www;
            foreach (string line in www.text.Split('\n'))
            {
                string[] pair = line.Trim().Split(';');
                if (pair.Length == 2 && string.Equals(pair[0], cityName, StringComparison.OrdinalIgnoreCase))
                {
                    yield return checkMaps(pair[1], cityName);
                    yield break;
                }
            }
            Debug.LogWarning("No map for city " + cityName);
        }

        public IEnumerator downloadContent()
        {
            return downloadAll(content);
        }

        public IEnumerator downloadContentPL()
        {
            return downloadAll(contentPL);
        }

        public IEnumerator downloadContentBIG()
        {
            return downloadAll(contentBIG);
        }

        private IEnumerator downloadAll(string[] cityIds)
        {
            foreach (string cityId in cityIds)
            {
                if (!File.Exists(mapPath(cityId)) || updateByOSM)
                {
                    yield return download(cityId);
                }
            }
            Debug.Log("Maps downloaded");
        }

        private IEnumerator download(string cityId)
        {
            if (!quietDownloading)
            {
                Debug.Log("Downloading map " + cityId);
            }
            WWW www = new WWW(serverUrl + cityId + ".xml");
            yield return www;
            if (www.error != null)
            {
                Debug.LogWarning("Can't download map " + cityId + ": " + www.error);
                yield break;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(mapPath(cityId)));
            File.WriteAllBytes(mapPath(cityId), www.bytes);
            Debug.Log("Map " + cityId + " downloaded");
        }

        private static string mapPath(string cityId)
        {
            return Application.persistentDataPath + "/Maps/" + cityId + ".xml";
        }
    }
}
