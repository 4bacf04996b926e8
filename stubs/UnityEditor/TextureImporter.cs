// Stands in for UnityEditor.AssetImporter / TextureImporter: an image asset's import settings,
// kept in the "importer" object of the .meta file beside the image and written there as they are
// set (the engine keeps them in the same place).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEditor
{
    public partial class AssetImporter : UnityEngine.Object
    {
        protected string metaPath;

        /// <summary>
        /// The importer of the asset at path: a TextureImporter for images, null when there is no
        /// such file.
        /// </summary>
        public static AssetImporter GetAtPath(string path)
        {
            var full = EditorPaths.ToFullPath(path);
            if (!File.Exists(full)) return null;
            AssetDatabase.GetOrCreateGuid(full);
            AssetImporter importer = AssetDatabase.TextureExtensions.Contains(Path.GetExtension(full).ToLowerInvariant())
                ? new TextureImporter()
                : new AssetImporter();
            importer.metaPath = full + ".meta";
            return importer;
        }

        protected JsonObject Settings()
        {
            var meta = AssetDatabase.ReadMeta(metaPath) ?? new JsonObject();
            return meta["importer"] as JsonObject ?? new JsonObject();
        }

        protected T Get<T>(string key, T defaultValue)
        {
            var node = Settings()[key];
            return node == null ? defaultValue : node.Deserialize<T>();
        }

        /// <summary>
        /// Every setter below rewrites the .meta file at once, unlike Unity, where changed importer
        /// settings reach the asset only when it is reimported, for example through
        /// SaveAndReimport.
        /// </summary>
        protected void Set<T>(string key, T value)
        {
            var meta = AssetDatabase.ReadMeta(metaPath) ?? new JsonObject();
            if (!(meta["importer"] is JsonObject settings)) meta["importer"] = settings = new JsonObject();
            settings[key] = JsonSerializer.SerializeToNode(value);
            AssetDatabase.WriteMeta(metaPath, meta);
        }
    }

    public partial class TextureImporter : AssetImporter
    {
        public TextureImporterType textureType
        {
            get { return Get("textureType", TextureImporterType.Default); }
            set { Set("textureType", value); }
        }

        public TextureImporterShape textureShape
        {
            get { return Get("textureShape", TextureImporterShape.Texture2D); }
            set { Set("textureShape", value); }
        }

        public string spritePackingTag
        {
            get { return Get("spritePackingTag", ""); }
            set { Set("spritePackingTag", value ?? ""); }
        }

        public bool mipmapEnabled
        {
            get { return Get("mipmapEnabled", true); }
            set { Set("mipmapEnabled", value); }
        }

        public int maxTextureSize
        {
            get { return Get("maxTextureSize", 2048); }
            set { Set("maxTextureSize", value); }
        }

        /// <summary>The image file's own size, before the maximum size applies.</summary>
        public void GetSourceTextureWidthAndHeight(out int width, out int height)
        {
            var texture = new UnityEngine.Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(metaPath.Substring(0, metaPath.Length - ".meta".Length)));
            width = texture.width;
            height = texture.height;
        }

        public bool isReadable
        {
            get { return Get("isReadable", false); }
            set { Set("isReadable", value); }
        }

        /// <summary>
        /// SpriteMetaData has no fields in this stub, so a stored sheet keeps only its number of
        /// entries, unlike Unity's, which holds each sprite's name, rect, alignment, pivot and
        /// border.
        /// </summary>
        public SpriteMetaData[] spritesheet
        {
            get { return Get("spritesheet", new SpriteMetaData[0]); }
            set { Set("spritesheet", value ?? new SpriteMetaData[0]); }
        }

        /// <summary>
        /// The platform's override, or the default settings (format Automatic) when it has none.
        /// </summary>
        public TextureImporterPlatformSettings GetPlatformTextureSettings(string platform)
        {
            var all = Get("platformSettings", new Dictionary<string, TextureImporterPlatformSettings>());
            return all.TryGetValue(platform, out var settings)
                ? settings
                : new TextureImporterPlatformSettings { name = platform };
        }

        public void SetPlatformTextureSettings(TextureImporterPlatformSettings platformSettings)
        {
            var all = Get("platformSettings", new Dictionary<string, TextureImporterPlatformSettings>());
            all[platformSettings.name] = platformSettings;
            Set("platformSettings", all);
        }
    }

    public partial class TextureImporterPlatformSettings
    {
        public string name { get; set; } = "DefaultTexturePlatform";
        public bool overridden { get; set; }
        public TextureImporterFormat format { get; set; } = TextureImporterFormat.Automatic;
    }

    public partial struct SpriteMetaData
    {
    }

    public enum TextureImporterType
    {
        Default = 0,
        NormalMap = 1,
        Lightmap = 6,
        SingleChannel = 10,
    }

    public enum TextureImporterShape
    {
        Texture2D = 1,
        TextureCube = 2,
    }

    public enum TextureImporterFormat
    {
        Automatic = -1,
        ARGB16 = 2,
        RGB16 = 7,
        DXT1 = 10,
        DXT5 = 12,
        DXT1Crunched = 28,
        DXT5Crunched = 29,
    }
}
