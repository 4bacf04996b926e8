/*
 * Prepares a Unity project's textures for a mini-game build. It sorts them into unsupported,
 * power-of-two and non-power-of-two sets and backs them all up under Library. Each compressible
 * texture is then encoded to ASTC with an external tool and its asset is overwritten by a 4x4
 * placeholder whose first raw bytes carry a numeric key. That key maps to width, height and
 * download URL in a JSON file under Build. FindTextures must fill an instance's sets before
 * ConvertTextures runs. ConvertTextures first restores any earlier backup, so a second run backs
 * up the original images rather than the placeholders of the first run.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using System.Text.RegularExpressions;
using StarkWebGL;
using UnityEditor;
using UnityEngine;
using System.Linq;

namespace TTSDK.Tool
{
    internal class TextureManager
    {
        /// <summary>
        /// Written under Build by WriteTextureMetaInfo and deleted by RestoreTextures; kept public
        /// so the file can be located from outside this class.
        /// </summary>
        public const string TextureConfigFileName = "textures.json";
            
        private const string AstcExtension = ".astc";

        private const string PNGExtension = ".png";
        
        /// <summary>
        /// Relative to the project's Library folder; backups mirror the Assets-relative layout,
        /// e.g. Assets/UI/a.png is copied to Library/textures_backup/UI/a.png together with its
        /// .meta.
        /// </summary>
        private const string TextureBackupDir = "textures_backup/";

        /// <summary>
        /// Relative to Build; compressed outputs mirror the same Assets-relative layout, and the
        /// whole folder is deleted at the start of each conversion.
        /// </summary>
        private const string TextureCompressedDir = "textures/";

        /// <summary>
        /// Base of every url in the metadata; ConcatPathToUrl trims its trailing slash before
        /// appending the relative path.
        /// </summary>
        private const string TextureUrlPrefix = "http://203.0.113.10:3292/";

        //enable if you want compress textures whose width or height are not pow of 2
        private const bool EnableCompressNoPotTexture = false;
        

        /// <summary>
        /// Because this is true, compressed textures get Generate Mip Maps switched off, and the
        /// mipmap rejection branch in FindTextures can never run.
        /// </summary>
        private const bool EnableAutoUncheckMipmap = true;
        

        /// <summary>
        /// One metadata record, stored under the key written into the placeholder; its public
        /// fields are what JsonMapper serializes.
        /// </summary>
        [Serializable]
        private class TextureMeta
        {

            /// <summary>
            /// Pixel size of the original texture, captured before the asset is overwritten by its
            /// 4x4 placeholder.
            /// </summary>
            public int width;
            
            public int height;
            
            public string url;
        }

        
        /// <summary>
        /// Paths that are backed up and given 16-bit WebGL formats instead of being compressed.
        /// HashSets keep a path from being processed twice if FindTextures runs again on the same
        /// instance.
        /// </summary>
        private readonly HashSet<string> _notSupportedTexturePaths = new HashSet<string>();

        
        /// <summary>
        /// Compressed after the power-of-two set, but FindTextures only adds here inside a branch
        /// whose flag is always false, so this set stays empty.
        /// </summary>
        private readonly HashSet<string> _noPotTexturePaths = new HashSet<string>();
        

        private readonly HashSet<string> _potTexturePaths = new HashSet<string>();

        /// <summary>
        /// Accepted side lengths; 8192 or any non-power of two fails the check.
        /// </summary>
        private static readonly int[] SupportedPotList = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096 };

        /// <summary>
        /// Each side is looked up on its own, so 512x128 passes while 512x500 does not.
        /// </summary>
        private bool isPotImage(int width, int height)
        {
            return Array.IndexOf(SupportedPotList, width) != -1 && Array.IndexOf(SupportedPotList, height) != -1;
        }
            
        /// <summary>
        /// Classifies every texture under Assets. Gifs, normal maps, lightmaps, sprite sheets and
        /// non-power-of-two images go to the unsupported set. Cubemaps, single-channel textures,
        /// packed sprites and assets without a TextureImporter are skipped entirely and are neither
        /// backed up nor altered.
        /// </summary>
        public void FindTextures()
        {
            string[] folders = { "Assets" };
            string[] guids = AssetDatabase.FindAssets("t:texture", folders);

            foreach (var guid in guids)
            {
                var path = AssetDatabase.GUIDToAssetPath(guid);

                bool supportCompress = true;

                // Tested on the lowercased path before the asset is loaded, so .GIF is caught as
                // well.
                if (Regex.IsMatch(path.ToLower(), @"(\.gif$)"))
                {
                    Debug.LogWarning(path + " 不支持纹理转换");
                    
                    _notSupportedTexturePaths.Add(path);
                    
                    continue;
                }

                var textureObject = AssetDatabase.LoadAssetAtPath(path, typeof(Texture)) as Texture;

                if (textureObject == null) continue;

                var importer = AssetImporter.GetAtPath(path) as TextureImporter;
                
                if (importer == null || importer.textureShape == TextureImporterShape.TextureCube ||
                    importer.textureType == TextureImporterType.SingleChannel || !String.IsNullOrEmpty(importer.spritePackingTag))
                {

                    continue;
                }

                if (importer.textureType == TextureImporterType.NormalMap ||
                    importer.textureType == TextureImporterType.Lightmap)
                {
                    Debug.LogWarning(path + " 纹理图片为 NormalMap 或 Lightmap 类型，暂不支持压缩");

                    _notSupportedTexturePaths.Add(path);
                        
                    continue;
                }

                // mipmap
                if (supportCompress && importer.mipmapEnabled == true && EnableAutoUncheckMipmap == false)
                {
                    // because ios device may have memory issue, so we should not support mipmap

                    Debug.LogWarning(path +
                                     " 纹理图片启用了 mipmap，如需压缩，需要取消勾选 Generate Mip Maps");

                    // Unreachable while EnableAutoUncheckMipmap is true, since the condition
                    // requires it to be false.
                    _notSupportedTexturePaths.Add(path);
                    
                    continue;
                }

                // Power-of-two images are compressed only when the importer lists no sprite sheet
                // entries; a texture sliced into sprites is rejected.
                if (isPotImage(textureObject.width, textureObject.height))
                {
                    if(importer.spritesheet.Length == 0)
                    {
                        _potTexturePaths.Add(path);
                    }
                    else
                    {
                        Debug.LogWarning("暂时不支持Atlas纹理: " + path);
                        _notSupportedTexturePaths.Add(path);
                    }
                       
                }
                else
                {
                    // support is never set to true, so every non-power-of-two texture is logged
                    // and treated as unsupported.
                    var support = false;
                    
                    if (support)
                    {
                        _noPotTexturePaths.Add(path);
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("图片 {0} 无法压缩，宽高需要为2的次方, 宽度: {1}, 高度: {2}",path, textureObject.width, textureObject.height));
                        _notSupportedTexturePaths.Add(path);
                    }
                }
            }

            // Reports only the two compressible sets; the unsupported count is not included.
            Debug.Log(string.Format("total found {0} POT textures, {1} NPOT textures", _potTexturePaths.Count, _noPotTexturePaths.Count));
        }

        private static string GetBuildDir()
        {
            // Resolves to <project>/Build beside Assets; both the metadata file and the compressed
            // outputs live here.
            return Path.GetFullPath(Path.Combine(Application.dataPath, "../Build"));
        }

        private static string GetLibraryDir()
        {
            return Path.GetFullPath(Path.Combine(Application.dataPath, "../Library"));
        }
        
        /// <summary>
        /// Backups sit under Library, outside Assets, so Unity does not import the copies as
        /// assets.
        /// </summary>
        private string GetTextureBackupDir()
        {
            return Path.Combine(GetLibraryDir(), TextureBackupDir);
        }

        public static string GetTextureConfigFilePath()
        {
            return Path.Combine(GetBuildDir(), TextureConfigFileName);
        }

        private string GetCompressedTextureOutputDir()
        {
            return Path.Combine(GetBuildDir(), TextureCompressedDir);
        }

        /// <summary>
        /// Breadth-first walk that yields every file below path. Folders that cannot be listed are
        /// either written to stderr or skipped silently, so a permission error narrows the walk
        /// instead of throwing. Each folder's file list is taken as an array before yielding, which
        /// lets the caller delete yielded files during iteration.
        /// </summary>
        private IEnumerable<string> GetFiles(string path)
        {
            Queue<string> queue = new Queue<string>();
            queue.Enqueue(path);
            while (queue.Count > 0)
            {
                path = queue.Dequeue();
                try
                {
                    foreach (string subDir in Directory.GetDirectories(path))
                    {
                        queue.Enqueue(subDir);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
                string[] files = null;
                try
                {
                    files = Directory.GetFiles(path);
                }
                catch (Exception)
                {
                }
                if (files != null)
                {
                    foreach (string file in files)
                    {
                        yield return file;
                    }
                }
                files = null;
            }
        }

        /// <summary>
        /// Moves every backup back into Assets, reimports the images, then deletes the metadata
        /// file. A missing backup folder means nothing was converted, so the method only clears the
        /// progress bar.
        /// </summary>
        public void RestoreTextures()
        {
            ShowProgress(0, "请稍等...");
            var backupDir = GetTextureBackupDir();
            if (!Directory.Exists(backupDir))
            {
                HideProgress();
                return;
            }

            Debug.Log("restore textures from " + backupDir);

            foreach (var path in GetFiles(backupDir))
            {
                // macOS Finder metadata files are skipped so they are not copied into Assets.
                if (path.EndsWith(".DS_Store"))
                {
                    continue;
                }

                // Normalized to forward slashes before the backup prefix is stripped; e.g.
                // <Library>/textures_backup/UI/a.png becomes UI/a.png and then Assets/UI/a.png.
                var formattedPath = path.Replace("\\", "/");

                var assetPath =TextureManager.AppendAssetsPrefix(formattedPath.Replace(backupDir.Replace("\\", "/"), "").TrimStart('/'));

                var filePath = Path.Combine(Application.dataPath,"..", assetPath);

                PathHelper.CreateDirectoryFromPathIfNeed(filePath);

                // Overwrites the placeholder in place, then removes the backup so a later restore
                // does not copy it again; the emptied folders remain.
                File.Copy(path, filePath,true);
                
                File.Delete(path);
                
                // .meta files are copied but not imported on their own; they are read along with
                // their image.
                if (!assetPath.EndsWith(".meta"))
                {
                    //re import asset
                    AssetDatabase.ImportAsset(assetPath);
                }
            }
            
            
            ShowProgress(90, "请稍等...");
            // After restoring, the metadata describes placeholders that no longer exist, so the
            // file is removed.
            PathHelper.DeleteFileIfExists(GetTextureConfigFilePath());
            
            ShowProgress(100, "请稍等...");

            AssetDatabase.Refresh();
            
            HideProgress();
        }

        /// <summary>
        /// Backs up all three sets, so unsupported textures whose import settings are about to
        /// change can be recovered too.
        /// </summary>
        private void BackupTextures()
        {
            var backupDir = GetTextureBackupDir();

            Debug.Log("backup textures to " + backupDir);

            BackupTextures(backupDir, _notSupportedTexturePaths);
            BackupTextures(backupDir, _noPotTexturePaths);
            BackupTextures(backupDir, _potTexturePaths);
        }
        
        
        private void BackupTextures(string backupDir, HashSet<string> textures)
        {
            
            if (!Directory.Exists(backupDir))
            {
                Directory.CreateDirectory(backupDir);
            }

            foreach (var path in textures)
            {
                var backupFilePath = Path.Combine(backupDir, TrimAssetsPrefix(path));

                if (!PathHelper.CreateDirectoryFromPathIfNeed(backupFilePath))
                {
                    Debug.LogError("unable to backup file " + path + " to " + backupDir);
                    continue;
                }
                
                File.Copy(path, backupFilePath,true);

                // The .meta copy holds the import settings, so restoring also undoes the later
                // format and mipmap changes.
                File.Copy(path + ".meta", backupFilePath + ".meta",true);
            }
        }

        /// <summary>
        /// For each path, encodes the source to ASTC and sets a WebGL DXT1 override with mipmaps
        /// and read/write off. It then records a metadata entry and overwrites the source with a
        /// 4x4 placeholder PNG. Paths that fail to load or compress are left untouched and get no
        /// key. textureMetas is shared across calls, so keys keep counting up across the two
        /// passes.
        /// </summary>
        private void ReplaceTexturesToDxt1Format(Dictionary<int, TextureMeta> textureMetas, HashSet<string> texturePaths)
        {
            foreach (var path in texturePaths)
            {
                var importer = AssetImporter.GetAtPath(path) as TextureImporter;

                if (importer == null)
                {
                    Debug.LogError("unable to load texture " + path);
                    continue;
                }

                var textureObject = AssetDatabase.LoadAssetAtPath(path, typeof(Texture)) as Texture;

                if (textureObject == null)
                {
                    Debug.LogError("unable to load texture " + path);
                    continue;
                }

                // Has to run before the file is overwritten below, since the encoder reads the
                // original image from path.
                var success = CompressTextureToAstc(path, out var compressedPath);

                if (!success)
                {
                    Debug.LogWarning("unable to compress texture, path: " + path); 
                    continue;
                }
                
                importer.SetPlatformTextureSettings(new TextureImporterPlatformSettings()
                {
                    name = BuildTarget.WebGL.ToString(),
                    format = TextureImporterFormat.DXT1,
                    overridden = true
                });

                var mipmapEnabled = true;
                if(EnableAutoUncheckMipmap)
                    mipmapEnabled = false;
                
                //disable mip map, ios device may have memory issue
                importer.mipmapEnabled = mipmapEnabled;
                
                //need to uncheck read/write
                importer.isReadable = false;
                
                // Keys start at 1 and follow insertion order. The low byte goes into the first raw
                // byte and the high byte into the second, e.g. key 300 gives 44 and 1. Above 65535
                // the high byte wraps on the unchecked byte cast.
                var key = textureMetas.Count + 1;
                var keyMod = key % 256;
                var keyDiv256 = key / 256;
                
                // A 4x4 RGB565 texture without mipmaps has 32 raw bytes, all zero except the two
                // key bytes.
                var tex = new Texture2D(4, 4, TextureFormat.RGB565, false);
                var texData = new byte[tex.GetRawTextureData().Length];
                texData[0] = (byte) keyMod;
                texData[1] = (byte) keyDiv256;
                
                tex.LoadRawTextureData(texData);
                tex.Apply();
                
                // The size is the source image's, which the ASTC was encoded from, not the size
                // capped by the importer's maximum. url is the compressed file's path relative to
                // the output folder, joined to the prefix; e.g. Build/textures/UI/a.astc yields
                // prefix/UI/a.astc.
                importer.GetSourceTextureWidthAndHeight(out var sourceWidth, out var sourceHeight);
                textureMetas.Add(key, new TextureMeta
                {
                    width = sourceWidth,
                    height = sourceHeight,
                    url = ConcatPathToUrl(compressedPath.Replace(GetCompressedTextureOutputDir(), ""))
                });
                // Importing first applies the new importer settings; the bytes are replaced
                // afterwards, and the final Refresh imports the placeholder content.
                AssetDatabase.ImportAsset(path);
                File.WriteAllBytes(path, tex.EncodeToPNG());
                
            }

            AssetDatabase.Refresh();
        }

        /// <summary>
        /// Turns backslashes into slashes and trims slashes on both sides of the join, so exactly
        /// one separator sits between prefix and path. The path is already relative to the output
        /// folder, so a folder named Assets in it stays, as in the compressed file's path.
        /// </summary>
        private string ConcatPathToUrl(string path)
        {
            return TextureUrlPrefix.TrimEnd('/') + "/" + path.Replace("\\", "/").TrimStart('/');
        }

        /// <summary>
        /// Serializes the whole key-to-meta map as one JSON document, overwriting any earlier file
        /// and creating the Build folder if needed.
        /// </summary>
        private void WriteTextureMetaInfo(Dictionary<int, TextureMeta> textureMetas)
        {
            var json = JsonMapper.ToJson(textureMetas);

            var path = GetTextureConfigFilePath();
            
            Debug.Log("write texture meta info to " + path);

            PathHelper.CreateDirectoryFromPathIfNeed(path);
            
            File.WriteAllText(path, json);
        }
        
        
        /// <summary>
        /// Uses the same output layout as the ASTC path but keeps a .png name. -f lets pngquant
        /// overwrite an existing output, and --quality passes the target. Returns true only on exit
        /// code 0.
        /// </summary>
        private bool CompressPNGByPngquant(string srcPath, out string dstPath, int quality = 75)
        {
            dstPath = "";
            string command = PathHelper.GetPngquantToolPath();
            if ( !File.Exists(command) )
            {
                Debug.LogError($"{command} not exists.");
                return false;
            }
            
            var dstFileName = Path.GetFileNameWithoutExtension(srcPath) + PNGExtension;
            var dstDir = Path.Combine(GetCompressedTextureOutputDir(), Path.GetDirectoryName(TrimAssetsPrefix(srcPath))??string.Empty);
            
            dstPath = Path.Combine(dstDir, dstFileName);

            PathHelper.CreateDirectoryIfNeed(dstDir);
            
            string args = $"\"{srcPath}\" -o \"{dstPath}\" --quality {quality} -f";
            int code = ShellUtils.RunCmd(command, args);
            return code == 0;
        }

        /// <summary>
        /// Returns false without running anything when the encoder binary is missing. For example,
        /// Assets/UI/a.png is written to Build/textures/UI/a.astc using 8x8 blocks, medium quality
        /// and a vertical flip. Success means exit code 0.
        /// </summary>
        private bool CompressTextureToAstc(string srcPath, out string dstPath)
        {
            dstPath = "";
            string command = PathHelper.GetAstcToolPath();
            if ( !File.Exists(command) )
            {
                Debug.LogError($"{command} not exists.");
                return false;
            }
            
            var dstFileName = Path.GetFileNameWithoutExtension(srcPath) + AstcExtension;
            var dstDir = Path.Combine(GetCompressedTextureOutputDir(), Path.GetDirectoryName(TrimAssetsPrefix(srcPath))??string.Empty);
            
            dstPath = Path.Combine(dstDir, dstFileName);

            PathHelper.CreateDirectoryIfNeed(dstDir);
            
            string args = "-cs \"" + srcPath +"\" \"" + dstPath + "\" 8x8 -medium -silent -yflip";
            int code = ShellUtils.RunCmd(command, args);
            return code == 0;
        }

        /// <summary>
        /// Runs magick from PATH without first checking that it exists. [0] reads only the first
        /// frame, -flip mirrors vertically, and the ! in the size forces exactly width x height
        /// regardless of aspect ratio.
        /// </summary>
        private bool CompressPNGByMagick(string srcPath, int width, int height, out string dstPath, int quality = 75)
        {
            string command = "magick";
            
             
            var dstFileName = Path.GetFileNameWithoutExtension(srcPath) + PNGExtension;
            
            var dstDir = Path.Combine(GetCompressedTextureOutputDir(), Path.GetDirectoryName(TrimAssetsPrefix(srcPath))??string.Empty);
            
            dstPath = Path.Combine(dstDir, dstFileName);
            
            PathHelper.CreateDirectoryIfNeed(dstDir);
            
            string args = $"convert \"{srcPath}[0]\" -flip -colorspace RGB -quality {quality} -resize \"{width}x{height}!\" \"{dstPath}\"";
            
            int code = ShellUtils.RunCmd(command, args);

            return code == 0;
        }

        /// <summary>
        /// Strips only the leading prefix, so a nested folder named Assets is kept.
        /// </summary>
        private string TrimAssetsPrefix(string s)
        {
            return s.StartsWith("Assets/") ? s.Substring("Assets/".Length) : s;
        }
        
        /// <summary>
        /// Rebuilds an asset path from a backup-relative one during restore.
        /// </summary>
        private static string AppendAssetsPrefix(string s)
        {
            return "Assets/" + s;
        }

        /// <summary>
        /// Gives textures that cannot be compressed an uncompressed 16-bit WebGL override based on
        /// their current WebGL format. DXT1 variants, or an unset format (-1) on a JPG, become
        /// RGB16. DXT5 variants, or an unset format on anything else, become ARGB16. Other formats
        /// keep their settings, but every asset is still reimported.
        /// </summary>
        private void ReplaceTextureToRGBFormatForNotSupportedTextures()
        {
            foreach (var path in _notSupportedTexturePaths)
            {
                
                var importer = AssetImporter.GetAtPath(path) as TextureImporter;
                if (importer == null)
                {
                    Debug.LogWarning("unable to load texture " + path);
                    continue;
                }

                // A path counts as JPG when its lowercased form contains .jpg or ends in .jpeg.
                var isJPG = Regex.IsMatch(path.ToLower(), @"(\.jpg|\.jpeg$)");
                
                TextureImporterPlatformSettings settings =
                    importer.GetPlatformTextureSettings(BuildTarget.WebGL.ToString());

                if ( ( settings.format == TextureImporterFormat.DXT1
                  || settings.format == TextureImporterFormat.DXT1Crunched ) 
                  || ( int)settings.format == -1 && isJPG )
                {
                    importer.SetPlatformTextureSettings(new TextureImporterPlatformSettings()
                    {
                        name = BuildTarget.WebGL.ToString(),
                        format = TextureImporterFormat.RGB16,
                        overridden = true
                    });

                }
                else if((settings.format == TextureImporterFormat.DXT5
                         || settings.format == TextureImporterFormat.DXT5Crunched)
                        || ( (int)settings.format == -1 && isJPG == false ))
                {
                    importer.SetPlatformTextureSettings(new TextureImporterPlatformSettings()
                    {
                        name = BuildTarget.WebGL.ToString(),
                        format = TextureImporterFormat.ARGB16,
                        overridden = true
                    });
                    
                }

                AssetDatabase.ImportAsset(path);
                
            }
        }

        private static void HideProgress()
        {
            EditorUtility.ClearProgressBar();
        }

        /// <summary>
        /// Shows a modal bar; it stays until HideProgress runs, which RestoreTextures and
        /// ConvertTextures both call before returning normally.
        /// </summary>
        private static void ShowProgress(float progress, string msg = "请稍等...")
        {
            EditorUtility.DisplayProgressBar("提示", msg, progress / 100f);
        }
        

        /// <summary>
        /// Order matters. Restoring first puts originals back so the backup copies real images, and
        /// deleting the old compressed folder keeps stale .astc files from surviving. Power-of-two
        /// textures are keyed before the others. The metadata file is written only when at least
        /// one texture was compressed; otherwise the file deleted during restore stays absent.
        /// </summary>
        public void ConvertTextures()
        {
            RestoreTextures();
            
            ShowProgress(20,"请稍等...");
            
            BackupTextures();
            
            ShowProgress(40, "请稍等...");

            ReplaceTextureToRGBFormatForNotSupportedTextures();
            
            ShowProgress(60, "请稍等...");

            PathHelper.DeleteDirectoryIfExists(GetCompressedTextureOutputDir());

            Dictionary<int, TextureMeta> textureMetas = new Dictionary<int, TextureMeta>();

            ReplaceTexturesToDxt1Format(textureMetas, _potTexturePaths);
            
            ShowProgress(75, "请稍等...");
            
            ReplaceTexturesToDxt1Format(textureMetas, _noPotTexturePaths);
            
            ShowProgress(90, "请稍等...");

            if (textureMetas.Count > 0)
            {
                WriteTextureMetaInfo(textureMetas);
            }
            
            HideProgress();

        }
    }

    /// <summary>
    /// Static entry points. Each builds a fresh manager, so a conversion always rescans Assets
    /// first, while a restore needs no scan.
    /// </summary>
    public class TextureConverter : MonoBehaviour
    {
        public static void ConvertTexture()
        {
            TextureManager c = new TextureManager();
            c.FindTextures();
            c.ConvertTextures();
        }

        public static void RestoreTexture()
        {
            TextureManager c = new TextureManager();
            c.RestoreTextures();
        }
    }

}
