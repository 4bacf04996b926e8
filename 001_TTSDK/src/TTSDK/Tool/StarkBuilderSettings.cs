/*
 * Holds the project's build and publish settings as a single ScriptableObject asset stored at a
 * fixed path, shown in the Inspector under grouped headers. Instance loads the asset lazily and
 * caches it in a static field; LoadSettings finds it with AssetDatabase or creates a fresh one
 * with default field values when none can be read. Changes made through properties or fields stay
 * in memory until Save marks the object dirty and asks AssetDatabase to write it. Private
 * serialized fields are exposed through properties, and the remaining options are public
 * serialized fields.
 */
using System.Collections.Generic;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace TTSDK.Tool
{
    public class StarkBuilderSettings : ScriptableObject
    {
        public enum Orientation
        {
            Portrait,
            Landscape,
        }

        public enum MenuButtonStyle
        {
            Dark,
            Light,
        }

        /// <summary>
        /// The Header labels group the following fields in the Inspector, and SerializeField lets
        /// these private fields be stored in the asset while code reaches them through the
        /// properties below.
        /// </summary>
        [HeaderAttribute("发布配置")]
        [SerializeField]
        private string _appId = "";

        public string version = "";

        public bool autoVersion = false;

        [SerializeField]
        private string _webglPackagePath = "";

        [SerializeField]
        private Orientation _orientation = Orientation.Portrait;

        [SerializeField]
        private bool _iOSPerformancePlus = false;

        [SerializeField]
        private MenuButtonStyle _menuButtonStyle = MenuButtonStyle.Dark;

        [SerializeField]
        private PublishType _publishType = PublishType.AndroidNativeOnly;
        public string publishDesc = "";


        [HeaderAttribute("开发者工具配置")]
        [Tooltip("开发者工具的安装路径，Windows下为exe的路径")]
        public string idePath = "";

        /// <summary>
        /// Relative to the project folder, which is the editor's working directory, so File.Exists
        /// and AssetDatabase both resolve it.
        /// </summary>
        internal const string SettingsPath = "Assets/Editor/StarkBuilderSetting.asset";
        /// <summary>
        /// Cached instance for Instance; Unity's overloaded == makes a destroyed or deleted asset
        /// compare equal to null, which sends the next access back to LoadSettings.
        /// </summary>
        private static StarkBuilderSettings _inst = null;

        public bool isConvert = false;

        public bool isOldBuildFormat = false;

        public string appId
        {
            get { return this._appId; }
            set { this._appId = value; }
        }

        public string webglPackagePath
        {
            get { return this._webglPackagePath; }
            set { this._webglPackagePath = value; }
        }

        public Orientation orientation
        {
            get { return this._orientation; }
            set { this._orientation = value; }
        }

        public bool iOSPerformancePlus
        {
            get { return _iOSPerformancePlus; }
            set { _iOSPerformancePlus = value; }
        }

        public MenuButtonStyle menuButtonStyle
        {
            get { return this._menuButtonStyle; }
            set { this._menuButtonStyle = value; }
        }

        public PublishType publishType
        {
            get { return this._publishType; }
            set { this._publishType = value; }
        }

        /// <summary>
        /// First access loads or creates the asset; later accesses return the cached object without
        /// touching disk.
        /// </summary>
        public static StarkBuilderSettings Instance
        {
            get
            {
                if (_inst == null)
                {
                    _inst = LoadSettings();
                }

                return _inst;
            }
        }

        public static StarkBuilderSettings LoadSettings(bool autoCreateIfNotExists = true)
        {
            StarkBuilderSettings setting = null;

            // LoadAllAssetsAtPath returns every object in the file, and only the first one is
            // taken as the settings object.
            if (File.Exists(SettingsPath))
            {
                var objs = AssetDatabase.LoadAllAssetsAtPath(SettingsPath);
                if (objs != null && objs.Length > 0)
                {
                    setting = objs[0] as StarkBuilderSettings;
                }
            }

            // Reached both when the file is missing and when its first object is not of this type;
            // in the second case the file is deleted, so its content is replaced by a new asset
            // with default values.
            if (setting == null)
            {
                if (File.Exists(SettingsPath)) File.Delete(SettingsPath);
                Debug.Log("StarkSDKTool: create new settings to " + SettingsPath);
                setting = CreateInstance<StarkBuilderSettings>();
                // The directory is created first because AssetDatabase.CreateAsset needs the
                // folder to exist.
                var dir = Path.GetDirectoryName(SettingsPath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                AssetDatabase.CreateAsset(setting, SettingsPath);
                AssetDatabase.SaveAssets();
            }

            return setting;
        }

        /// <summary>
        /// SetDirty is needed so SaveAssets knows this object changed; without it, edits made in
        /// code may never reach the asset file.
        /// </summary>
        public void Save()
        {
            EditorUtility.SetDirty(this);
            AssetDatabase.SaveAssets();
        }

        public string tag = "0";

        public int wasmMemorySize = 128;
        public bool isWebGL2;
        
        public bool needCompress = true;
        public WebGLDebugSymbolMode symbolMode = WebGLDebugSymbolMode.External;
        public bool profiling = false;
        public bool clearStreamingAssets = false;
        public BuildOptions buildOptions = BuildOptions.None;
        public WasmSubFramework wasmSubFramework = WasmSubFramework.WebGL;
        public bool hideAfterCallmain = true;
        public bool disableLoadingPage = false;
        public bool useDataCDNAsStreamingAssetsUrl = false;
        // 支持在后台WebGL内存消减
        public bool optimizeWebGLMemoryInBackground = true;
        public bool assetBundleFSEnabled = true;
        public int assetBundleBufferCapacity = 128;
        public int assetBundleBufferTTL = 5;
        public bool enableBulkMemory = false;
        public bool enableStripEngineCode = true;
        public bool enableSDKLog = false;
        public string preloadFiles = "";
        /// <summary>
        /// 业务CDN域名
        /// </summary>
        public string CDN = "";
        public string preloadDataListUrl = "";
        [HeaderAttribute("WebGL构建相关")]
        public string wasmResourceUrl = "";
        public string OutputDir = "";
        public bool useByteAudioAPI = false;
        /// <summary>
        /// iOS 渲染倍率
        /// </summary>
        public float iOSDevicePixelRatio = 0f;

        /// <summary>
        /// url缓存配置
        /// </summary>
        public string[] urlCacheList;
        public string[] dontCacheFileNames;

        /// <summary>
        /// Marked obsolete; 16 and 2048 were the bounds for wasmMemorySize and are still readable,
        /// but using them produces compiler warnings.
        /// </summary>
        [System.Obsolete]
        public const int MinWasmMemorySize = 16;
        [System.Obsolete]
        public const int MaxWasmMemorySize = 2048;

        [HeaderAttribute("安卓构建相关")]
        public bool isDevBuild;
        public bool stripEngineCode;
        public AppHost appHost = AppHost.ObbeVan;
        public CompressMethod compressMethod = CompressMethod.LZ4;
        public RuntimeEnv runtimeEnv = RuntimeEnv.Latest;
        public Framework framework = Framework.Wasm;
        public AndroidArchitecture architecture = AndroidArchitecture.All;
        public MiniSdkVersions miniApkVersion = MiniSdkVersions.AndroidApiLevel19;
        /// <summary>
        /// Patterns are kept as plain strings in the serialized list, and these two entries are
        /// only the defaults for a newly created asset.
        /// </summary>
        public ScriptingBackend scriptingBackend = ScriptingBackend.IL2CPP;
        /// <summary>
        /// android包名白名单，匹配到的包名ants.sh导出时不会修改
        /// </summary>
        public List<string> NativeWhiteListRegex = new List<string>
        {
            "com.fenvadex.starksdk",
            "_Backup~",
        };
    }
}
