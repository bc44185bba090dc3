// Part of the engine stand-in: art assets (blank), audio and animation (they remember their
// state and draw or play nothing), asset bundles (a stand-in bundle is a plain JSON list of its
// asset names with the prefabs' plain data), WWW over real HTTP, and the bundle cache on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4,
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// The format and mipChain arguments are ignored; only the size is kept.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Takes the size from a PNG header; any other data leaves the texture as it was.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored and only the texture and rect are
        /// kept. The sprite takes its name from the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : string.Empty };
    }

    public class AnimationClip : Object { }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();

        /// <summary>The state most recently played.</summary>
        public string state { get; private set; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => state = stateName;

        public void StopPlayback() { }
    }

    public struct Hash128
    {
        private string _value;

        /// <summary>
        /// The text is kept as given and is not checked, so two hashes are equal only when their
        /// strings match exactly. Unity reads the string as a 128-bit hexadecimal value, so strings
        /// that differ only in letter case would give the same hash there.
        /// </summary>
        public static Hash128 Parse(string hashString) => new Hash128 { _value = hashString };

        public override string ToString() => _value ?? "00000000000000000000000000000000";

        public static bool operator ==(Hash128 a, Hash128 b) => a.ToString() == b.ToString();
        public static bool operator !=(Hash128 a, Hash128 b) => !(a == b);
        public override bool Equals(object obj) => obj is Hash128 h && h == this;
        public override int GetHashCode() => ToString().GetHashCode();
    }

    /// <summary>Remembers downloaded bundles on disk by URL and hash.</summary>
    public static class Caching
    {
        public static bool ready => true;

        private static string Folder => Path.Combine(Application.persistentDataPath, "Caching");

        internal static string FileFor(string url, Hash128 hash)
        {
            using var sha = SHA256.Create();
            var key = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", string.Empty);
            return Path.Combine(Folder, key + "_" + hash);
        }

        public static bool IsVersionCached(string url, Hash128 hash) => File.Exists(FileFor(url, hash));

        internal static void Store(string url, Hash128 hash, byte[] bytes)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(FileFor(url, hash), bytes);
        }

    }

    /// <summary>A stand-in bundle: the asset names it holds and the plain data of its prefabs.</summary>
    public class AssetBundle : Object
    {
        private static readonly HashSet<string> _loaded = new HashSet<string>();
        private readonly List<string> _assets;
        private readonly Dictionary<string, Placeholder.Data> _prefabs;
        private readonly Dictionary<string, Object> _made = new Dictionary<string, Object>();

        private AssetBundle(string name, List<string> assets, Dictionary<string, Placeholder.Data> prefabs)
        {
            this.name = name;
            _assets = assets;
            _prefabs = prefabs;
        }

        /// <summary>Null (with an error) when the bytes are no bundle or a bundle of that name is already loaded.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            JObject json;
            try
            {
                json = JObject.Parse(Encoding.UTF8.GetString(binary));
            }
            catch (Exception)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            var name = (string)json["name"] ?? string.Empty;
            lock (_loaded)
            {
                if (!_loaded.Add(name))
                {
                    Debug.LogError("The AssetBundle '" + name + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
            }
            var assets = json["assets"]?.ToObject<List<string>>() ?? new List<string>();
            var prefabs = json["prefabs"]?.ToObject<Dictionary<string, Placeholder.Data>>() ?? new Dictionary<string, Placeholder.Data>();
            return new AssetBundle(name, assets, prefabs);
        }

        public string[] GetAllAssetNames() => _assets.Select(a => a.ToLowerInvariant()).ToArray();

        public bool Contains(string assetName) => Find(assetName) != null;

        private string Find(string assetName)
        {
            return _assets.FirstOrDefault(a => string.Equals(a, assetName, StringComparison.OrdinalIgnoreCase))
                   ?? _assets.FirstOrDefault(a => string.Equals(Path.GetFileNameWithoutExtension(a), assetName, StringComparison.OrdinalIgnoreCase));
        }

        public T LoadAsset<T>(string assetName) where T : Object => LoadAsset(assetName, typeof(T)) as T;

        public Object LoadAsset(string assetName) => LoadAsset(assetName, typeof(Object));

        public Object LoadAsset(string assetName, Type type)
        {
            var path = Find(assetName);
            if (path == null) return null;
            var isPrefab = path.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
            if (isPrefab != (type == typeof(GameObject) || type == typeof(Object))) return null;
            if (!_made.TryGetValue(path + "|" + type.Name, out var asset))
            {
                var shortName = Path.GetFileNameWithoutExtension(path);
                if (isPrefab)
                {
                    _prefabs.TryGetValue(shortName, out var data);
                    asset = Placeholder.CreateAsset(shortName, data);
                }
                else
                {
                    asset = (Object)Activator.CreateInstance(type == typeof(Object) || type == typeof(Texture) ? typeof(Texture2D) : type, true);
                    asset.name = shortName;
                }
                _made[path + "|" + type.Name] = asset;
            }
            return asset;
        }

        /// <summary>Forgets every loaded bundle, as a new start of the app does.</summary>
        internal static void UnloadAll()
        {
            lock (_loaded) _loaded.Clear();
        }

        /// <summary>
        /// The argument is ignored here. Unity, when it is true, also destroys the objects already
        /// loaded from the bundle; here those objects stay cached in the bundle and usable.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (_loaded) _loaded.Remove(name);
            _destroyed = true;
        }
    }

    /// <summary>A real HTTP GET; done (and its results readable) on the frame loop.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private AssetBundle _bundle;

        public WWW(string url) : this(url, null) { }

        private WWW(string url, Hash128? cacheHash)
        {
            this.url = url;
            if (cacheHash.HasValue && Caching.IsVersionCached(url, cacheHash.Value))
            {
                bytes = File.ReadAllBytes(Caching.FileFor(url, cacheHash.Value));
                progress = 1f;
                isDone = true;
                return;
            }
            Http.GetAsync(url).ContinueWith(task =>
            {
                byte[] body = null;
                string failure = null;
                try
                {
                    var response = task.Result;
                    body = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else if (cacheHash.HasValue) Caching.Store(url, cacheHash.Value, body);
                }
                catch (Exception e)
                {
                    failure = (e.InnerException ?? e).Message;
                }
                EngineLoop.Post(() =>
                {
                    bytes = body ?? new byte[0];
                    error = failure;
                    progress = 1f;
                    isDone = true;
                });
            });
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url, hash);

        /// <summary>
        /// The crc argument is ignored, so the downloaded data is never checked against it. Unity
        /// compares the data with the CRC when the value is not zero.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url, hash);

        public string url { get; }
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public AssetBundle assetBundle
        {
            get
            {
                if (_bundle == null && isDone && error == null) _bundle = AssetBundle.LoadFromMemory(bytes);
                return _bundle;
            }
        }

        public override bool keepWaiting => !isDone;

        /// <summary>
        /// This has an empty body, so a request that is still running goes on. Unity's Dispose
        /// aborts the download and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
