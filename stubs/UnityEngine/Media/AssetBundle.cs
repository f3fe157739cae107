// Stand-in for Unity's asset bundles and text assets: a bundle is a zip file whose entries are its assets, named by entry name without extension (case-insensitive).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(Array.Empty<byte>())
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        public TextAsset(byte[] bytes)
        {
            data = bytes ?? Array.Empty<byte>();
        }

        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public override string ToString() { return text; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get { return allAssets.Length > 0 ? allAssets[0] : null; } }
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> deps = new Dictionary<string, string[]>();

        // The manifest is a text entry named AssetBundleManifest (any extension); each line is "bundle: dep1, dep2" naming a bundle and its direct dependencies.
        internal AssetBundleManifest(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                string bundle = (colon >= 0 ? line.Substring(0, colon) : line).Trim();
                if (bundle.Length > 0)
                {
                    deps[bundle] = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
                }
            }
        }
        public string[] GetDirectDependencies(string assetBundleName) { return deps.TryGetValue(assetBundleName, out string[] d) ? (string[])d.Clone() : new string[0]; }

        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var todo = new Queue<string>(GetDirectDependencies(assetBundleName));
            while (todo.Count > 0)
            {
                string d = todo.Dequeue();
                if (d != assetBundleName && !all.Contains(d))
                {
                    all.Add(d);
                    foreach (string next in GetDirectDependencies(d))
                    {
                        todo.Enqueue(next);
                    }
                }
            }
            return all.ToArray();
        }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, (string path, byte[] data)> entries = new Dictionary<string, (string, byte[])>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        AssetBundle()
        {
        }

        static AssetBundle Open(Stream stream, string name)
        {
            try
            {
                var bundle = new AssetBundle { name = name };
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.Name.Length == 0)
                        {
                            continue;
                        }
                        var ms = new MemoryStream();
                        using (Stream s = e.Open())
                        {
                            s.CopyTo(ms);
                        }
                        bundle.entries[Key(e.FullName)] = (e.FullName, ms.ToArray());
                    }
                }
                lock (loaded)
                {
                    loaded.Add(bundle);
                }
                return bundle;
            }
            catch (Exception e) when (e is InvalidDataException || e is IOException || e is UnauthorizedAccessException)
            {
                Debug.LogError("Unable to open archive file: " + name + " (" + e.Message + ")");
                return null;
            }
        }

        static string Key(string name) { return Path.GetFileNameWithoutExtension(name.Replace('\\', '/')); }

        public static AssetBundle LoadFromFile(string path) { return LoadFromFile(path, 0u, 0ul); }

        /// <summary>
        /// crc and offset are ignored here, while Unity rejects a bundle whose CRC does not match a
        /// nonzero crc and starts reading the file at offset.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset = 0)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return Open(new MemoryStream(File.ReadAllBytes(path)), Path.GetFileName(path));
        }

        public static AssetBundle LoadFromMemory(byte[] binary, uint crc = 0) { return binary == null ? null : Open(new MemoryStream(binary), ""); }

        static AssetBundleCreateRequest Done(AssetBundle bundle)
        {
            var req = new AssetBundleCreateRequest { assetBundle = bundle };
            req.Finish();
            return req;
        }

        /// <summary>
        /// The load runs at once, so the request is already finished when it is returned, unlike
        /// Unity, whose request completes over later frames.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc = 0, ulong offset = 0) { return Done(LoadFromFile(path, crc, offset)); }

        public static AssetBundle[] GetAllLoadedAssetBundles()
        {
            lock (loaded)
            {
                return loaded.ToArray();
            }
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null || !entries.TryGetValue(Key(name), out var entry))
            {
                return null;
            }
            var key = (Key(name).ToLowerInvariant(), type);
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                asset = Make(Key(entry.path), Path.GetExtension(entry.path).ToLowerInvariant(), entry.data, type);
                if (asset != null)
                {
                    cache[key] = asset;
                }
            }
            return asset;
        }

        static Object Make(string name, string ext, byte[] data, Type type)
        {
            bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".tga";
            bool any = type == typeof(Object);
            Object asset;
            // A prefab gives an empty GameObject carrying only the entry's name, while Unity
            // rebuilds the saved hierarchy and its components.
            if (type == typeof(GameObject) || (any && ext == ".prefab"))
            {
                var go = new GameObject(name);
                GameObject.all.Remove(go);
                asset = go;
            }
            else if (type == typeof(Sprite))
            {
                var tex = (Texture2D)Make(name, ext, data, typeof(Texture2D));
                asset = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture) || (any && image))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                asset = tex;
            }
            else if (type == typeof(AudioClip) || (any && (ext == ".wav" || ext == ".ogg" || ext == ".mp3")))
            {
                asset = AudioClip.FromBytes(name, data);
            }
            else if (type == typeof(AssetBundleManifest) || (any && name.Equals("AssetBundleManifest", StringComparison.OrdinalIgnoreCase)))
            {
                asset = new AssetBundleManifest(Encoding.UTF8.GetString(data));
            }
            else if (type == typeof(Material))
            {
                // The entry's data is not read, so every material asset is a new Standard
                // material, unlike Unity, which loads the saved material.
                asset = new Material(Shader.Find("Standard"));
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(data);
            }
            else
            {
                return null;
            }
            asset.name = name;
            return asset;
        }

        public Object[] LoadAllAssets(Type type) { return entries.Values.Select(e => LoadAsset(e.path, type)).Where(a => a != null).ToArray(); }

        static AssetBundleRequest Request(Object[] assets)
        {
            var req = new AssetBundleRequest { allAssets = assets };
            req.Finish();
            return req;
        }

        /// <summary>
        /// This loads synchronously and returns a finished request, while Unity's request may still
        /// be pending on return.
        /// </summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { Object a = LoadAsset(name, type); return Request(a != null ? new[] { a } : new Object[0]); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return Request(LoadAllAssets(type)); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (loaded)
            {
                loaded.Remove(this);
            }
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in cache.Values)
                {
                    DestroyImmediate(o);
                }
            }
            cache.Clear();
            entries.Clear();
            DestroyImmediate(this);
        }
    }
}
