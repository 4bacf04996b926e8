#define TTSDK_LOG_DEBUG

/**
 * 提示: 抖音SDK Mock 接口
 */
using System;
using System.IO;
using System.Collections.Generic;
using TTSDK.Mock.Ad;
using TTUNBridge=TTSDK.UNBridgeLib.LitJson.JsonData;
using TTSDK.Modules.Impl.Ad;
using System.Collections;
using System.Text;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TTSDK.Mock.Pay;

namespace TTSDK
{
    internal class TTAPIMock : ITTAPI, IMockModule
    {
        private static readonly string TAG = "TTAPIMock";
        private static readonly object s_SaveFileLock = new object();

        private const string CONTENT_AUDIT_URL = "https://content-audit.example/mgplatform/api/apps/content_audit/text";

        public Dictionary<string, Action> MockAction { get { return m_MockAction; } }
        Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();

        private TTAdManager m_adMgr = null;
        private TTGameRecorder m_gameRecorderMgr = null;
        private TTShare m_ShareMgr = null;
        private TTFavorite m_Favorite = null;
        private TTAccount m_Account = null;
        private TTPayService m_Pay = null;
        private NavigateGameMock m_Navigate = null;
        private TTRequest m_Request = null;
        private bool m_IsFavor = false;

        public TTAPIMock()
        {
            TTSingletonBehaviour<MockUIUtil>.Instance.Init();
        }

        public override void Authorize(string scope, Action<string> success, Action<string, string> fail)
        {
        }

        public override TTGameRecorder GetTTGameRecorder()
        {
            if (m_gameRecorderMgr == null)
                m_gameRecorderMgr = GameRecorderMockModule.Instance;

            return m_gameRecorderMgr;
        }

        public override TTRecorderManager GetTTRecorderManager()
        {
            if (TTRecorderManagerImpl.Instance == null)
            {
                TTSDKLog.Error(TAG, "TTRecorderManagerImpl is not initialized");
                return null;
            }
            return TTRecorderManagerImpl.Instance;
        }
        public override TTAdManager GetTTAdManager()
        {
            if (m_adMgr == null)
            {
                var module = new NativeModuleManager();
                module.Register<IJsNativeRewardedVideoAdModule, MockJsRewardedVideoAdModule>();
                module.Register<IJsNativeInterstitialAdModule, MockJsInterstitialAdModule>();
                m_adMgr = new AdManagerNew(module);
            }
            return m_adMgr;
        }

        public override TTShare GetTTShare()
        {
            if (m_ShareMgr == null)
                m_ShareMgr = new ShareMockModule();

            return m_ShareMgr;
        }

        public override TTFavorite GetTTFavorite()
        {
            if (m_Favorite == null)
                m_Favorite = new FavoriteMockModule();

            return m_Favorite;
        }

        public override TTAccount GetAccountManager()
        {
            if (m_Account == null)
                m_Account = new AccountMockModule();

            return m_Account;
        }

        public override TTRequest GetTTRequest()
        {
            if (m_Request == null)
                m_Request = new RequestMockModule();

            return m_Request;
        }

        public override void FollowObbeVanUserProfile(Action followCallback, Action<int, string> errCallback, bool showToastTipsIfFailed = true)
        {
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add("FollowObbeVanUserProfile-成功", () =>
                {
                    followCallback?.Invoke();
                });
                MockAction.Add("FollowObbeVanUserProfile-取消", () =>
                {
                    followCallback?.Invoke();
                });
                MockAction.Add($"FollowObbeVanUserProfile-失败-{1}", () =>
                {
                    if (showToastTipsIfFailed)
                    {
                        TTUIManager.ShowToast($"关注失败-{1}");
                    }
                    errCallback?.Invoke(-1, $"关注失败-{1}");
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.FollowObbevan);
            }
            else
            {
                followCallback?.Invoke();
            }
        }

        public override void CreateShortcut(Action<bool> csCallback, bool isShowToastTips)
        {
            TTSDKLog.Debug(TAG, "Mock CreateShortcut");
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add("CreateShortcut-成功", () =>
                {
                    csCallback?.Invoke(true);
                });
                MockAction.Add("CreateShortcut-失败", () =>
                {
                    csCallback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                csCallback?.Invoke(true);
            }
        }

        public override void IsShortcutExist(Action<bool> isExistCallback)
        {
            TTSDKLog.Debug(TAG, "Mock IsShortcutExist");
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add("IsShortcutExist-包含快捷方式", () =>
                {
                    isExistCallback?.Invoke(true);
                });
                MockAction.Add("IsShortcutExist-不包含快捷方式", () =>
                {
                    isExistCallback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                isExistCallback?.Invoke(true);
            }
        }

        public override void GetShortcutMissionReward(GetShortcutMissionRewardParam param)
        {
            TTSDKLog.Debug(TAG, "Mock GetShortcutMissionReward");
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add("GetShortcutMissionReward-可领取奖励", () =>
                {
                    GetShortcutMissionRewardSuccessResult result = new GetShortcutMissionRewardSuccessResult
                    {
                        CanReceiveReward = true
                    };
                    param?.Success?.Invoke(result);
                    param?.Complete?.Invoke();
                });
                MockAction.Add("GetShortcutMissionReward-不可领取奖励", () =>
                {
                    GetShortcutMissionRewardSuccessResult result = new GetShortcutMissionRewardSuccessResult
                    {
                        CanReceiveReward = false
                    };
                    param?.Success?.Invoke(result);
                    param?.Complete?.Invoke();
                });
                MockAction.Add("GetShortcutMissionReward-失败", () =>
                {
                    ErrorInfo error = new ErrorInfo(-1, "Mock error", "F");
                    param?.Fail?.Invoke(error);
                    param?.Complete?.Invoke();
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                GetShortcutMissionRewardSuccessResult result = new GetShortcutMissionRewardSuccessResult
                {
                    CanReceiveReward = true
                };
                param?.Success?.Invoke(result);
                param?.Complete?.Invoke();
            }
        }

        public override void ShareAppMessage(ShareAppMessageParam param)
        {
            TTSDKLog.Debug(TAG, "Mock ShareAppMessage");
            if (MockSetting.HasFlag(MockModule.Share))
            {
                MockAction.Clear();
                MockAction.Add("ShareAppMessage-成功", () =>
                {
                    param?.Success?.Invoke();
                    param?.Complete?.Invoke();
                });
                MockAction.Add("ShareAppMessage-失败", () =>
                {
                    ErrorInfo error = new ErrorInfo(-1, "Mock share error", "F");
                    param?.Fail?.Invoke(error);
                    param?.Complete?.Invoke();
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Share);
            }
            else
            {
                param?.Success?.Invoke();
                param?.Complete?.Invoke();
            }
        }

        public override void OpenCustomerServicePage(Action<bool> csCallback)
        {
            TTSDKLog.Debug(TAG, "Mock OpenCustomerPage");
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add("CreateShortcut-成功", () =>
                {
                    csCallback?.Invoke(true);
                });
                MockAction.Add("CreateShortcut-失败", () =>
                {
                    csCallback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                csCallback?.Invoke(true);
            }
        }

        public override void OpenCustomerServiceConversation(TTUNBridge param, Action<bool> callback)
        {
            if (param.ContainsKey("type"))
            {
                callback?.Invoke(true);
            }
            else
            {
                callback?.Invoke(false);
            }
        }

        public override void OpenAwemeCustomerService(TTUNBridge options, Action success, Action<int, string> failed)
        {
            TTSDKLog.Debug(TAG, "Mock OpenAwemeCustomerService");

            MockAction.Clear();
            MockAction.Add("OpenAwemeCustomerService-成功", () =>
            {
                success?.Invoke();
            });
            MockAction.Add("OpenAwemeCustomerService-失败", () =>
            {
                failed?.Invoke(-1, "mock failed");
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void OpenAwemeCustomerService(OpenAwemeCustomerServiceParam param)
        {
            TTSDKLog.Debug(TAG, "Mock OpenAwemeCustomerService");

            MockAction.Clear();
            var succ = new OpenAwemeCustomerSuccessResult() { ErrMsg = "success" };
            var fail = new ErrorInfo() { ErrMsg = "test", ErrorCode = -1, ErrorType = ErrorType.U };

            MockAction.Add("OpenAwemeCustomerService-成功", () =>
            {
                param.Success?.Invoke(succ);
            });
            MockAction.Add("OpenAwemeCustomerService-失败", () =>
            {
                param.Fail?.Invoke(fail);
            });

            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override TTVibrateService GetVibrateService()
        {
            return TTVibrateServiceImpl.Instance;
        }

        public override TTCompassManager GetTTCompassManager()
        {
            return TTCompassManagerImpl.Instance;
        }

        public override void IsFollowObbevan(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add($"IsFollowObbevan-关注", () =>
                {
                    callback?.Invoke(true);
                });
                MockAction.Add($"IsFollowObbevan-不关注", () =>
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.FollowObbevan);
            }
            else
            {
                callback?.Invoke(true);
            }
        }

        public override void HasBoundObbevan(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add($"IsBindObbevan-绑定", () =>
                {
                    callback?.Invoke(true);
                });
                MockAction.Add($"IsBindObbevan-未绑定", () =>
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.FollowObbevan);
            }
            else
            {
                callback?.Invoke(false);
            }
        }

        public override void RegisterCommandEvent(Action<string, IList<string>> onCommand)
        {
            if (onCommand != null)
            {
                TTUtils.RegisterCustomOnCommandEvent(onCommand);
            }
        }

        public override TTPayService GetTTPayService()
        {
            if (m_Pay == null)
                m_Pay = new PayMockService();

            return m_Pay;
        }

        public override void ReportAnalytics<T>(string eventName, Dictionary<string, T> param = null)
        {
            TTSDKLog.Debug($"Call ReportAnalytics eventName={eventName}");
        }

        public override bool Save<T>(T serializableObject, string saveName)
        {
#if UNITY_EDITOR
            if (null == serializableObject)
            {
                TTSDKLog.Error(TAG, "serializableObject == null");
                return false;
            }

            try
            {
                var saveFileName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                var bytes = SaveDataFormat.Serialize(serializableObject);

                lock (s_SaveFileLock)
                {
                    var filePath = GetUserDataPath(saveFileName);
                    var store = new LocalSaveFileStore();
                    SaveFileContract.PrepareForRead(store, filePath, WarnMockSaveTransaction);
                    mUserDataSize = -1;
                    var currentTotal = GetUserDataDirSize();
                    var existingLength = store.Exists(filePath) ? store.GetLength(filePath) : 0;
                    var sizeLimit = GetUserDataSizeLimit();
                    long projectedSize;
                    if (!SaveFileContract.TryComputeProjectedSize(
                            currentTotal, existingLength, bytes.Length, sizeLimit, out projectedSize))
                    {
                        TTSDKLog.Error(TAG,
                            "Saving data would exceed the mock user-data limit or the current size could not be " +
                            "verified. Current={0}, existing={1}, incoming={2}, projected={3}, limit={4}.",
                            currentTotal, existingLength, (long)bytes.Length, projectedSize, sizeLimit);
                        return false;
                    }

                    if (!SaveFileContract.TryPublish(store, filePath, bytes, WarnMockSaveTransaction))
                    {
                        return false;
                    }

                    mUserDataSize = projectedSize;
                    TTSDKLog.Info(TAG, "SaveGame to {0}", filePath);
                    return true;
                }
            }
            catch (System.Exception e)
            {
                TTSDKLog.Error(TAG, "Exception when Save data {0}", e.ToString());
            }

            return false;
#endif
            return false;
        }

        public override T LoadSaving<T>(string saveName)
        {
#if UNITY_EDITOR
            try
            {
                var saveFileName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                lock (s_SaveFileLock)
                {
                    var filePath = GetUserDataPath(saveFileName);
                    var store = new LocalSaveFileStore();
                    if (!SaveFileContract.PrepareForRead(store, filePath, WarnMockSaveTransaction))
                    {
                        return default;
                    }

                    var expectedLength = store.GetLength(filePath);
                    var readBytes = File.ReadAllBytes(filePath);
                    if (expectedLength < 1 || readBytes.Length != expectedLength)
                    {
                        TTSDKLog.Warning(TAG,
                            "Unable to read the complete mock save file {0}. Expected={1}, actual={2}.",
                            filePath,
                            expectedLength,
                            (long)readBytes.Length);
                        return default;
                    }

                    var loadedObj = SaveDataFormat.Deserialize<T>(readBytes, out var usesLegacyFormat);
                    if (usesLegacyFormat)
                    {
                        TryRewriteLegacyMockSave(store, filePath, expectedLength, loadedObj);
                    }
                    TTSDKLog.Debug(TAG, "LoadGame from {0}", filePath);
                    return loadedObj;
                }
            }
            catch (System.Exception e)
            {
                TTSDKLog.Warning(TAG, "Exception when Load data {0}", e.ToString());
            }

            return default;
#endif
            return default;
        }

        public override void DeleteSaving<T>(string saveName)
        {
#if UNITY_EDITOR
            try
            {
                var saveFileName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                lock (s_SaveFileLock)
                {
                    var store = new LocalSaveFileStore();
                    SaveFileContract.DeleteArtifacts(
                        store, GetUserDataPath(saveFileName), WarnMockSaveTransaction);
                    mUserDataSize = -1;
                }
            }
            catch (Exception e)
            {
                TTSDKLog.Warning(TAG, "Exception when DeleteSaving {0}", e);
            }
#endif
        }

        private void TryRewriteLegacyMockSave<T>(
            ISaveFileStore store, string filePath, long legacyLength, T value)
        {
            try
            {
                var versionedBytes = SaveDataFormat.Serialize(value);
                mUserDataSize = -1;
                var currentTotal = GetUserDataDirSize();
                var sizeLimit = GetUserDataSizeLimit();
                long projectedSize;
                if (!SaveFileContract.TryComputeProjectedSize(
                        currentTotal, legacyLength, versionedBytes.Length, sizeLimit, out projectedSize))
                {
                    WarnMockSaveTransaction(
                        "Loaded a legacy mock save but deferred its format rewrite because the projected " +
                        "size was rejected.");
                    return;
                }

                if (SaveFileContract.TryPublish(store, filePath, versionedBytes, WarnMockSaveTransaction))
                {
                    mUserDataSize = projectedSize;
                    TTSDKLog.Debug(
                        TAG, "Migrated mock save file {0} to format v{1}.", filePath, SaveDataFormat.Version);
                }
            }
            catch (System.Exception e)
            {
                WarnMockSaveTransaction($"Loaded a legacy mock save but its versioned rewrite failed: {e}");
            }
        }

        private static void WarnMockSaveTransaction(string message)
        {
            TTSDKLog.Warning(TAG, message);
        }

        /// <summary>
        /// 获取存档的根目录
        /// </summary>
        /// <returns></returns>
        private string GetUserDataRoot()
        {
            var path = Application.persistentDataPath;

            //如果不存在目录,则创建目录
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// 获取某个存档的完整路径
        /// </summary>
        /// <param name="saveName"></param>
        /// <returns></returns>
        private string GetUserDataPath(string saveName)
        {
            var rootPath = GetUserDataRoot();
            return $"{rootPath}/{saveName}";
        }

        private long mUserDataSize = -1;

        private long GetUserDataDirSize()
        {
            if (-1 == mUserDataSize)
            {
                var rootPath = GetUserDataRoot();
                var dir = new DirectoryInfo(rootPath);
                var files = dir.GetFiles("*", SearchOption.TopDirectoryOnly);
                long size = 0;
                foreach (var file in files)
                {
                    size += file.Length;
                }

                mUserDataSize = size;
            }

            return mUserDataSize;
        }

        private long GetUserDataSizeLimit()
        {
            return 50L * 1024 * 1024; // 50MB
        }

        public override long GetSavingDiskSize()
        {
            return GetUserDataDirSize();
        }

        public override void ClearAllSavings()
        {
#if UNITY_EDITOR
            lock (s_SaveFileLock)
            {
                var rootPath = GetUserDataRoot();
                var dir = new DirectoryInfo(rootPath);
                var files = dir.GetFiles("*", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    file.Delete();
                }

                mUserDataSize = -1;
            }
#endif
        }

        internal override TTNavigateGame GetNavigateGameModule()
        {
            if (m_Navigate == null)
                m_Navigate = new NavigateGameMock();

            return m_Navigate;
        }

        public override void NavigateToVideoView(string videoId, Action<bool> callback)
        {
            TTSDKLog.Debug(TAG, "navigateToVideoViewInMock");
            if (MockSetting.HasFlag(MockModule.NavigateToVideo))
            {
                MockAction.Clear();
                MockAction.Add("navigate-成功", () =>
                {
                    callback?.Invoke(true);
                });
                MockAction.Add("navigate-未成功", () =>
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                callback?.Invoke(true);
            }
        }

        public override void NavigateToMiniProgram(NavigateToMiniProgramParam param)
        {
        }

        public override void ExitApp(bool showDialog = false, Action<bool> callback = null)
        {
#if UNITY_EDITOR
            Application.Quit();
            callback?.Invoke(true);
#endif
        }

        public override bool RestartMiniProgramSync()
        {
            TTSDKLog.Error("RestartApp not supported in mock env.");
            return false;
        }

        public override TTSystemInfo GetSystemInfo()
        {
#if UNITY_EDITOR
            return new TTSystemInfo();
#else
            return null;
#endif
        }

        public override void StartAccelerometer(OnAccelerometerChanged onAccelerometerChanged, Action<bool, string> statusCallback = null)
        {
            statusCallback?.Invoke(false, "not support");
        }

        public override void StopAccelerometer(Action<bool, string> callback = null)
        {
            callback?.Invoke(false, "not support");
        }

        public override TTGyroscope GetTTGyroscope()
        {
            return TTGyroscopeMock.Instance;
        }

        public override void CallHostMethod(string MethodName, TTUNBridge extra, Action<bool, TTUNBridge> callback = null)
        {
            callback?.Invoke(false, new TTUNBridge { ["errMsg"] = "尚未支持" });
        }

        public override void OpenSchema(TTUNBridge param, Action<bool, string> callback = null)
        {
            callback?.Invoke(false, "{not support}");
        }

        public override void SensitiveWordCheck(string word, Action<bool> checkSuccess, Action<string> checkFail)
        {
            AsyncCallbackContract.Observe(
                () => SensitiveWordCheckAsync(word, checkSuccess, checkFail),
                TAG,
                nameof(SensitiveWordCheck));
        }

        public override void ReplaceSensitiveWords(string word, Action<int, string, TTUNBridge> callback)
        {
            AsyncCallbackContract.Observe(
                () => ReplaceSensitiveWordsAsync(word, callback),
                TAG,
                nameof(ReplaceSensitiveWords));
        }

        private static async System.Threading.Tasks.Task ReplaceSensitiveWordsAsync(
            string word,
            Action<int, string, TTUNBridge> callback)
        {
            const string host = "https://content-audit.example/mgplatform/api/apps/content_audit/text";
            const string aid = "YOUR_AID";
            const string devicePlatform = "Android";
            var url = host + "?aid=" + aid + "&device_platform=" + devicePlatform;

            using (var request = new UnityWebRequest(url, "POST"))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                var requestData = new TTUNBridge
                {
                    ["content"] = word
                };
                var bodyRaw = Encoding.UTF8.GetBytes(requestData.ToJson());
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);

                await request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success || request.downloadHandler == null)
                {
                    callback?.Invoke(-1, "network error", null);
                    return;
                }

                var responseText = request.downloadHandler.text;
                TTSDKLog.Debug("ReplaceSensitiveWords request succeeded");

                var jsonMap = JsonMapper.ToObject(responseText);
                var dataMap = jsonMap.OptGetObject("data", null);
                if (dataMap == null || !dataMap.ContainsKey("audit_result") || !dataMap.ContainsKey("audit_content"))
                {
                    callback?.Invoke(-2, "server error", null);
                    return;
                }

                var auditContent = UnityWebRequest.UnEscapeURL(dataMap.OptGetString("audit_content", ""));
                var retVal = new TTUNBridge
                {
                    ["audit_result"] = dataMap.OptGetInt("audit_result", 0),
                    ["audit_content"] = auditContent
                };
                callback?.Invoke(0, jsonMap.OptGetString("message", ""), retVal);
            }
        }

        private static async System.Threading.Tasks.Task SensitiveWordCheckAsync(
            string word,
            Action<bool> checkSuccess,
            Action<string> checkFail)
        {
            const string aid = "YOUR_AID";
            const string devicePlatform = "Android";
            var requestUrl = "https://content-audit.example/mgplatform/api/apps/content_audit/text?aid=" + aid +
                              "&device_platform=" + devicePlatform;

            using (var request = new UnityWebRequest(requestUrl, "POST"))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                var requestData = new TTUNBridge();
                requestData["content"] = word;
                var bodyRaw = Encoding.UTF8.GetBytes(requestData.ToJson());
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);

                await request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    checkFail?.Invoke("network error");
                }
                else
                {
                    if (request.isDone)
                    {
                        if (request.downloadHandler != null)
                        {
                            var responseText = request.downloadHandler.text;
                            TTSDKLog.Debug("SensitiveWordCheck request succeeded");

                            var jsonMap = JsonMapper.ToObject(responseText);
                            if (null == jsonMap || !jsonMap.ContainsKey("data"))
                            {
                                checkFail?.Invoke("server error");
                                return;
                            }

                            var dataMap = jsonMap["data"];
                            if (null == dataMap || !dataMap.ContainsKey("audit_result"))
                            {
                                checkFail?.Invoke("server error");
                                return;
                            }

                            var result = (int)dataMap["audit_result"];
                            checkSuccess?.Invoke(result != 0);
                        }
                        else
                        {
                            checkFail?.Invoke("network error");
                        }
                    }
                }
            }
        }

        public override TTKeyboard GetTTKeyboard()
        {
            return TTKeyboardMock.Instance;
        }

        public override TTInput GetTTInput()
        {
            return TTInputMock.Instance;
        }

        public override TTInvite GetTTInvite()
        {
            return TTInviteMock.Instance;
        }

        public override TTHostEvent GetTTHostEvent()
        {
            return TTHostEventMock.Instance;
        }

        public override TTAppLifeCycle GetTTAppLifeCycle()
        {
            return TTAppLifeCycleMock.Instance;
        }

        public override TTRank GetTTRank()
        {
            return TTRankMock.Instance;
        }

        public override TTGridGamePanelManager GetTTGridGamePanelManager()
        {
            return TTGridGamePanelManagerMock.Instance;
        }

        public override void GetRoomInfo(Action<bool, TTUNBridge> statusCallback)
        {
            statusCallback?.Invoke(false, new TTUNBridge { ["errMsg"] = "尚未支持" });
        }

        public override TTFileSystemManager GetTTFileSystemManager()
        {
            return TTFileSystemManagerDefault.Instance;
        }

        public override void CleanAllFileCache(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        public override TTUDPSocket CreateUDPSocket()
        {
            throw new NotSupportedException("TT UDP Socket not supported on Unity Editor. Test it with Obbevan App.");
        }

        public override TTPlayerPrefs PlayerPrefs => TTPlayerPrefsMock.Instance;

        public override TTClipboard GetTTClipboard()
        {
            return TTClipboardMock.Instance;
        }

        public override TTGroup GetTTGroup()
        {
            return TTGroupMock.Instance;
        }

        public override TTDeviceMotion GetTTDeviceMotion()
        {
            return TTDeviceMotionMock.Instance;
        }

        public override TTScreenManager GetTTScreenManager()
        {
            return TTScreenManagerMock.Instance;
        }

        public override void TTSendToTAQ(TTUNBridge data)
        {
            TTSDKLog.Debug($"Call TTSendToTAQ");
        }

        public override TTSideBar GetTTSideBarManager()
        {
            return TTSideBarMock.Instance;
        }

        public override TTUNBridge GetMenuButtonLayout()
        {
            TTUNBridge json = new TTUNBridge
            {
                ["width"] = 85,
                ["height"] = 32,
                ["top"] = 6 + (int)(Screen.safeArea.y / (Screen.dpi / 160)),
                ["right"] = (int)(Screen.width / (Screen.dpi / 160) - 8),
                ["bottom"] = 38,
                ["left"] = (int)(Screen.width / (Screen.dpi) * 160 - 8 - 85)
            };
            return json;
        }

        public override TTGoldCoinManager GetTTGoldCoinGameManager()
        {
            return TTGoldCoinManagerImpl.Instance;
        }

        public override void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null)
        {
            TTSDKLog.Debug(TAG, "Mock RequestSubscribeMessage");
            var callbackParam = param ?? new TTRequestSubscribeMessageParam();
            var result = new TTRequestSubscribeMessageResult
            {
                errMsg = "requestSubscribeMessage:ok",
                isSubscribeConfirmed = "accept"
            };
            try
            {
                callbackParam.success?.Invoke(result);
            }
            finally
            {
                callbackParam.complete?.Invoke(result);
            }
        }

        public override TTUNBridge GetAppInfoSync()
        {
            return new TTUNBridge();
        }

        public override void GetSystemFont(Action<Font> callback)
        {
            callback?.Invoke(null);
        }

        public override TTFeedManager GetFeedManager()
        {
            return TTFeedManagerImpl.Instance;
        }

        public override TTLiveManager GetLiveManager()
        {
            return TTLiveManagerImpl.Instance;
        }

        public override TTUpdateManager GetUpdateManager()
        {
            return TTUpdateManagerImpl.Instance;
        }

        public override TTUnionGroupService GetUnionGroupService()
        {
            return TTUnionGroupMock.Instance;
        }

        public override TTNetworkService GetNetworkService()
        {
            return TTNetworkMock.Instance;
        }

        public override TTDeviceManager GetDeviceManager()
        {
            return TTDeviceManagerImpl.Instance;
        }

        public override void ReportEvent(ReportEventParam param)
        {
            TTSDKLog.Debug($"ReportEvent Mock - eventName: {param?.eventName}");
            param?.success?.Invoke();
            param?.complete?.Invoke();
        }

        public override void ReportScene(TTUNBridge data, Action<TTUNBridge> success = null, Action<int, string> failed = null, Action complete = null)
        {
            TTSDKLog.Debug($"reportScene");
            if (success != null)
            {
                success(new TTUNBridge { });
            }
            if (complete != null)
            {
                complete();
            }
        }

        public override TTFeedbackLogManager GetLogManager(GetLogManagerParam param)
        {
            return TTFeedbackLogManagerMock.Instance;
        }

        public override TTRealtimeLogManager GetRealtimeLogManager(GetRealtimeManagerParam param)
        {
            return TTRealtimeLogManagerMock.Instance;
        }

        public override void SetPreferredFramesPerSecond(int fps)
        {
            Application.targetFrameRate = fps;
        }

        public override TTWindowListener GetTTWindowListener()
        {
            return TTWindowListenerMock.Instance;
        }

        public override TTImageFileManager GetTTImageFileManager()
        {
            return TTImageFileManagerMock.Instance;
        }

        public override void OpenFeedback(TTBaseParam param)
        {
            TTSDKLog.Debug(TAG, "Mock OpenFeedback");
            MockAction.Clear();
            MockAction.Add("OpenFeedback-成功", () =>
            {
                param.success?.Invoke(new TTUNBridge("Mock OpenFeedback:ok"));
                param.complete?.Invoke();
            });
            MockAction.Add("OpenFeedback-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("OpenFeedback-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void GetGameClubData(TTGetGameClubDataParam param)
        {
            TTSDKLog.Debug(TAG, "Mock GetGameClubData");
            MockAction.Clear();
            MockAction.Add("GetGameClubData-成功", () =>
            {
                param.success?.Invoke(
                    new TTGetGameClubDataSuccessCallbackResult
                    {
                        data = new TTGetGameClubData
                        {
                            followDate = "20250205",
                            todayCommentCount = 1,
                            todayLikeCount = 2,
                            todayLikePostCount = 3,
                            todaySharePostCount = 4,
                            todayLikePostId = new string[] { "111", "222" }
                        },
                        errMsg = ""
                    }
                );
                param.complete?.Invoke();
            });
            MockAction.Add("GetGameClubData-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("GetGameClubData-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void SetGroupTag(TTSetGroupTagParam param)
        {
            TTSDKLog.Debug(TAG, "Mock SetGroupTag");
            MockAction.Clear();
            MockAction.Add("SetGroupTag-成功", () =>
            {
                param.success?.Invoke(new TTSetGroupTagSuccessCallbackResult
                {
                    isSanboxRequest = true,
                    errMsg = "Mock SetGroupTag:ok"
                });
                param.complete?.Invoke();
            });
            MockAction.Add("SetGroupTag-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("SetGroupTag-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void GetUserGroupTagInfo(TTGetUserGroupTagInfoParam param)
        {
            TTSDKLog.Debug(TAG, "Mock GetUserGroupTagInfo");
            MockAction.Clear();
            MockAction.Add("GetUserGroupTagInfo-成功", () =>
            {
                param.success?.Invoke(new TTGetUserGroupTagSuccessCallbackResult
                {
                    userGroupTags = new TTUserTag[] { },
                    errMsg = "Mock GetUserGroupTagInfo:ok"
                });
                param.complete?.Invoke();
            });
            MockAction.Add("GetUserGroupTagInfo-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("GetUserGroupTagInfo-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void CheckDownloadGameEnabled(TTBaseParam param)
        {
            TTSDKLog.Debug(TAG, "Mock CheckDownloadGameEnabled");
            MockAction.Clear();
            MockAction.Add("CheckDownloadGameEnabled-成功", () =>
            {
                param.success?.Invoke(new TTUNBridge("Mock CheckDownloadGameEnabled:ok"));
                param.complete?.Invoke();
            });
            MockAction.Add("CheckDownloadGameEnabled-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("CheckDownloadGameEnabled-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void DownloadGame(TTBaseParam param)
        {
            TTSDKLog.Debug(TAG, "Mock DownloadGame");
            MockAction.Clear();
            MockAction.Add("DownloadGame-成功", () =>
            {
                param.success?.Invoke(new TTUNBridge("Mock DownloadGame:ok"));
                param.complete?.Invoke();
            });
            MockAction.Add("DownloadGame-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            });
            MockAction.Add("DownloadGame-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void ShowToast(TTShowToastParam param)
        {
            TTSDKLog.Debug(TAG, "Mock ShowToast");
            MockAction.Clear();
            MockAction.Add("ShowToast-成功", () =>
            {
                param.success?.Invoke(new TTShowToastSuccessCallbackResult { errMsg = "Mock ShowToast:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowToast-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowToast-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void HideToast(TTHideToastParam param)
        {
            TTSDKLog.Debug(TAG, "Mock HideToast");
            MockAction.Clear();
            MockAction.Add("HideToast-成功", () =>
            {
                param.success?.Invoke(new GeneralCallbackResult { errMsg = "Mock HideToast:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("HideToast-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("HideToast-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void ShowModal(TTShowModalParam param)
        {
            TTSDKLog.Debug(TAG, "Mock ShowModal");
            MockAction.Clear();
            MockAction.Add("ShowModal-成功", () =>
            {
                param.success?.Invoke(new TTShowModalSuccessCallbackResult { errMsg = "Mock ShowModal:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowModal-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowModal-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void ShowActionSheet(TTShowActionSheetParam param)
        {
            TTSDKLog.Debug(TAG, "Mock ShowActionSheet");
            MockAction.Clear();
            MockAction.Add("ShowActionSheet-成功", () =>
            {
                param.success?.Invoke(new TTShowActionSheetSuccessCallbackResult { errMsg = "Mock ShowActionSheet:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowActionSheet-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowActionSheet-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void ShowLoading(TTShowLoadingParam param)
        {
            TTSDKLog.Debug(TAG, "Mock ShowLoading");
            MockAction.Clear();
            MockAction.Add("ShowLoading-成功", () =>
            {
                param.success?.Invoke(new GeneralCallbackResult { errMsg = "Mock ShowLoading:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowLoading-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("ShowLoading-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override void HideLoading(TTHideLoadingParam param)
        {
            TTSDKLog.Debug(TAG, "Mock HideLoading");
            MockAction.Clear();
            MockAction.Add("HideLoading-成功", () =>
            {
                param.success?.Invoke(new GeneralCallbackResult { errMsg = "Mock HideLoading:ok" });
                param.complete?.Invoke(null);
            });
            MockAction.Add("HideLoading-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke(null);
            });
            MockAction.Add("HideLoading-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            });
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override TTAppManager GetTTApp()
        {
            return TTAppManagerImpl.Instance;
        }

        public override void GetLocation(TTGetLocationParam param)
        {
            param.success?.Invoke(new TTGetLocationSuccessCallbackResult
            {
                latitude = "39.9042",
                longitude = "116.4074",
                city = "Mock",
                speed = 0,
                accuracy = 0,
                altitude = 0,
                verticalAccuracy = 0,
                horizontalAccuracy = 0
            });
            param.complete?.Invoke(null);
        }

        public override void ScanCode(TTScanCodeParam param)
        {
            param.success?.Invoke(new TTScanCodeSuccessCallbackResult
            {
                result = "mock scan code result"
            });
            param.complete?.Invoke(null);
        }

        public override void CheckBalance(TTCheckBalanceParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleCheckBalanceAsync(param),
                    TAG,
                    nameof(CheckBalance));
                return;
            }

            param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
            param.complete?.Invoke(new GeneralCallbackResult());
        }

        private async System.Threading.Tasks.Task HandleCheckBalanceAsync(TTCheckBalanceParam param)
        {
            var checkAmount = param.amount;
            var checkType = param.type;

            var mockPayView = MockPayView.Create(MockPayType.CheckBalance, "查询余额", $"查询金额: {checkAmount}\n币种类型: {checkType}\n\n请选择查询结果：");
            mockPayView.Show();

            var result = await mockPayView.WaitResult();

            if (result == "余额充足")
            {
                param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "余额不足")
            {
                param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = false });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "查询失败")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock CheckBalance Error" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "取消")
            {
                // 用户取消
            }
        }

        public override void Recharge(TTRechargeParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleRechargeAsync(param),
                    TAG,
                    nameof(Recharge));
                return;
            }

            param.success?.Invoke(new GeneralCallbackResult());
            param.complete?.Invoke(new GeneralCallbackResult());
        }

        private async System.Threading.Tasks.Task HandleRechargeAsync(TTRechargeParam param)
        {
            var tierId = param.tier_id;

            var mockPayView = MockPayView.Create(MockPayType.Recharge, "充值", $"充值档位 ID: {tierId}\n\n请选择充值结果：");
            mockPayView.Show();

            var result = await mockPayView.WaitResult();

            if (result == "充值成功")
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "充值失败")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock Recharge Error" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "用户取消")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -2, ErrMsg = "User cancelled" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        public override void Pay(TTPayParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandlePayAsync(param),
                    TAG,
                    nameof(Pay));
                return;
            }

            param.success?.Invoke(new GeneralCallbackResult());
            param.complete?.Invoke(new GeneralCallbackResult());
        }

        private async System.Threading.Tasks.Task HandlePayAsync(TTPayParam param)
        {
            var orderId = param.trade_order_id;

            var mockPayView = MockPayView.Create(MockPayType.Pay, "支付", $"订单号: {orderId}\n\n请选择支付结果：");
            mockPayView.Show();

            var result = await mockPayView.WaitResult();

            if (result == "支付成功")
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "支付失败")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock Pay Error" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "用户取消")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -2, ErrMsg = "User cancelled" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        public override void NavigateToBalance(TTNavigateToBalanceParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleNavigateToBalanceAsync(param),
                    TAG,
                    nameof(NavigateToBalance));
                return;
            }

            param.success?.Invoke(new GeneralCallbackResult());
            param.complete?.Invoke(new GeneralCallbackResult());
        }

        private async System.Threading.Tasks.Task HandleNavigateToBalanceAsync(TTNavigateToBalanceParam param)
        {
            var mockPayView = MockPayView.Create(MockPayType.NavigateToBalance, "跳转到余额页面", "即将跳转到余额页面\n\n请选择跳转结果：");
            mockPayView.Show();

            var result = await mockPayView.WaitResult();

            if (result == "跳转成功")
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "跳转失败")
            {
                param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock NavigateToBalance Error" });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
            else if (result == "取消")
            {
            }
        }

        public override void StartEntranceMission(TTStartEntranceMissionParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>
                {
                    {"任务开始成功", () =>
                    {
                        param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"任务开始失败", () =>
                    {
                        param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock StartEntranceMission Error" });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"关闭", () => { }}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        public override void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>
                {
                    {"领取奖励成功", () =>
                    {
                        param.success?.Invoke(new TTGetEntranceMissionRewardResult());
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"领取奖励失败", () =>
                    {
                        param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock GetEntranceMissionReward Error" });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"关闭", () => { }}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                param.success?.Invoke(new TTGetEntranceMissionRewardResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        public override void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param)
        {
            var callbackParam = param ?? new TTGetRevisitMissionRewardParam();
            Action<TTGetRevisitMissionRewardResult> successAndComplete = result =>
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.success?.Invoke(result),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG,
                    nameof(GetRevisitMissionReward));
            Action<ErrorInfo> failAndComplete = errorInfo =>
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.fail?.Invoke(errorInfo),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG,
                    nameof(GetRevisitMissionReward));

            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>
                {
                    {"复访奖励可领取", () =>
                    {
                        var result = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = true,
                            rewardScene = "REVISIT_EDUCATION",
                            scene = "homepage"
                        };
                        successAndComplete(result);
                    }},
                    {"添加桌面奖励可领取", () =>
                    {
                        var result = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = true,
                            rewardScene = "ADD_TO_DESKTOP",
                            scene = "add_to_desktop"
                        };
                        successAndComplete(result);
                    }},
                    {"无可领取奖励", () =>
                    {
                        var result = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = false
                        };
                        successAndComplete(result);
                    }},
                    {"查询复访奖励失败", () =>
                    {
                        var error = new ErrorInfo(-1, "Mock GetRevisitMissionReward Error", "F");
                        failAndComplete(error);
                    }},
                    {"关闭", () => { }}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                // 默认返回教育复访可领取
                var result = new TTGetRevisitMissionRewardResult
                {
                    canReceiveReward = true,
                    rewardScene = "REVISIT_EDUCATION",
                    scene = "homepage"
                };
                successAndComplete(result);
            }
        }

        public override void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param)
        {
            var callbackParam = param ?? new TTReportMissionRewardGrantedParam();
            TTSDKLog.Debug(TAG, "Mock ReportMissionRewardGranted");
            AsyncCallbackContract.InvokeTerminalAndComplete(
                () => callbackParam.success?.Invoke(new GeneralCallbackResult { errMsg = "reportMissionRewardGranted:ok" }),
                () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                TAG,
                nameof(ReportMissionRewardGranted));
        }

        public override void GetShortcutMissionReward(TTGetShortcutMissionRewardParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>
                {
                    {"领取快捷方式奖励成功", () =>
                    {
                        param.success?.Invoke(new TTGetShortcutMissionRewardResult());
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"领取快捷方式奖励失败", () =>
                    {
                        param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock GetShortcutMissionReward Error" });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"关闭", () => { }}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                param.success?.Invoke(new TTGetShortcutMissionRewardResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }
    }
}
