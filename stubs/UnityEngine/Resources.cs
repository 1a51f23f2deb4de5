// Stand-in for the Unity engine: Resources, AssetBundle and the asset classes.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;

    /// <summary>
    /// Loads from the Resources folder beside the game (Application.dataPath). A file found under
    /// the path, with any extension, is a TextAsset (an AudioMixer for ".mixer") and a missing one
    /// gives null; asked for an art type (Sprite, Texture2D, AudioClip, Material...), it always
    /// gives a blank placeholder named after the last part of the path.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type != typeof(Object) && type != typeof(TextAsset))
            {
                return Asset.Placeholder(type, name);
            }
            string file = Find(Path.Combine(Application.dataPath, "Resources", path));
            if (file == null)
            {
                return null;
            }
            if (type == typeof(Object) && Path.GetExtension(file) == ".mixer")
            {
                return new Audio.AudioMixer { name = name };
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = name };
        }

        private static string Find(string path)
        {
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                if (!file.EndsWith(".meta") && string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }
    }

    internal static class Asset
    {
        /// <summary>
        /// A blank asset of an art type, or null for types that cannot be made from nothing.
        /// </summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract)
            {
                return null;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }

    /// <summary>
    /// Text held as bytes; text reads them as UTF-8, or as the byte order mark says.
    /// </summary>
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this(string.Empty)
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
    }

    /// <summary>
    /// Plays nothing: a placeholder clip lasts no time at all.
    /// </summary>
    public class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }
    }

    /// <summary>
    /// A bundle file here is a zip archive whose entries are the assets, found by file name with
    /// or without extension; a file that is not a zip is one text asset, whatever name is asked.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private byte[] single;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        var content = new MemoryStream();
                        using (Stream stream = entry.Open())
                        {
                            stream.CopyTo(content);
                        }
                        byte[] data = content.ToArray();
                        bundle.entries[entry.FullName] = data;
                        bundle.entries[Path.GetFileNameWithoutExtension(entry.FullName)] = data;
                    }
                }
            }
            catch (InvalidDataException)
            {
                bundle.single = File.ReadAllBytes(path);
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            byte[] content;
            if (!entries.TryGetValue(name, out content) && (content = single) == null)
            {
                return null;
            }
            Object asset = typeof(T).IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(content) { name = name } : Asset.Placeholder(typeof(T), name);
            return asset as T;
        }
    }
}
