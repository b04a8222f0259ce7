// Stand-in for Unity 4's AssetBundle: a zip of JSON prefab files (entry "level-5.json" holds asset "level-5"),
// each loaded through the engine's JSON prefab loader, once per name and type.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, string> entries = new Dictionary<string, string>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal AssetBundle(byte[] zip)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry entry in archive.Entries)
                    if (entry.Name.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                        using (var reader = new StreamReader(entry.Open()))
                            entries[Path.GetFileNameWithoutExtension(entry.Name)] = reader.ReadToEnd();
        }

        public bool Contains(string name) => entries.ContainsKey(name);

        public Object Load(string name, Type type)   // Unity 4 (later LoadAsset)
        {
            if (!entries.TryGetValue(name, out string json))
                return null;
            string key = name + "|" + type.FullName;
            if (!loaded.TryGetValue(key, out Object asset) || asset == null)
                loaded[key] = asset = Resources.LoadPrefabFromJson(json, name, type);
            return asset;
        }
    }
}
