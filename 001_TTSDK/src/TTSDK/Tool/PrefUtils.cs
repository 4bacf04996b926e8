/*
 * Stores per-developer editor preferences in Unity's EditorPrefs: publish user ids, UI expansion
 * state, remembered file paths and chosen framework numbers. EditorPrefs are stored for the user
 * on this machine and are shared by every project, so these values do not travel with the project
 * or its settings asset. Each private string constant is the key under one getter and setter pair,
 * and getters return "" , 0, false or a default directory when the key was never set. Path setters
 * go through SetPathString, which cleans and normalizes the value before it is stored.
 */
using UnityEditor;
using UnityEngine;

namespace TTSDK.Tool
{
    internal class PrefUtils
    {
        ///////////////////////////////////////////////////////////////////////////
        // For Publish
        private const string PrefPublishObbeVanUid = "pref_obbevan_publish_uid";

        private const string PrefAndroidFramework = "pref_android_framework";

        private const string PrefIOSFramework = "pref_ios_framework";

        private const string PrefPublishMoMoYuUid = "pref_momoyu_publish_uid";

        ///////////////////////////////////////////////////////////////////////////
        // For UI Config
        private const string PrefExpandAdvance = "pref_expand_advance";

        ///////////////////////////////////////////////////////////////////////////
        // For apk pack
        private const string PrefApkOutputDir = "pref_sc_output_dir";
        private const string PrefLastApkPath = "pref_last_sc_path";
        private const string PrefLastWasmPath = "pref_last_sc_wasm_path";
        // il2cpp.cpp mono使用的Unity工程的路径
        private const string PrefLastIl2cppPath = "pref_last_il2cpp_source_path";
        // Unity build 输出的目录
        private const string PrefBuildOutputDir = "pref_sc_build_output_dir";
        // 生成的ig.json 文件带签名时，使用的原dart工程的地址
        private const string IGConfigPath = "pref_ig_config_path";
        
        ///////////////////////////////////////////////////////////////////////////
        // For Min Game
        private const string PrefPublishOrientation = "pref_publish_orientation";
        private const string PrefPublishMenuBtnStyle = "pref_publish_menu_btn_style";

        internal static string GetObbeVanUid()
        {
            return EditorPrefs.GetString(PrefPublishObbeVanUid, "");
        }

        /// <summary>
        /// Null is stored as an empty string and the id is trimmed, so stray spaces around a pasted
        /// id never reach the stored value.
        /// </summary>
        internal static void SetObbeVanUid(string uid)
        {
            uid = uid == null ? "" : uid;
            uid = uid.Trim();
            EditorPrefs.SetString(PrefPublishObbeVanUid, uid);
        }

        internal static string GetMoMoYuUid()
        {
            return EditorPrefs.GetString(PrefPublishMoMoYuUid, "");
        }

        internal static void SetMoMoYuUid(string uid)
        {
            uid = uid == null ? "" : uid;
            uid = uid.Trim();
            EditorPrefs.SetString(PrefPublishMoMoYuUid, uid);
        }

        internal static bool IsAdvanceExpanded()
        {
            return EditorPrefs.GetBool(PrefExpandAdvance, false);
        }

        internal static void SetIsAdvanceExpanded(bool expanded)
        {
            EditorPrefs.SetBool(PrefExpandAdvance, expanded);
        }

        /// <summary>
        /// When no directory was stored, the default comes from PathUtils.GetDefaultBuildOutputDir
        /// and is not written back to EditorPrefs.
        /// </summary>
        internal static string GeBuildOutputDir()
        {
            return EditorPrefs.GetString(PrefBuildOutputDir, PathUtils.GetDefaultBuildOutputDir());
        }

        internal static void SetLastApkPath(string apkPath)
        {
            SetPathString(PrefLastApkPath, apkPath);
        }

        internal static string GetLastApkPath()
        {
            return EditorPrefs.GetString(PrefLastApkPath, "");
        }

        internal static string GetIl2cppSourcePath()
        {
            return EditorPrefs.GetString(PrefLastIl2cppPath, "");
        }

        internal static void SetLastIl2cppPath(string filePath)
        {
            SetPathString(PrefLastIl2cppPath, filePath);
        }

        internal static void SetLastIGConfigPath(string configPath)
        {
            SetPathString(IGConfigPath, configPath);
        }

        internal static string GetLastIGConfigPath()
        {
            return EditorPrefs.GetString(IGConfigPath, "");
        }
        
        /// <summary>
        /// A null or empty path leaves the earlier stored value in place rather than clearing it.
        /// Otherwise separators are switched to the host's style, for example " C:/out/app.apk " is
        /// stored on Windows as C:\out\app.apk.
        /// </summary>
        private static void SetPathString(string key, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                path = path.Trim();
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    path = path.Replace("/", "\\");
                }
                else
                {
                    path = path.Replace("\\", "/");
                }

                EditorPrefs.SetString(key, path);
            }
        }
        
        /// <summary>
        /// Stored as the enum's integer value; 0 is returned when nothing has been stored yet.
        /// </summary>
        internal static int GetIOSFramework()
        {
            return EditorPrefs.GetInt(PrefIOSFramework, 0);
        }

        internal static void SetIOSFramework(int framework)
        {
            EditorPrefs.SetInt(PrefIOSFramework, framework);
        }

        internal static bool IsAndroidUseWasm()
        {
            return GetAndroidFramework() == (int)Framework.Wasm;
        }

        internal static int GetAndroidFramework()
        {
            return EditorPrefs.GetInt(PrefAndroidFramework, 0);
        }

        internal static void SetAndroidFramework(int framework)
        {
            EditorPrefs.SetInt(PrefAndroidFramework, framework);
        }

        internal static bool IsIOSUseWasm()
        {
            return GetIOSFramework() == (int)Framework.Wasm;
        }

    }
}
