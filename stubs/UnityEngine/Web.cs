// Stand-in for the Unity engine: WWW downloads and JsonUtility.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Http;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Text.Json;
    using System.Text.Json.Serialization.Metadata;
    using System.Threading.Tasks;

    /// <summary>
    /// Starts the download at once: http(s) in the background through HttpClient, file:// read
    /// from the local disk there and then. error is null on success, else a message (for HTTP, "404 Not Found").
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;
        private readonly string url;

        public WWW(string url)
        {
            this.url = url;
            Uri uri;
            download = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile ? ReadLocal(uri.LocalPath) : Task.Run(() => Fetch(url));
        }

        private static Task<byte[]> ReadLocal(string path)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        private static async Task<byte[]> Fetch(string url)
        {
            using (HttpResponseMessage response = await client.GetAsync(new Uri(url)))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                }
                return await response.Content.ReadAsByteArrayAsync();
            }
        }

        public bool isDone
        {
            get { return download.IsCompleted; }
        }

        public string error
        {
            get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; }
        }

        public byte[] bytes
        {
            get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>
        /// Nothing is decoded: a blank clip named after the downloaded file.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD)
        {
            return new AudioClip { name = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath) };
        }

        /// <summary>
        /// The engine frees the request's native memory here; the stand-in holds none.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// JSON over the fields Unity serializes: public ones and private ones marked
    /// [SerializeField], not static, readonly or [NonSerialized], of a value type, string,
    /// [Serializable] class, or an array or List of those. Properties are ignored.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UseFields } },
        };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        private static void UseFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            info.Properties.Clear();
            if (info.CreateObject == null)
            {
                info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
            }
            for (Type type = info.Type; type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(field.FieldType))
                    {
                        JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                        property.Get = field.GetValue;
                        property.Set = field.SetValue;
                        info.Properties.Add(property);
                    }
                }
            }
        }

        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                return Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            return type.IsValueType || type == typeof(string) || type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
