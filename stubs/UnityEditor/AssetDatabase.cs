// Stands in for UnityEditor.AssetDatabase. A ScriptableObject asset is a JSON file holding its type
// and its serialized fields (those JsonUtility serializes: public fields and [SerializeField] ones),
// so it survives an editor restart; loading the same path again gives the same object. Every other
// asset is the file itself, with a .meta file beside it holding its GUID (made on first import, as the
// engine does) and its importer settings; a texture loads at its size within the importer's
// maximum. FindAssets searches the files under Assets by type filter ("t:texture") or name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static partial class AssetDatabase
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        private static readonly Dictionary<Object, string> Paths = new Dictionary<Object, string>();
        internal static readonly HashSet<Object> Dirty = new HashSet<Object>();
        private static string _loadedProject;

        internal static readonly string[] TextureExtensions =
            { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif", ".tif", ".tiff", ".exr", ".hdr" };

        private static string Key(string assetPath)
        {
            // Loaded objects belong to one project; opening another unloads them.
            if (_loadedProject != EditorPaths.ProjectPath)
            {
                Unload();
                _loadedProject = EditorPaths.ProjectPath;
            }
            return EditorPaths.ToFullPath(assetPath);
        }

        /// <summary>
        /// Unloads every loaded asset, so references still held compare equal to null and the next
        /// load reads the file again, as after the editor restarts.
        /// </summary>
        internal static void Unload()
        {
            foreach (var asset in Loaded.Values.ToArray())
                if (asset != null) Object.DestroyImmediate(asset, true);
            Loaded.Clear();
            Paths.Clear();
            Dirty.Clear();
            _loadedProject = null;
        }

        public static void CreateAsset(Object asset, string path)
        {
            var key = Key(path);
            // Any asset that is not a ScriptableObject throws here, unlike Unity, which also
            // creates assets such as materials, meshes and animation clips.
            if (!(asset is ScriptableObject))
                throw new ArgumentException("Only ScriptableObject assets can be created here: " + path);
            if (!Directory.Exists(Path.GetDirectoryName(key)))
                throw new DirectoryNotFoundException("Folder of the asset does not exist: " + path);
            Loaded[key] = asset;
            Paths[asset] = key;
            asset.name = Path.GetFileNameWithoutExtension(path);
            WriteScriptableObject(asset, key);
            GetOrCreateGuid(key);
        }

        public static void SaveAssets()
        {
            foreach (var asset in Dirty.ToArray())
            {
                // Only dirty ScriptableObjects are written here; other dirty assets are skipped,
                // whereas Unity also saves changed assets such as materials.
                if (!Paths.TryGetValue(asset, out var key) || !(asset is ScriptableObject)) continue;
                try
                {
                    WriteScriptableObject(asset, key);
                }
                catch (IOException e)
                {
                    Debug.LogError("Could not save asset " + EditorPaths.ToAssetPath(key) + ": " + e.Message);
                }
            }
            Dirty.Clear();
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which imports files changed on disk; here a
        /// file is read when it is next loaded, and ImportAsset drops a cached texture.
        /// </summary>
        public static void Refresh() { }

        public static Object[] LoadAllAssetsAtPath(string assetPath)
        {
            var asset = LoadAssetAtPath(assetPath, typeof(Object));
            // Gives at most the one main asset, unlike Unity, which also returns the sub-assets
            // stored in the same file.
            return asset == null ? new Object[0] : new[] { asset };
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            return LoadAssetAtPath(assetPath, typeof(T)) as T;
        }

        public static Object LoadAssetAtPath(string assetPath, Type type)
        {
            var key = Key(assetPath);
            if (!Loaded.TryGetValue(key, out var asset) || asset == null)
            {
                asset = Load(key);
                if (asset == null) return null;
                Loaded[key] = asset;
                Paths[asset] = key;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object Load(string key)
        {
            if (!File.Exists(key)) return null;
            var ext = Path.GetExtension(key).ToLowerInvariant();
            if (TextureExtensions.Contains(ext))
            {
                var texture = new Texture2D(2, 2);
                if (!texture.LoadImage(File.ReadAllBytes(key))) return null;
                // Imported no larger than the importer's maximum size, halved until it fits.
                var maxSize = ((TextureImporter)AssetImporter.GetAtPath(key)).maxTextureSize;
                while (texture.width > maxSize || texture.height > maxSize)
                {
                    texture.width /= 2;
                    texture.height /= 2;
                }
                texture.name = Path.GetFileNameWithoutExtension(key);
                return texture;
            }
            if (ext != ".asset") return null;
            JsonNode root;
            try { root = JsonNode.Parse(File.ReadAllText(key)); }
            catch (JsonException) { return null; }
            var typeName = root?["type"]?.GetValue<string>();
            var type = typeName == null ? null : FindType(typeName);
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            var asset = ScriptableObject.CreateInstance(type);
            var fields = root["fields"] as JsonObject;
            if (fields != null)
            {
                foreach (var field in JsonUtility.Fields(type))
                {
                    if (!fields.TryGetPropertyValue(field.Name, out var node) || node == null) continue;
                    try { field.SetValue(asset, node.Deserialize(field.FieldType)); }
                    catch (Exception e) { Debug.LogWarning("Could not read " + field.Name + " of " + key + ": " + e.Message); }
                }
            }
            asset.name = Path.GetFileNameWithoutExtension(key);
            return asset;
        }

        private static Type FindType(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(fullName);
                if (type != null) return type;
            }
            return null;
        }

        private static void WriteScriptableObject(Object asset, string key)
        {
            var fields = new JsonObject();
            foreach (var field in JsonUtility.Fields(asset.GetType()))
                fields[field.Name] = JsonSerializer.SerializeToNode(field.GetValue(asset), field.FieldType);
            var root = new JsonObject { ["type"] = asset.GetType().FullName, ["fields"] = fields };
            File.WriteAllText(key, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void ImportAsset(string path)
        {
            var key = Key(path);
            if (!File.Exists(key)) return;
            GetOrCreateGuid(key);
            // Re-importing reads the file again on the next load.
            if (Loaded.TryGetValue(key, out var asset) && !(asset is ScriptableObject))
            {
                Loaded.Remove(key);
                Paths.Remove(asset);
            }
        }

        /// <summary>
        /// filter is words separated by spaces: "t:texture" (t:texture2d, t:scriptableobject ...)
        /// picks by type, other words must appear in the file name.
        /// </summary>
        public static string[] FindAssets(string filter, string[] searchInFolders)
        {
            var words = (filter ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var types = words.Where(w => w.StartsWith("t:", StringComparison.OrdinalIgnoreCase))
                .Select(w => w.Substring(2).ToLowerInvariant()).ToArray();
            var names = words.Where(w => !w.StartsWith("t:", StringComparison.OrdinalIgnoreCase)).ToArray();
            var guids = new List<string>();
            foreach (var folder in searchInFolders ?? new[] { "Assets" })
            {
                var dir = EditorPaths.ToFullPath(folder);
                if (!Directory.Exists(dir)) continue;
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                    var name = Path.GetFileNameWithoutExtension(file);
                    if (names.Any(n => name.IndexOf(n, StringComparison.OrdinalIgnoreCase) < 0)) continue;
                    if (types.Length > 0 && !types.Any(t => IsOfType(file, t))) continue;
                    var guid = GetOrCreateGuid(file);
                    if (!guids.Contains(guid)) guids.Add(guid);
                }
            }
            return guids.ToArray();
        }

        private static bool IsOfType(string file, string typeName)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            switch (typeName)
            {
                case "texture":
                case "texture2d":
                    return TextureExtensions.Contains(ext);
                case "scene":
                    return ext == ".unity";
                case "scriptableobject":
                    return ext == ".asset";
                case "audioclip":
                    return ext == ".wav" || ext == ".mp3" || ext == ".ogg" || ext == ".m4a" || ext == ".aac";
                // Any other type word, such as "prefab" or "material", matches no file here,
                // unlike Unity, which finds assets of those types.
                default:
                    return false;
            }
        }

        public static string GUIDToAssetPath(string guid)
        {
            var assets = EditorPaths.ToFullPath("Assets");
            if (string.IsNullOrEmpty(guid) || !Directory.Exists(assets)) return "";
            foreach (var meta in Directory.GetFiles(assets, "*.meta", SearchOption.AllDirectories))
            {
                var node = ReadMeta(meta);
                if (node?["guid"]?.GetValue<string>() == guid)
                    return EditorPaths.ToAssetPath(meta.Substring(0, meta.Length - ".meta".Length));
            }
            return "";
        }

        internal static JsonObject ReadMeta(string metaPath)
        {
            if (!File.Exists(metaPath)) return null;
            try { return JsonNode.Parse(File.ReadAllText(metaPath)) as JsonObject; }
            catch (JsonException) { return null; }
        }

        internal static void WriteMeta(string metaPath, JsonObject meta)
        {
            File.WriteAllText(metaPath, meta.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        /// <summary>
        /// The GUID in the file's .meta, made (with the .meta) when the file has none yet.
        /// </summary>
        internal static string GetOrCreateGuid(string fullPath)
        {
            var metaPath = fullPath + ".meta";
            var meta = ReadMeta(metaPath) ?? new JsonObject();
            var guid = meta["guid"]?.GetValue<string>();
            if (string.IsNullOrEmpty(guid))
            {
                guid = Guid.NewGuid().ToString("N");
                meta["guid"] = guid;
                WriteMeta(metaPath, meta);
            }
            return guid;
        }
    }
}
