// Stand-in for the Unity engine: TextAsset, AssetBundle (a folder of res/, or that folder as a zip) and Resources (res/Resources/).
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
        readonly byte[] m_pBytes;
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] bytes) { m_pBytes = bytes; }
        public byte[] bytes { get { return m_pBytes; } }
        public string text { get { return DecodeText(m_pBytes); } }
        public override string ToString() { return text; }

        internal static string DecodeText(byte[] b)
        {
            if (b == null) return null;
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_dicFiles = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> m_dicLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A bundle from a folder, or from a zip file of one.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            // Unity loads only bundle files, but here a folder also gives a bundle, holding all
            // its files under their relative paths with forward slashes.
            if (Directory.Exists(path))
            {
                var ab = new AssetBundle { name = Path.GetFileName(path.TrimEnd('/', '\\')) };
                foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                    ab.m_dicFiles[Path.GetRelativePath(path, f).Replace('\\', '/')] = File.ReadAllBytes(f);
                return ab;
            }
            if (!File.Exists(path)) return null;
            AssetBundle zip = LoadFromMemory(File.ReadAllBytes(path));
            if (zip != null) zip.name = Path.GetFileName(path);
            return zip;
        }
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                var ab = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (var s = e.Open()) using (var ms = new MemoryStream()) { s.CopyTo(ms); ab.m_dicFiles[e.FullName] = ms.ToArray(); }
                    }
                return ab;
            }
            catch (InvalidDataException) { return null; }
        }

        string FindEntry(string name)
        {
            name = name.Replace('\\', '/');
            if (m_dicFiles.ContainsKey(name)) return name;
            return m_dicFiles.Keys.FirstOrDefault(k => string.Equals(StripExt(k), name, StringComparison.OrdinalIgnoreCase))
                ?? m_dicFiles.Keys.FirstOrDefault(k => string.Equals(StripExt(Path.GetFileName(k)), name, StringComparison.OrdinalIgnoreCase));
        }
        static string StripExt(string k) { int i = k.LastIndexOf('.'); return i > k.LastIndexOf('/') && i >= 0 ? k.Substring(0, i) : k; }

        public bool Contains(string name) { return FindEntry(name) != null; }
        public string[] GetAllAssetNames() { return m_dicFiles.Keys.ToArray(); }
        public Object LoadAsset(string name)
        {
            string key = FindEntry(name);
            if (key == null) return null;
            if (!m_dicLoaded.TryGetValue(key, out Object o) || !o)
                m_dicLoaded[key] = o = LoadBytes(Path.GetFileNameWithoutExtension(key), Path.GetExtension(key), m_dicFiles[key]);
            return o;
        }
        internal static Object LoadBytes(string name, string ext, byte[] data)
        {
            if (ext.Equals(".prefab", StringComparison.OrdinalIgnoreCase)) return PrefabLayout.Parse(TextAsset.DecodeText(data));
            // Any other file, images and sounds included, becomes a TextAsset of its bytes, where
            // Unity would give a texture or an audio clip.
            return new TextAsset(data) { name = name };
        }
        public Object LoadAsset(string name, Type type) { Object o = LoadAsset(name); return type.IsInstanceOfType(o) ? o : null; }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name) as T; }
        public void Unload(bool unloadAllLoadedObjects)
        {
            // After Unload the files stay readable here, so LoadAsset still works, unlike Unity.
            if (unloadAllLoadedObjects) foreach (Object o in m_dicLoaded.Values) if (o) EngineLoop.DestroyNow(o);
            m_dicLoaded.Clear();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_dicLoaded = new Dictionary<string, Object>();

        /// <summary>Loads res/Resources/&lt;path&gt;.* : a prefab layout as a GameObject, anything else as a TextAsset.</summary>
        public static Object Load(string path)
        {
            if (s_dicLoaded.TryGetValue(path, out Object o) && o) return o;
            string dir = Path.Combine(EngineLoop.ResPath, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            return s_dicLoaded[path] = AssetBundle.LoadBytes(Path.GetFileName(path), Path.GetExtension(file), File.ReadAllBytes(file));
        }
        /// <summary>
        /// Only the first file matching the name is tried, so a wrong type gives null even where
        /// Unity would find another asset of that name.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) { Object o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
