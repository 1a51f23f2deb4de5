namespace Assets.Scripts.Utils
{
    using System.IO;
    using UnityEngine;

    public class ResourcesLoader
    {
        /// <summary>
        /// A call's sound clip by name, from the sounds folder of the call's own folder (path); null
        /// when the call ships no such file.
        /// </summary>
        public static AudioClip getAudioClip(string name, string path)
        {
            string folder = path + "sounds";
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder, name + ".*"))
            {
                return new WWW("file://" + Path.GetFullPath(file)).GetAudioClip(false);
            }
            return null;
        }
    }
}
