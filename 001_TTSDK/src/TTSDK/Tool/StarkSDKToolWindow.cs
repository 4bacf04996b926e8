/*
 * Lays out an editor window that edits the shared build settings object and starts WebGL builds of
 * the mini game from it. OnGUI runs every IMGUI event and draws grouped sections in a fixed order:
 * framework, app id, output folder, build flags, then the WebGL options. Most toggles and fields
 * call settings.Save only when the value actually changes, so repaints don't write the settings
 * again. Both build buttons go through TriggerBuild and then BuildApk, which checks the
 * sub-framework, runs StarkBuilder.Build behind a progress bar and reports the result. Actions
 * queued in _actionQueue run once each, after the whole layout for the event has been drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TTSDK;
using UnityEditor;
using UnityEngine;
using UnityEditor.Build;

namespace TTSDK.Tool
{
    /// <summary>
    /// The `settings` object used everywhere here comes from StarkBaseWindow, and this window reads
    /// and writes it directly on each GUI pass.
    /// </summary>
    internal class StarkSDKToolWindow : StarkBaseWindow
    {
        /// <summary>
        /// 工具窗口标题
        /// </summary>
        private const string ToolTitle = "JallaTec Minigame Unity Tools";

        /// <summary>
        /// Opened in the browser by the help button at the top right, through GetDocumentURL.
        /// </summary>
        private const string DocumentURL =
            "https://docs.example/wiki/minigame-build-tool";

        /// <summary>
        /// 是否已经高级展开
        /// </summary>
        bool _isExpandAdvance = false;

        /// <summary>
        /// 首次展开OnGUI，强行resize
        /// </summary>
        private bool _isFirstResize = true;

        /// <summary>
        /// 滚动条位置
        /// </summary>
        private Vector2 scrollPos = Vector2.zero;

        /// <summary>
        /// Action执行队列
        /// </summary>
        private Queue<Action> _actionQueue = new Queue<Action>();

        /// <summary>
        /// Index into CacheVersions for a cache-cleaning selection; nothing drawn in OnGUI reads or
        /// changes it.
        /// </summary>
        private int _selectedCleanCacheIndex = 0;

        /// <summary>
        /// These option arrays are computed once when the type is first used, so later enum changes
        /// only show up after a domain reload.
        /// </summary>
        private static readonly string[] CacheVersions = EnumUtil.GetCleanCacheVersionStringValues();
        private static readonly string[] CompressMethods = EnumUtil.GetStringValues<CompressMethod>();
        private static readonly string[] Architectures = EnumUtil.GetStringValues<AndroidArchitecture>();
        private static readonly string[] MiniApkVersion = EnumUtil.GetStringValues<MiniSdkVersions>();
        private static readonly string[] ScriptingBackends = EnumUtil.GetStringValues<ScriptingBackend>();

        /// <summary>
        /// These device and host fields feed CheckCanBuildAndRun and CheckCanCleanCache.
        /// </summary>
        private string _localTestApkPath;
        private string _hostVersion;
        private bool _adbIsConnected;

        //扩展列宽
        private const int ExtendWidth = 100;

        /// <summary>
        /// Set by init so InitStyles runs only on the first OnGUI pass of a window instance.
        /// </summary>
        private bool _inited = false;

        /// <summary>
        /// Lets BuildApk show the MiniGame upgrade tip only the first time a WebGL build starts
        /// while the engine supports MiniGame.
        /// </summary>
        private bool _miniGameFrameworkUpgradeTipsShown = false;

        private string _selectedDeviceId;

        private HostInfo[] _hosts =
        {
            HostManager.TouTiao, HostManager.TouTiaoLite, HostManager.ObbeVan, HostManager.ObbeVanLite,
            HostManager.MoMoYu, HostManager.DongCheDi
        };

        /// <summary>
        /// Set only by ShowWindow; OnGUI uses it to close the window when settings is null.
        /// </summary>
        private static StarkSDKToolWindow _sThisWindow;
        /// <summary>
        /// Static copy of the last value passed to SetAppid, so it is shared by all instances of
        /// the window.
        /// </summary>
        private static string _appId = "";

        private string GetDocumentURL()
        {
            return DocumentURL;
        }

        /// <summary>
        /// GetWindow returns the open instance if there is one, so choosing the menu item again
        /// reuses and repositions the same window.
        /// </summary>
        [MenuItem("JallaTecGame/Build Minigame", false, 2500)]
        private static void ShowWindow()
        {
            _sThisWindow = GetWindow<StarkSDKToolWindow>();
            _sThisWindow.titleContent = new GUIContent("BuildTool");
            
            // The saved advance-expanded preference picks the initial size: 700x700 when expanded,
            // 600x310 otherwise; OnGUI later widens an expanded window by ExtendWidth.
            bool isExpanded = PrefUtils.IsAdvanceExpanded();
            if (isExpanded)
            {
                _sThisWindow.position = new Rect(512, 200, 700, 700);
                _sThisWindow._isExpandAdvance = true;
            }
            else
            {
                _sThisWindow.position = new Rect(512, 200, 600, 310);
                _sThisWindow._isExpandAdvance = false;
            }
            // The minimum size of 900x775 is set after position, so Unity enlarges the window to
            // at least that size.
            _sThisWindow.minSize = new Vector2(900, 775);
            _sThisWindow.Show();
            
            // Runs on every menu open, before the window draws its first frame.
            IDEUtils.GenerateIdeJsons();
        }

        /// <summary>
        /// Custom styles are created lazily by InitCustomStyles during OnGUI and kept for the
        /// window's lifetime.
        /// </summary>
        UnityEngine.GUIStyle _sectionStyle;
        UnityEngine.GUIStyle _headerStyle;
        UnityEngine.GUIStyle _foldoutStyle;

        /// <summary>
        /// Each style is built only while its field is still null, so calling this on every OnGUI
        /// pass costs only three null checks after the first.
        /// </summary>
        private void InitCustomStyles()
        {
            if (_sectionStyle == null)
            {
                _sectionStyle = new GUIStyle(EditorStyles.helpBox);
                _sectionStyle.padding = new RectOffset(10, 10, 10, 10);
                _sectionStyle.margin = new RectOffset(10, 10, 5, 5);
            }

            if (_headerStyle == null)
            {
                _headerStyle = new GUIStyle(EditorStyles.boldLabel);
                _headerStyle.fontSize = 18;
                _headerStyle.alignment = TextAnchor.MiddleCenter;
                _headerStyle.margin = new RectOffset(0, 0, 10, 15);
                // Header text is light gray on the dark (pro) skin and black on the light skin, so
                // it stays readable on both.
                _headerStyle.normal.textColor = EditorGUIUtility.isProSkin ? new Color(0.9f, 0.9f, 0.9f) : Color.black;
            }

            if (_foldoutStyle == null)
            {
                _foldoutStyle = new GUIStyle(EditorStyles.foldout);
                _foldoutStyle.fontStyle = FontStyle.Bold;
                _foldoutStyle.fontSize = 13;
                _foldoutStyle.margin = new RectOffset(15, 0, 0, 0);
            }
        }

        private void DrawTitle()
        {
            GUILayout.Label(ToolTitle, _headerStyle);
        }

        private void DrawHelpDocument()
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // The button sits at the right edge because FlexibleSpace takes the free width before
            // it and a fixed 10-pixel gap follows it.
            if (GUILayout.Button(
                    new GUIContent(" Instruction Manual", EditorGUIUtility.IconContent("_Help").image), GUILayout.Height(24), GUILayout.Width(160)))
            {
                Application.OpenURL(GetDocumentURL());
            }
            GUILayout.Space(10);
            EditorGUILayout.EndHorizontal();
        }

        /// <summary>
        /// Wraps a group of controls in a helpBox-styled vertical box; an empty or null title draws
        /// no label and no spacing.
        /// </summary>
        private void DrawSection(string title, Action drawContent)
        {
            GUILayout.BeginVertical(_sectionStyle);
            if (!string.IsNullOrEmpty(title))
            {
                GUILayout.Label(title, EditorStyles.boldLabel);
                GUILayout.Space(5);
            }
            // A null callback leaves just the box and title, and Begin/EndVertical stay paired
            // either way.
            drawContent?.Invoke();
            GUILayout.EndVertical();
        }

        private void DrawAppIdTextArea()
        {
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("Game AppId:", GUILayout.Width(200));
            // The text area uses the single-line textField style at 20 pixels height, so it looks
            // like an ordinary text field.
            var appId = EditorGUILayout.TextArea(GetAppid(), EditorStyles.textField, GUILayout.Height(20));
            // SetAppid runs on every GUI event with whatever the field returned, not only when the
            // text changes.
            SetAppid(appId);
            EditorGUILayout.EndHorizontal();
            // An empty id shows only the empty error; the validity check runs only for a non-empty
            // id.
            if (IsEmptyString(GetAppid()))
            {
                EditorGUILayout.HelpBox("AppId can't be empty!", MessageType.Error);
            }
            else if (!CheckAppIdValid(GetAppid()))
            {
                EditorGUILayout.HelpBox("AppId is invalid!", MessageType.Error);
            }
        }

        private void DrawFrameworkOptions()
        {
            EditorGUILayout.BeginHorizontal();
            EditorGUILayout.LabelField("Current Framework:", GUILayout.Width(200));
            GUILayout.Label("WEBGL", EditorStyles.boldLabel);
            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGLDebugSymbol()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent debugSymbolLabel = new GUIContent("DebugSymbols (?)", "默认选项为External...");
            EditorGUILayout.LabelField(debugSymbolLabel, GUILayout.Width(200));
            settings.symbolMode = (WebGLDebugSymbolMode)EditorGUILayout.EnumPopup(settings.symbolMode);
            EditorGUILayout.EndHorizontal();
        }

        private void DrawBuildOptions()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent buildOptionsLabel = new GUIContent("Build Option:", "默认为none...");
            EditorGUILayout.LabelField(buildOptionsLabel, GUILayout.Width(200));
            settings.buildOptions = (BuildOptions)EditorGUILayout.EnumFlagsField(settings.buildOptions);
            EditorGUILayout.EndHorizontal();
        }

        private void DrawAdvanceApkOutputDir()
        {
            EditorGUILayout.BeginHorizontal();

            string label = "WebGL Output:";


            GUILayout.Label(label, GUILayout.Width(200));

            // The stored directory is compared with the edited text, so settings.OutputDir is only
            // reassigned when the user types something different.
            string outputDir = settings.OutputDir;
            string inputOutputDir = EditorGUILayout.TextField(outputDir);
            if (!outputDir.Equals(inputOutputDir))
            {
                settings.OutputDir = inputOutputDir;
                outputDir = inputOutputDir;
            }

            if (GUILayout.Button(EditorGUIUtility.IconContent("Folder Icon"), GUILayout.Width(30), GUILayout.Height(18)))
            {
                // The folder panel opens at the project directory and suggests a folder named
                // Output.
                outputDir = EditorUtility.SaveFolderPanel("Select Output Folder", PathUtils.GetProjectDir(), "Output");
                if (!IsEmptyString(outputDir))
                {
                    // On Windows the forward slashes returned by the panel are turned into
                    // backslashes before the path is stored.
                    if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        outputDir = outputDir.Replace("/", "\\");
                    }

                    settings.OutputDir = outputDir;
                }
                else
                {
                    outputDir = settings.OutputDir;
                }
            }

            EditorGUILayout.EndHorizontal();
            // A cleared output field is replaced with the default output directory on the same
            // pass, so settings.OutputDir never stays empty after this draws.
            if (IsEmptyString(outputDir))
            {
                settings.OutputDir = PathUtils.GetDefaultLOutputDir();
            }
        }

        private void DrawCommandButtons()
        {
            GUILayout.Space(10);
            EditorGUILayout.LabelField(
                "Debug = build with SDK logs (for debugging).  Release = strip SDK logs at compile time (smallest size, fastest runtime).",
                EditorStyles.centeredGreyMiniLabel);
            GUILayout.Space(4);

            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();

            // Both build buttons are enabled exactly when CheckCanBuildWasm returns true.
            EditorGUI.BeginDisabledGroup(!CheckCanBuildWasm());
            {
                Color defaultColor = GUI.backgroundColor;

                // 👉 Debug = 带 SDK 日志（用于开发调试）
                GUI.backgroundColor = new Color(1f, 0.7f, 0.3f);
                var debugBuildBtn = new GUIContent(
                    " Build (Debug)",
                    EditorGUIUtility.IconContent("BuildSettings.SelectedIcon").image,
                    "Debug 构建：带完整 SDK 日志，便于联调。\n" +
                    "• 注入 scripting define: TTSDK_LOG_DEBUG\n" +
                    "• 包体略大、运行时有少量日志开销\n" +
                    "• 仅在开发 / 排查问题时使用");
                // Each button gets its own background tint, and defaultColor is restored after
                // both are drawn so later controls are not tinted.
                if (GUILayout.Button(debugBuildBtn, GUILayout.Width(180), GUILayout.Height(45)))
                {
                    TriggerBuild(withSDKLog: true);
                    // ExitGUI ends the current IMGUI pass after the build and its modal dialogs,
                    // so the remaining Begin/End layout calls for this event are skipped instead
                    // of running on stale state.
                    GUIUtility.ExitGUI();
                }

                GUILayout.Space(8);

                // 👉 Release = SDK 日志编译期剥离
                GUI.backgroundColor = new Color(0.4f, 0.8f, 0.4f);
                var releaseBuildBtn = new GUIContent(
                    " Build (Release)",
                    EditorGUIUtility.IconContent("BuildSettings.SelectedIcon").image,
                    "Release 构建（推荐）：关闭 SDK 日志。\n" +
                    "• 移除 scripting define: TTSDK_LOG_DEBUG\n" +
                    "• LogUtils.D / V 调用与参数求值在编译期被完整擦除（含 ToJson 等重操作）\n" +
                    "• 最小包体 + 最快运行时\n" +
                    "• 玩家发布请用此选项");
                if (GUILayout.Button(releaseBuildBtn, GUILayout.Width(180), GUILayout.Height(45)))
                {
                    TriggerBuild(withSDKLog: false);
                    GUIUtility.ExitGUI();
                }

                GUI.backgroundColor = defaultColor;
            }
            EditorGUI.EndDisabledGroup();

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// 触发构建的入口，withSDKLog 决定 debug / release 构建。
        /// </summary>
        private void TriggerBuild(bool withSDKLog)
        {
            // The log choice is stored and saved before any dialog, so it stays in the settings
            // even if the user cancels at the prompt below.
            settings.enableSDKLog = withSDKLog;
            settings.Save();

            // The cache-domain prompt only appears for the Wasm framework when urlCacheList is
            // null or empty; choosing Cancel skips BuildApk entirely.
            if (settings.framework == Framework.Wasm &&
                (settings.urlCacheList == null || settings.urlCacheList.Length < 1))
            {
                if (EditorUtility.DisplayDialog("Notice",
                        "The cache resource domain name is not filled in. Do you want to build WebGL?",
                        "Build", "Cancel"))
                {
                    BuildApk();
                }
            }
            else
            {
                BuildApk();
            }
        }

        private bool BuildApk(bool useNewBuildSystem = true)
        {
            settings.Save();

            // ── BuildTarget.MiniGame 兼容性检查 ──
            if (settings.wasmSubFramework == WasmSubFramework.MiniGame && !TTEditorSupportProvider.MiniGame.SupportMiniGame())
            {
                // 用户手动选了 MiniGame 但当前 Unity 不支持 → 回退到 WebGL
                settings.wasmSubFramework = WasmSubFramework.WebGL;
                // A MiniGame sub-framework that the running engine cannot build is changed to
                // WebGL in settings before the build, and the dialog tells the user about the
                // switch.
                EditorUtility.DisplayDialog(
                    "提示",
                    $"当前引擎版本({Application.unityVersion})尚未支持 BuildTarget.MiniGame，将回退到 BuildTarget.WebGL。",
                    "OK");
            }
            else if (!_miniGameFrameworkUpgradeTipsShown
                     && settings.wasmSubFramework == WasmSubFramework.WebGL
                     && TTEditorSupportProvider.MiniGame.SupportMiniGame())
            {
                // 引擎支持但框架是 WebGL → 只提示一次
                _miniGameFrameworkUpgradeTipsShown = true;
                // The flag is set before the dialog opens, so the tip appears at most once while
                // this window instance lives.
                EditorUtility.DisplayDialog(
                    "提示",
                    "本次构建基于 WebGL 平台。\n检测到正在使用团结引擎，在「运行框架选择」中切换到 MiniGame 可以使用小游戏优化。",
                    "OK");
            }

            // The progress bar stays at a fixed 0.1 for the whole build; it only signals that work
            // is in progress.
            UnityEditor.EditorUtility.DisplayProgressBar("Building WebGL", "Processing...", 0.1f);

            string outputDir;
            bool isXcodeBuilder;
            bool buildResult = false;
            // The finally block clears the progress bar even when StarkBuilder.Build throws, and
            // the exception then leaves the method before any result dialog.
            try
            {
                buildResult = StarkBuilder.Build(
                    settings,
                    out isXcodeBuilder,
                    out outputDir,
                    true
                );
            }
            finally
            {
                EditorUtility.ClearProgressBar();
            }

            // The failure dialog is skipped when the builder reports isXcodeBuilder, so for that
            // path only a false return value is left.
            if (!buildResult && !isXcodeBuilder)
            {
                EditorUtility.DisplayDialog("Error", "Build failed, please check console log for more details.", "Ok");
            }

            if (buildResult)
            {
                ShowNotification(new GUIContent("Build Success!"));
                // On success the output directory returned by the builder is opened in the system
                // file browser, and the method returns true.
                OpenInFileBrowser.Open(outputDir);
                return true;
            }
            return false;
        }

        private string GetAppid()
        {
            if (settings.appHost == AppHost.MoMoYu)
                return PlayerSettings.GetApplicationIdentifier(BuildTargetGroup.Android);
            return settings.appId;
        }

        /// <summary>
        /// For the MoMoYu host the typed id is written to the Android application identifier in
        /// PlayerSettings, and settings.appId is left unchanged.
        /// </summary>
        private void SetAppid(string appid)
        {
            if (settings.appHost == AppHost.MoMoYu)
                PlayerSettings.SetApplicationIdentifier(BuildTargetGroup.Android, appid);
            else
                settings.appId = appid;

            _appId = appid;
        }

        private void EnsurePublishingCorrect()
        {
            settings.scriptingBackend = ScriptingBackend.IL2CPP;
            settings.architecture = AndroidArchitecture.All;
            settings.stripEngineCode = false;
            settings.miniApkVersion = MiniSdkVersions.AndroidApiLevel21;
        }


        /// <summary>
        /// Always true, so the disabled group around the build buttons never greys them out.
        /// </summary>
        private bool CheckCanBuildWasm()
        {
            return true;
        }

        /// <summary>
        /// Build-and-run needs a connected device, a valid app id, a known host version and a
        /// non-empty output directory, all at once.
        /// </summary>
        private bool CheckCanBuildAndRun()
        {
            return _adbIsConnected && CheckAppIdValid(GetAppid()) &&
                   !IsEmptyString(_hostVersion) && !IsEmptyString(settings.OutputDir);
        }

        /// <summary>
        /// Same device, host-version and app-id conditions as CheckCanBuildAndRun, without the
        /// output-directory check.
        /// </summary>
        private bool CheckCanCleanCache()
        {
            return _adbIsConnected && !IsEmptyString(_hostVersion) && CheckAppIdValid(GetAppid());
        }

        private void init()
        {
            InitStyles();
            _inited = true;
        }

        /// <summary>
        /// Draw order matters: early exits come first, then styles, then the scroll view with all
        /// sections, and queued actions run only after EndScrollView.
        /// </summary>
        private void OnGUI()
        {
            // While the editor is in play mode the window shows only this message and draws no
            // settings.
            if (EditorApplication.isPlaying)
            {
                EditorGUILayout.HelpBox(
                    "The game is running. Please wait a moment.",
                    MessageType.Info
                );
                return;
            }

            // With no settings object nothing can be drawn, so the window closes itself; a window
            // not opened through ShowWindow leaves _sThisWindow null and just stays blank.
            if (settings == null)
            {
                if (null != _sThisWindow)
                    _sThisWindow.Close();
                return;
            }

            // The resize happens during a Layout event and only for an expanded window; for a
            // collapsed window _isFirstResize stays true and nothing changes.
            if (Event.current.type == EventType.Layout && _isFirstResize)
            {
                if (_isExpandAdvance)
                {
                    // Widens the window once by ExtendWidth and sets the height to 700, e.g. a
                    // width of 700 becomes 800.
                    position = new Rect(position.x, position.y, position.width + ExtendWidth, 700);
                    _isFirstResize = false;
                }
            }

            if (!_inited)
                init();

            // Runs on every pass, but each style is only created while its field is still null.
            InitCustomStyles();

            // The scroll view height equals the window height, so sections that don't fit scroll
            // instead of being clipped.
            scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Height(position.height));

            DrawHelpDocument();

            DrawTitle();
            DrawSection("Basic Settings", () =>
            {
                DrawFrameworkOptions();
                DrawAppIdTextArea();
                DrawAdvanceApkOutputDir();
            });

            DrawSection("Build Settings", () =>
            {
                DrawBuildOptions();
            });

            DrawSection("WebGL Configuration", () =>
            {
                DrawForWebGL();
            });

            DrawCommandButtons();
            GUILayout.EndScrollView();

            // Each queued action runs once and is removed, after all layout calls for this event,
            // so it cannot break the Begin/End pairing of the GUI above.
            while (_actionQueue.Count > 0)
            {
                var action = _actionQueue.Dequeue();
                action();
            }
        }

        /// <summary>
        /// Draws the WebGL options in a fixed order; the cache-domain list is the one that
        /// TriggerBuild checks before building.
        /// </summary>
        private void DrawForWebGL()
        {
            DrawWebGLMemorySize();
            DrawWebGLResourceUrl();
            DrawWebGLUsingAudioAPI();
            DrawWebGL2Option();
            DrawWebGLIOSHighPerformanceMode();
            DrawBulkMemoryOption();
            DrawStripEngineCodeOption();
            DrawNeedCompressOption();
            DrawProfilerEnabled();
            DrawPreloadConfig();
            DrawClearStreamAssets();
            DrawWebGLUrlCacheList();
            DrawWebGLDontCacheFileList();
        }

        private void DrawWebGLMemorySize()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent unityHeapLabel = new GUIContent("UnityHeap (MB):", "UnityHeap预留内存大小...");
            EditorGUILayout.LabelField(unityHeapLabel, GUILayout.Width(200));
            // The heap size in MB is saved only when the entered integer differs from the stored
            // one; no range is enforced here.
            int unityHeap = settings.wasmMemorySize;
            int inputHeap = EditorGUILayout.IntField(unityHeap);
            if (inputHeap != settings.wasmMemorySize)
            {
                settings.wasmMemorySize = inputHeap;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGLResourceUrl()
        {
            EditorGUILayout.BeginHorizontal();

            string label = "Audio resources url:";

            GUILayout.Label(label, GUILayout.Width(200));

            string wegGLResourceUrl = settings.wasmResourceUrl;
            string inputWebGLResourceUrl = EditorGUILayout.TextField(wegGLResourceUrl);
            // Surrounding whitespace is removed first, so a blank entry becomes empty and gets no
            // scheme added; nor does a scheme still being typed, such as "https:".
            inputWebGLResourceUrl = inputWebGLResourceUrl.Trim();
            if (!inputWebGLResourceUrl.StartsWith("http://") &&
                !inputWebGLResourceUrl.StartsWith("https://") &&
                !"http://".StartsWith(inputWebGLResourceUrl) &&
                !"https://".StartsWith(inputWebGLResourceUrl) &&
                !string.IsNullOrEmpty(inputWebGLResourceUrl))
            {
                inputWebGLResourceUrl = "http://" + inputWebGLResourceUrl;
            }

            // Because the scheme is added on every pass, a stored value without a scheme is
            // rewritten and saved the next time this row draws.
            if (!inputWebGLResourceUrl.Equals(settings.wasmResourceUrl))
            {
                settings.wasmResourceUrl = inputWebGLResourceUrl;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGLUsingAudioAPI()
        {
            EditorGUILayout.BeginHorizontal();
            string label = "Copy audio files:";

            GUILayout.Label(label, GUILayout.Width(200));
            var useByteAudioAPI = EditorGUILayout.Toggle(settings.useByteAudioAPI);
            // Assigned on every pass without Save, so a change is only persisted by a later Save
            // such as the one in TriggerBuild.
            settings.useByteAudioAPI = useByteAudioAPI;
            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGL2Option()
        {
            EditorGUILayout.BeginHorizontal();

            string label = "WebGL2 (beta):";
            GUILayout.Label(label, GUILayout.Width(200));

            var provider = TTEditorSupportProvider.MiniGame;
            // With the MiniGame sub-framework selected and supported, WebGL2 is only displayed
            // here; otherwise the toggle edits settings.isWebGL2.
            if (provider.SupportMiniGame() && settings.wasmSubFramework == WasmSubFramework.MiniGame)
            {
                // MiniGame 子框架下 WebGL2 由 PlayerSettings 决定，只读展示当前实际生效值。
                var target = (BuildTarget)provider.GetBuildTarget(WasmSubFramework.MiniGame);
                var activeApis = PlayerSettings.GetGraphicsAPIs(target);
                // WebGL2 counts as active only when the first graphics API for the MiniGame build
                // target is OpenGLES3; an empty API list shows it as off.
                var isWebGL2 = activeApis.Length > 0 && activeApis[0] == UnityEngine.Rendering.GraphicsDeviceType.OpenGLES3;
                EditorGUI.BeginDisabledGroup(true);
                EditorGUILayout.Toggle(isWebGL2, GUILayout.Width(30));
                GUILayout.Label("(Managed via PlayerSettings)", EditorStyles.miniLabel);
                EditorGUI.EndDisabledGroup();
            }
            else
            {
                // Saved only on an actual change, matching the other toggles in this section.
                var isWebGL2 = EditorGUILayout.Toggle(settings.isWebGL2);
                if (isWebGL2 != settings.isWebGL2)
                {
                    settings.isWebGL2 = isWebGL2;
                    settings.Save();
                }
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGLIOSHighPerformanceMode()
        {
            // Draws nothing: it forces iOSPerformancePlus on every pass without calling Save.
            settings.iOSPerformancePlus = true;
        }

        private void DrawBulkMemoryOption()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent bulkMemoryLabel = new GUIContent("Bulk Memory(beta):",
                "Enable the WebAssembly Bulk Memory feature and optimize the performance of memcpy/memset by using the native WASM memory.copy/memory.fill instructions.");
            GUILayout.Label(bulkMemoryLabel, GUILayout.Width(200));
            var value = EditorGUILayout.Toggle(settings.enableBulkMemory);
            // Same pattern as the other toggles: save only when the value flips.
            if (value != settings.enableBulkMemory)
            {
                settings.enableBulkMemory = value;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawStripEngineCodeOption()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent stripEngineCodeLabel = new GUIContent("Strip Engine Code:",
                "Remove unused Unity engine modules to reduce wasm size by 20%~40%.");
            GUILayout.Label(stripEngineCodeLabel, GUILayout.Width(200));
            var value = EditorGUILayout.Toggle(settings.enableStripEngineCode);
            if (value != settings.enableStripEngineCode)
            {
                settings.enableStripEngineCode = value;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawNeedCompressOption()
        {
            EditorGUILayout.BeginHorizontal();

            GUILayout.Label("Brotli Compress:", GUILayout.Width(200));
            var value = EditorGUILayout.Toggle(settings.needCompress);
            if (value != settings.needCompress)
            {
                settings.needCompress = value;
                settings.Save();
                // The warning appears only when compression is switched off, after the new value
                // has already been saved.
                if (!value)
                {
                    EditorUtility.DisplayDialog("Warning", "Disabling Brotli compression...", "Confirm");
                }
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawProfilerEnabled()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent profilingLabel = new GUIContent("Profiling:", "(Experimental)开启后将在运行时显示性能面板...");
            GUILayout.Label(profilingLabel, GUILayout.Width(200));
            var value = EditorGUILayout.Toggle(settings.profiling);
            if (value != settings.profiling)
            {
                settings.profiling = value;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }


        private void DrawPreloadConfig()
        {
            GUILayout.Space(5);
            GUILayout.Label("Preload Configuration", EditorStyles.boldLabel);
            // The indent level is raised for the three preload fields and lowered again at the
            // end, so later rows keep their normal indent.
            EditorGUI.indentLevel++;
            // Files
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(new GUIContent("File list:", "使用;间隔，支持模糊匹配"), GUILayout.Width(200));
            // These three preload fields are assigned on every pass without Save and are persisted
            // only by a later Save.
            settings.preloadFiles = EditorGUILayout.TextField(settings.preloadFiles);
            EditorGUILayout.EndHorizontal();

            // CDN
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(new GUIContent("Game resource CDN:", "资源部署CDN的前缀"),
                GUILayout.Width(200));
            settings.CDN = EditorGUILayout.TextField(settings.CDN);
            EditorGUILayout.EndHorizontal();

            // URL
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(new GUIContent("Auto Resource Interface:", "自行开发的接口..."),
                GUILayout.Width(200));
            settings.preloadDataListUrl = EditorGUILayout.TextField(settings.preloadDataListUrl);
            EditorGUILayout.EndHorizontal();

            EditorGUI.indentLevel--;
            GUILayout.Space(5);
        }

        private void DrawClearStreamAssets()
        {
            EditorGUILayout.BeginHorizontal();
            GUIContent clearStreamingAssetsLabel = new GUIContent("ClearStreamingAssets:", "构建时是否移除StreamingAssets");
            GUILayout.Label(clearStreamingAssetsLabel, GUILayout.Width(200));
            var value = EditorGUILayout.Toggle(settings.clearStreamingAssets);
            if (value != settings.clearStreamingAssets)
            {
                settings.clearStreamingAssets = value;
                settings.Save();
            }

            EditorGUILayout.EndHorizontal();
        }

        private void DrawWebGLUrlCacheList()
        {
            GUILayout.Space(5);
            GUILayout.Label(new GUIContent("Cache domain List:", "配置的域名下资源会使用缓存"), EditorStyles.boldLabel);
            string[] st = settings.urlCacheList;
            // The stored domains are shown one per line; a null or empty array shows as empty
            // text.
            string textValue = st == null || st.Length == 0 ? "" : string.Join("\n", settings.urlCacheList);
            string inputTextValue = EditorGUILayout.TextArea(textValue, EditorStyles.textArea,
                GUILayout.Height(60));
            // Trimming before the comparison keeps stray leading or trailing newlines from
            // counting as a change.
            inputTextValue = inputTextValue.Trim();
            if (!textValue.Equals(inputTextValue))
            {
                // Each line is trimmed and blank lines are dropped, e.g. " a \n\n b" is stored as
                // ["a", "b"]; an empty box stores an empty array, which TriggerBuild treats as no
                // cache domains.
                string[] temps = inputTextValue.Split('\n');
                var list = new List<string>();
                foreach (var temp in temps)
                {
                    var value = temp.Trim();
                    if (value.Length > 0)
                        list.Add(value);
                }

                // Stored entries are trimmed and non-empty, so joining them again matches the
                // trimmed text and the next pass does not save again.
                settings.urlCacheList = list.ToArray();
                settings.Save();
            }
        }

        private void DrawWebGLDontCacheFileList()
        {
            GUILayout.Space(5);
            GUILayout.Label(new GUIContent("Uncache Files:", "配置的文件名每次都会重新下载"), EditorStyles.boldLabel);
            string[] st = settings.dontCacheFileNames;
            string textValue = st == null || st.Length == 0 ? "" : string.Join("\n", settings.dontCacheFileNames);
            string inputTextValue = EditorGUILayout.TextArea(textValue, EditorStyles.textArea,
                GUILayout.Height(60));
            inputTextValue = inputTextValue.Trim();
            if (!textValue.Equals(inputTextValue))
            {
                string[] temps = inputTextValue.Split('\n');
                // Unlike the cache-domain list, blank lines are kept as empty entries, e.g.
                // "a\n\nb" is stored as ["a", "", "b"].
                settings.dontCacheFileNames = temps.Select(s => s.Trim()).ToArray();
                settings.Save();
            }
        }

        private void DrawPackWebGLButton()
        {
            var text = "转换WebGL包";
            if (GUILayout.Button(text, buttonStyle, GUILayout.Width(150),
                    GUILayout.Height(40)))
            {
                // Converts an existing WebGL build only when Builder reports a valid build
                // directory; it sets isConvert before passing settings and that directory to
                // PackageWebGLPackage.
                if (Builder.CheckWebGLBuildDirValid())
                {
                    settings.isConvert = true;
                    Builder.PackageWebGLPackage(settings, Builder.GetBuildDir(), true);
                    EditorUtility.DisplayDialog("", "转换完成", "OK");
                }
                else
                {
                    EditorUtility.DisplayDialog("警告", "没有找到转换需要的文件...", "OK");
                }
            }
        }

        private void OnDisable()
        {
            // Defers to the base window's disable handling and adds nothing of its own.
            base.OnDisable();
        }
    }
}
