/*
 * Stands in for the platform API when there is no host. Many calls either answer at once with a
 * fixed success-style result or, when the matching MockSetting flag is on, fill the shared
 * MockAction table with labelled outcomes and hand it to the MockUIUtil panel, so a developer
 * picks which callback fires. Others, such as the toast, modal and feedback calls, always go
 * through the panel. Sub-managers are built lazily and cached in fields, or taken from singleton
 * Instance properties. Save, LoadSaving, DeleteSaving and ClearAllSavings keep data under
 * Application.persistentDataPath and do their file work under one static lock. Save also enforces
 * a 50 MB cap using a cached folder size that the file-changing paths reset to -1. Pay, recharge
 * and balance calls await a MockPayView choice, and the sensitive-word calls post to a content
 * audit endpoint with UnityWebRequest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.Modules.Impl.Ad;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TTSDK.Mock.Pay;

/// <summary>
/// 模拟数据
/// </summary>
namespace TTSDK
{
    /// <summary>
    /// Implements ITTAPI and IMockModule by overriding each API member. ResetUserDataSize shows
    /// that an instance of this class can be the one held in TTSDKInner.API.
    /// </summary>
    internal class TTAPIMock : ITTAPI, IMockModule
    {
        /// <summary>
        /// Log tag given to TTSDKLog and, as the source name, to every AsyncCallbackContract call
        /// in this class.
        /// </summary>
        private static readonly string TAG = "TTAPIMock";

        /// <summary>
        /// Static, so every instance shares it. Save, LoadSaving, DeleteSaving and ClearAllSavings
        /// hold it for their file work, and on those paths the size cache is also read and written
        /// inside it.
        /// </summary>
        private static readonly object s_SaveFileLock = new object();

        /// <summary>
        /// m_adMgr and the manager fields after it start null and are filled by their Get methods
        /// on first call. After that, the same instance is returned every time.
        /// </summary>
        private TTAdManager m_adMgr = null;
        
        private TTGameRecorder m_gameRecorderMgr = null;

        private TTShare m_ShareMgr = null;

        private TTFavorite m_Favorite = null;

        private TTAccount m_Account = null;

        private TTPayService m_Pay = null;

        private NavigateGameMock m_Navigate = null;
        
        private TTRequest m_Request = null;

        private bool m_IsFavor = false;

        /// <summary>
        /// Endpoint used by both sensitive-word calls, which append the same aid and
        /// device_platform query values before posting.
        /// </summary>
        private const string CONTENT_AUDIT_URL = "https://minigame.zijieapi.com/mgplatform/api/apps/content_audit/text";

        /// <summary>
        /// Shared option table for the mock panel. Each method that uses it clears it first,
        /// because Dictionary.Add throws ArgumentException when a label from an earlier call is
        /// still present. After any call it therefore holds only that call's labels.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();
        public Dictionary<string, Action> MockAction => m_MockAction;

        /// <summary>
        /// Cached byte total of everything under the user-data root. A value of -1 means unknown
        /// and makes the next GetUserDataDirSize rescan the folder. Save stores its projected total
        /// here after a successful write, while DeleteSaving, ClearAllSavings and ResetUserDataSize
        /// put it back to -1.
        /// </summary>
        private long mUserDataSize = -1;

        /// <summary>
        /// Initialises the MockUIUtil singleton when the mock is built, ahead of any Show call made
        /// by the methods below.
        /// </summary>
        public TTAPIMock()
        {
            TTSingletonBehaviour<MockUIUtil>.Instance.Init();
        }

        public override void Authorize(string scope, Action<string> success, Action<string, string> fail)
        {

        }

        /// <summary>
        /// Caches GameRecorderMockModule.Instance in m_gameRecorderMgr on first use. A null
        /// Instance leaves the field null, so the next call reads Instance again.
        /// </summary>
        public override TTGameRecorder GetTTGameRecorder()
        {
            if (m_gameRecorderMgr == null) {
                m_gameRecorderMgr = GameRecorderMockModule.Instance;
            }
            return m_gameRecorderMgr;
        }

        public override TTRecorderManager GetTTRecorderManager()
        {
            // There is no lazy creation here. When the implementation singleton has not been set
            // up, the error is logged and callers receive null, so they must check the result.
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
                // Built once per instance. A NativeModuleManager created with a null argument gets
                // the two mock ad modules registered against their JS native interfaces, and
                // AdManagerNew wraps it. Later calls return the cached manager.
                var moduleMgr = new NativeModuleManager(null);
                moduleMgr.Register<
                    IJsNativeRewardedVideoAdModule,
                    TTSDK.Mock.Ad.MockJsRewardedVideoAdModule
                >();

                moduleMgr.Register<
                    IJsNativeInterstitialAdModule,
                    TTSDK.Mock.Ad.MockJsInterstitialAdModule
                >();
                
                m_adMgr = new AdManagerNew(moduleMgr);
            }

            return m_adMgr;
        }

        public override TTShare GetTTShare()
        {
            if (m_ShareMgr == null)
            {
                m_ShareMgr = new ShareMockModule();
            }

            return m_ShareMgr;
        }

        public override TTFavorite GetTTFavorite()
        {
            if (m_Favorite == null)
            {
                m_Favorite = new FavoriteMockModule();
            }

            return m_Favorite;
        }

        public override TTAccount GetAccountManager()
        {
            if (m_Account == null)
            {
                m_Account = new AccountMockModule();
            }
            return m_Account;
        }
        
        public override TTRequest GetTTRequest()
        {
            if (m_Request == null)
            {
                m_Request = new RequestMockModule();
            }
            return m_Request;
        }

        public override void FollowObbeVanUserProfile(Action followCallback, Action<int, string> errCallback, bool showToastTipsIfFailed = true)
        {
            // With the FollowObbevan mock turned on, the developer picks an outcome in the mock
            // panel; with it off, the follow always succeeds at once.
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add(
                    "FollowObbeVanUserProfile-成功",
                    () =>
                    {
                        followCallback?.Invoke();
                    });
                MockAction.Add(
                    "FollowObbeVanUserProfile-取消",
                    () =>
                    {
                        followCallback?.Invoke();
                    });
                // The interpolation inserts the literal 1, so this label and the toast text both
                // end in -1. Choosing it shows a toast only when showToastTipsIfFailed is true,
                // then calls errCallback with code -1.
                MockAction.Add(
                    $"FollowObbeVanUserProfile-失败-{1}",
                    () =>
                    {
                        if (showToastTipsIfFailed)
                        {
                            TTUIManager.ShowToast($"关注失败-{1}");
                        }

                        errCallback?.Invoke(-1, $"关注失败-{1}");
                    }
                );
                // Hands the filled table to the panel under the FollowObbevan module. On this path
                // the method itself invokes no callback, leaving that to whichever entry is
                // chosen.
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.FollowObbevan);
            }
            else
            {
                followCallback?.Invoke();
            }
        }

        /// <summary>
        /// Under the Shortcut flag the panel offers true or false for csCallback. With the flag
        /// off, the shortcut is reported as created.
        /// </summary>
        public override void CreateShortcut(Action<bool> csCallback, bool isShowToastTips)
        {
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add(
                    "CreateShortcut-成功",
                    () =>
                    {
                        csCallback?.Invoke(true);
                    });
                MockAction.Add(
                    "CreateShortcut-失败",
                    () =>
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

        /// <summary>
        /// Same Shortcut-flag switch as CreateShortcut. With the flag off, callers are told the
        /// shortcut already exists.
        /// </summary>
        public override void IsShortcutExist(Action<bool> isExistCallback)
        {
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add(
                    "IsShortcutExist-包含快捷方式",
                    () =>
                    {
                        isExistCallback?.Invoke(true);
                    });
                MockAction.Add(
                    "IsShortcutExist-不包含快捷方式",
                    () =>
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

        /// <summary>
        /// Every outcome, success or failure, calls Complete after its terminal callback. The ?. on
        /// param lets a null param pass without effect. With the flag off, CanReceiveReward is
        /// true.
        /// </summary>
        public override void GetShortcutMissionReward(GetShortcutMissionRewardParam param)
        {
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add(
                    "GetShortcutMissionReward-可领取奖励",
                    () =>
                    {
                        var successResult = new GetShortcutMissionRewardSuccessResult { CanReceiveReward = true };
                        param?.Success?.Invoke(successResult);
                        param?.Complete?.Invoke();
                    });
                MockAction.Add(
                    "GetShortcutMissionReward-不可领取奖励",
                    () =>
                    {
                        var successResult = new GetShortcutMissionRewardSuccessResult { CanReceiveReward = false };
                        param?.Success?.Invoke(successResult);
                        param?.Complete?.Invoke();
                    });
                MockAction.Add(
                    "GetShortcutMissionReward-失败",
                    () =>
                    {
                        var errorInfo = new ErrorInfo(-1, "Mock error", "F");
                        param?.Fail?.Invoke(errorInfo);
                        param?.Complete?.Invoke();
                    });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
            }
            else
            {
                var mockResult = new GetShortcutMissionRewardSuccessResult { CanReceiveReward = true };
                param?.Success?.Invoke(mockResult);
                param?.Complete?.Invoke();
            }
        }

        /// <summary>
        /// Success and failure both end with Complete; failure reports code -1 with the message
        /// Mock share error. With the Share flag off, Success and Complete fire at once.
        /// </summary>
        public override void ShareAppMessage(ShareAppMessageParam param)
        {
            if (MockSetting.HasFlag(MockModule.Share))
            {
                MockAction.Clear();
                MockAction.Add(
                    "ShareAppMessage-成功",
                    () =>
                    {
                        param?.Success?.Invoke();
                        param?.Complete?.Invoke();
                    });
                MockAction.Add(
                    "ShareAppMessage-失败",
                    () =>
                    {
                        var errorInfo = new ErrorInfo(-1, "Mock share error", "F");
                        param?.Fail?.Invoke(errorInfo);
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

        /// <summary>
        /// Under the Shortcut flag the panel decides between true and false for csCallback.
        /// Otherwise true is passed immediately.
        /// </summary>
        public override void OpenCustomerServicePage(Action<bool> csCallback)
        {
            if (MockSetting.HasFlag(MockModule.Shortcut))
            {
                MockAction.Clear();
                MockAction.Add(
                    "CreateShortcut-成功",
                    () =>
                    {
                        csCallback?.Invoke(true);
                    });
                MockAction.Add(
                    "CreateShortcut-失败",
                    () =>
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

        /// <summary>
        /// Decides from the presence of the type key alone: any value under type yields true, and a
        /// param without it yields false. No panel is shown.
        /// </summary>
        public override void OpenCustomerServiceConversation(JsonData param, Action<bool> callback)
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

        /// <summary>
        /// There is no MockSetting check, so this overload always shows the panel. Its failure
        /// option passes -1 and mock failed to the failed callback.
        /// </summary>
        public override void OpenAwemeCustomerService(JsonData options, Action success, Action<int, string> failed)
        {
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

        /// <summary>
        /// The success and error objects are built once, before the options are added, so whichever
        /// option is chosen receives these same instances. Neither option calls a complete
        /// callback. param is dereferenced inside the options, so it must be non-null by the time
        /// one runs.
        /// </summary>
        public override void OpenAwemeCustomerService(OpenAwemeCustomerServiceParam param)
        {
            MockAction.Clear();
            var succ = new OpenAwemeCustomerSuccessResult
            {
                ErrMsg = "success",
            };
            var fail = new ErrorInfo
            {
                ErrMsg = "test",
                ErrorCode = -1,
                ErrorType = ErrorType.U
            };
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

        /// <summary>
        /// Under FollowObbevan the panel chooses true or false. With the flag off, the user is
        /// reported as following.
        /// </summary>
        public override void IsFollowObbevan(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add(
                    "IsFollowObbevan-关注",
                    () =>
                    {
                        callback?.Invoke(true);
                    });
                MockAction.Add(
                    "IsFollowObbevan-不关注",
                    () =>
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

        /// <summary>
        /// With the mock off, the account is always reported as not bound, unlike IsFollowObbevan
        /// which defaults to true.
        /// </summary>
        public override void HasBoundObbevan(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.FollowObbevan))
            {
                MockAction.Clear();
                MockAction.Add(
                    "IsBindObbevan-绑定",
                    () =>
                    {
                        callback?.Invoke(true);
                    });
                MockAction.Add(
                    "IsBindObbevan-未绑定",
                    () =>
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

        /// <summary>
        /// A null handler is ignored. Any other handler is passed to
        /// TTUtils.RegisterCustomOnCommandEvent, once per call.
        /// </summary>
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
            {
                m_Pay = new PayMockService();
            }
            return m_Pay;
        }

        public override void ReportAnalytics<T>(string eventName, Dictionary<string, T> param = null)
        {
        }

        /// <summary>
        /// Writes one save slot. The slot name comes from SaveFileContract.ResolveSaveName for T
        /// and saveName, and the object is serialised before the lock is taken. The size check,
        /// publish and cache update all happen under s_SaveFileLock. Returns false on a null
        /// object, a rejected projected size, a failed publish or any exception; Save logs each of
        /// these itself except the failed publish.
        /// </summary>
        public override bool Save<T>(T serializableObject, string saveName)
        {
            if (serializableObject == null)
            {
                TTSDKLog.Error(TAG, "serializableObject == null");
                return false;
            }

            try
            {
                // Resolving and serialising outside the lock keeps that work out of the critical
                // section. An exception from either lands in the catch and returns false.
                var typeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                var payload = SaveDataFormat.Serialize(serializableObject);

                lock (s_SaveFileLock)
                {
                    var filePath = GetUserDataPath(typeName);
                    var fileStore = new LocalSaveFileStore();
                    // Runs the contract's read preparation on the slot path before any length is
                    // taken. Save proceeds whatever it returns, whereas LoadSaving uses the same
                    // call as its gate.
                    SaveFileContract.PrepareForRead(fileStore, filePath, WarnMockSaveTransaction);

                    // Clearing the cache first forces GetUserDataDirSize to rescan the whole
                    // folder, so the limit check starts from the bytes actually on disk rather
                    // than a stale total.
                    mUserDataSize = -1;
                    var currentSize = GetUserDataDirSize();
                    // The existing slot length is passed alongside the incoming payload length. A
                    // slot that does not exist yet counts as 0.
                    var existingSize = fileStore.Exists(filePath) ? fileStore.GetLength(filePath) : 0L;
                    // The limit is 52,428,800 bytes (50 × 1024 × 1024), taken from
                    // GetUserDataSizeLimit.
                    var byteLimit = GetUserDataSizeLimit();
                    // When the contract rejects the projection, all five figures are logged and
                    // nothing is written. The cache keeps the total just scanned, not a
                    // projection.
                    if (!SaveFileContract.TryComputeProjectedSize(
                            currentSize, existingSize, payload.Length, byteLimit, out var projectedSize))
                    {
                        TTSDKLog.Error(
                            TAG,
                            "Saving data would exceed the mock user-data limit or the current size could not be verified. Current={0}, existing={1}, incoming={2}, projected={3}, limit={4}.",
                            currentSize, existingSize, (long)payload.Length, projectedSize, byteLimit);
                        return false;
                    }

                    // A failed publish returns false without a log line of its own here; any
                    // message comes through WarnMockSaveTransaction. The cache again keeps the
                    // scanned total.
                    if (!SaveFileContract.TryPublish(fileStore, filePath, payload, WarnMockSaveTransaction))
                    {
                        return false;
                    }

                    // After a successful publish the projected total becomes the cached size,
                    // sparing the next size query a directory scan.
                    mUserDataSize = projectedSize;
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, including I/O errors from the directory scan or the publish, is
                // logged with its full text and turned into false.
                TTSDKLog.Error(TAG, "Exception when Save data {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads one save slot under the same lock as Save. Returns default(T) when preparation
        /// fails, when the store reports a length below 1, or when the count of bytes read differs
        /// from that length. Any exception is swallowed without logging and also gives default(T).
        /// </summary>
        public override T LoadSaving<T>(string saveName)
        {
            try
            {
                var typeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);

                lock (s_SaveFileLock)
                {
                    var filePath = GetUserDataPath(typeName);
                    var fileStore = new LocalSaveFileStore();
                    // A false result from the contract ends the load with default(T) before the
                    // file is opened.
                    if (!SaveFileContract.PrepareForRead(fileStore, filePath, WarnMockSaveTransaction))
                    {
                        return default;
                    }

                    // The length comes from the store and the bytes straight from
                    // File.ReadAllBytes, and the two must agree. For example, a store length of
                    // 120 with 120 bytes read passes, while a length of 0, or 120 against 118
                    // bytes read, returns default.
                    var encodedLength = fileStore.GetLength(filePath);
                    var bytes = File.ReadAllBytes(filePath);
                    if (encodedLength < 1 || bytes.Length != encodedLength)
                    {
                        return default;
                    }

                    // Deserialize also reports whether the bytes were in the legacy layout, and
                    // only then is a rewrite attempted. The decoded value is returned whether or
                    // not that rewrite succeeds.
                    var result = SaveDataFormat.Deserialize<T>(bytes, out var isLegacy);
                    if (isLegacy)
                    {
                        TryRewriteLegacyMockSave(fileStore, filePath, encodedLength, result);
                    }

                    return result;
                }
            }
            catch (Exception)
            {
                // Unlike Save, a load failure leaves no log entry; callers only see default(T),
                // which for a reference type is null and for a number is 0.
                return default;
            }
        }

        /// <summary>
        /// Removes the slot's files through the contract under the lock and drops the size cache.
        /// Exceptions are swallowed, so the caller receives no result either way.
        /// </summary>
        public override void DeleteSaving<T>(string saveName)
        {
            try
            {
                var typeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                lock (s_SaveFileLock)
                {
                    SaveFileContract.DeleteArtifacts(
                        new LocalSaveFileStore(), GetUserDataPath(typeName), WarnMockSaveTransaction);
                    mUserDataSize = -1;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Re-serialises a value just read from a legacy file and publishes it in the current
        /// format. It runs inside LoadSaving's lock, so it takes none itself, and it does not let
        /// exceptions escape. A rejected size skips the publish, so a later load tries again, and
        /// an exception only produces a warning.
        /// </summary>
        private void TryRewriteLegacyMockSave<T>(
            ISaveFileStore store, string filePath, long legacyLength, T value)
        {
            try
            {
                var rewrittenPayload = SaveDataFormat.Serialize(value);
                mUserDataSize = -1;
                var currentSize = GetUserDataDirSize();
                var byteLimit = GetUserDataSizeLimit();
                // The legacy file's length is passed as the existing size, in the same way Save
                // passes the current slot length.
                if (!SaveFileContract.TryComputeProjectedSize(
                        currentSize, legacyLength, rewrittenPayload.Length, byteLimit,
                        out var projectedSize))
                {
                    WarnMockSaveTransaction(
                        "Loaded a legacy mock save but deferred its format rewrite because the projected size was rejected.");
                    return;
                }

                if (SaveFileContract.TryPublish(
                        store, filePath, rewrittenPayload, WarnMockSaveTransaction))
                {
                    // Only a successful publish updates the cache; otherwise it keeps the total
                    // scanned just above.
                    mUserDataSize = projectedSize;
                }
            }
            catch (Exception e)
            {
                WarnMockSaveTransaction(
                    "Loaded a legacy mock save but its versioned rewrite failed: " + e);
            }
        }

        /// <summary>
        /// Warning callback passed into every SaveFileContract call in this class and used by the
        /// legacy rewrite for its own messages.
        /// </summary>
        private static void WarnMockSaveTransaction(string message)
        {
        }

        /// <summary>
        /// The root for all mock save data is Application.persistentDataPath, created on demand.
        /// Every save path, the size scan and ClearAllSavings start from here.
        /// </summary>
        private string GetUserDataRoot()
        {
            var persistentDataPath = Application.persistentDataPath;
            if (Directory.Exists(persistentDataPath) == false)
            {
                // 如果不存在，则创建
                Directory.CreateDirectory(persistentDataPath);
            }

            return persistentDataPath;
        }

        /// <summary>
        /// Joins the root and the resolved slot name with a forward slash, giving for example
        /// root/MySave.
        /// </summary>
        private string GetUserDataPath(string saveName)
        {
            var persistentDataPath = GetUserDataRoot();
            return $"{persistentDataPath}/{saveName}";
        }

        /// <summary>
        /// Returns the cached total when it is not -1; otherwise it sums the length of every file
        /// under the root, subfolders included, and caches the result. The total counts any file
        /// there, not only saves: a 100-byte save beside a 250-byte cache file gives 350.
        /// </summary>
        private long GetUserDataDirSize()
        {
            if (-1 == mUserDataSize)
            {
                var userDataFolder = GetUserDataRoot();
                DirectoryInfo folder = new DirectoryInfo(userDataFolder);
                long totalSize = 0;

                // 获取文件夹中的所有文件（包括子文件夹）
                foreach (var file in folder.GetFiles("*", System.IO.SearchOption.AllDirectories))
                {
                    // 累加每个文件的大小
                    totalSize += file.Length;
                }

                mUserDataSize = totalSize;
            }

            return mUserDataSize;
        }

        /// <summary>
        /// For code outside Save that changes files in this folder (file manager, audio cache).
        /// </summary>
        internal static void ResetUserDataSize()
        {
            // Static entry that lets other code drop the cached size. It does nothing unless the
            // container is initialised and the active API is this mock, and it writes the field
            // without taking s_SaveFileLock.
            if (TTSDKInner.ContainerInited && TTSDKInner.API is TTAPIMock mock)
            {
                mock.mUserDataSize = -1;
            }
        }

        /// <summary>
        /// The 50 MB cap is 52,428,800 bytes, which fits in int arithmetic before being widened to
        /// long on return.
        /// </summary>
        private long GetUserDataSizeLimit()
        {
            return 50 * 1024 * 1024; // 50MB
        }

        /// <summary>
        /// Reports the cached size, scanning only when the cache is -1. This read does not take
        /// s_SaveFileLock.
        /// </summary>
        public override long GetSavingDiskSize()
        {
            return GetUserDataDirSize();
        }

        /// <summary>
        /// Deletes every file under the persistent data root while holding the save lock, including
        /// files written by other code. Folders are left in place, and the cache is reset so the
        /// next size query rescans.
        /// </summary>
        public override void ClearAllSavings()
        {
            var userDataFolder = GetUserDataRoot();

            lock (s_SaveFileLock)
            {
                DirectoryInfo folder = new DirectoryInfo(userDataFolder);
                // 获取文件夹中的所有文件（包括子文件夹）
                foreach (var file in folder.GetFiles("*", SearchOption.AllDirectories))
                {
                    file.Delete();
                }

                mUserDataSize = -1;
            }
        }

        internal override TTNavigateGame GetNavigateGameModule()
        {
            if (m_Navigate == null)
            {
                m_Navigate = new NavigateGameMock();
            }

            return m_Navigate;
        }

        /// <summary>
        /// 跳转游戏视频视图
        /// </summary>
        /// <param name="videoId"></param>
        public override void NavigateToVideoView(string videoId, Action<bool> callback)
        {
            // With the NavigateToVideo flag set, the panel chooses true or false for callback.
            // With it off, true is passed at once.
            if (MockSetting.HasFlag(MockModule.NavigateToVideo))
            {
                MockAction.Clear();
                MockAction.Add(
                    "navigate-成功",
                    () =>
                    {
                        callback?.Invoke(true);
                    });

                MockAction.Add(
                    "navigate-未成功",
                    () =>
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

        /// <summary>
        /// Application.Quit runs first and the callback is invoked afterwards with true. In the
        /// Unity Editor, Quit has no effect, so the callback fires and play continues.
        /// </summary>
        public override void ExitApp(bool showDialog = false, Action<bool> callback = null)
        {
            Application.Quit();
            callback?.Invoke(true);
        }

        /// <summary>
        /// Always reports failure: it logs an error and returns false.
        /// </summary>
        public override bool RestartMiniProgramSync()
        {
            TTSDKLog.Error("RestartApp not supported in mock env.");
            return false;
        }

        /// <summary>
        /// Returns a freshly constructed TTSystemInfo holding that type's default values.
        /// </summary>
        public override TTSystemInfo GetSystemInfo()
        {
            return new TTSystemInfo();
        }

        /// <summary>
        /// The accelerometer is unavailable in the mock. Start and stop both report false with not
        /// support, and the change handler is not stored or called.
        /// </summary>
        public override void StartAccelerometer(
            OnAccelerometerChanged onAccelerometerChanged, Action<bool, string> statusCallback = null)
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

        /// <summary>
        /// Every host method call fails with an errMsg object, whatever MethodName and extra
        /// contain.
        /// </summary>
        public override void CallHostMethod(string MethodName, JsonData extra, Action<bool, JsonData> callback = null)
        {
            callback?.Invoke(false, new JsonData { ["errMsg"] = "尚未支持" });
        }

        public override void OpenSchema(JsonData param, Action<bool, string> callback = null)
        {
            callback?.Invoke(false, "{not support}");
        }

        /// <summary>
        /// Starts the request as a Task through AsyncCallbackContract.Observe under the name
        /// SensitiveWordCheck. This method returns before the response arrives, and the callbacks
        /// fire later.
        /// </summary>
        public override void SensitiveWordCheck(string word, Action<bool> checkSuccess, Action<string> checkFail)
        {
            AsyncCallbackContract.Observe(
                () => SensitiveWordCheckAsync(word, checkSuccess, checkFail), TAG, "SensitiveWordCheck");
        }

        /// <summary>
        /// Posts the word as a UTF-8 JSON body holding a single content field and maps the reply
        /// onto the two callbacks. A failed transfer gives network error, and a reply without data
        /// or data.audit_result gives server error. Otherwise checkSuccess receives true for any
        /// nonzero audit_result, so 1 gives true and 0 gives false.
        /// </summary>
        static async Task SensitiveWordCheckAsync(string word, Action<bool> checkSuccess, Action<string> checkFail)
        {
            // The query values are fixed strings, not read from the running device.
            var aid = "1128";
            var osName = "Android";
            var url = $"{CONTENT_AUDIT_URL}?aid={aid}&device_platform={osName}";

            using (var request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                var data = new JsonData();
                data["content"] = word;
                var bytes = Encoding.UTF8.GetBytes(data.ToJson());
                request.uploadHandler = new UploadHandlerRaw(bytes);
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
                            var jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                            if (jsonData == null || !jsonData.ContainsKey("data"))
                            {
                                checkFail?.Invoke("server error");
                                return;
                            }

                            var dataTmp = jsonData["data"];

                            if (dataTmp == null || !dataTmp.ContainsKey("audit_result"))
                            {
                                checkFail?.Invoke("server error");
                                return;
                            }

                            int auditResult = (int)dataTmp["audit_result"];

                            checkSuccess?.Invoke(auditResult != 0);
                        }
                        else
                        {
                            checkFail?.Invoke("network error");
                        }
                    }
                }
            }
        }

        public override void ReplaceSensitiveWords(string word, Action<int, string, JsonData> callback)
        {
            AsyncCallbackContract.Observe(
                () => ReplaceSensitiveWordsAsync(word, callback), TAG, "ReplaceSensitiveWords");
        }

        /// <summary>
        /// Sends the same request as SensitiveWordCheckAsync but reports through a status code. It
        /// gives -1 with network error when the transfer fails or there is no download handler, and
        /// -2 with server error when data, audit_result or audit_content is missing. Otherwise it
        /// gives 0 with the reply's message and a new JsonData holding audit_result and the
        /// unescaped audit_content.
        /// </summary>
        static async Task ReplaceSensitiveWordsAsync(string word, Action<int, string, JsonData> callback)
        {
            var url = CONTENT_AUDIT_URL + "?aid=1128&device_platform=Android";

            using (var request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST))
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                var data = new JsonData { ["content"] = word };
                var bytes = Encoding.UTF8.GetBytes(data.ToJson());
                request.uploadHandler = new UploadHandlerRaw(bytes);
                await request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success || request.downloadHandler == null)
                {
                    callback?.Invoke(-1, "network error", null);
                    return;
                }

                var responseData = JsonMapper.ToObject(request.downloadHandler.text);
                var dataJson = responseData.OptGetObject("data", null);
                if (dataJson == null ||
                    !dataJson.ContainsKey("audit_result") ||
                    !dataJson.ContainsKey("audit_content"))
                {
                    callback?.Invoke(-2, "server error", null);
                    return;
                }

                // audit_content is URL-unescaped before it is returned, so a%20b comes back as a
                // b.
                var replacedWord = UnityWebRequest.UnEscapeURL(dataJson.OptGetString("audit_content", ""));
                var result = new JsonData
                {
                    ["audit_result"] = dataJson.OptGetInt("audit_result", 0),
                    ["audit_content"] = replacedWord
                };
                callback?.Invoke(0, responseData.OptGetString("message", ""), result);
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

        public override void GetRoomInfo(Action<bool, JsonData> statusCallback)
        {
            statusCallback?.Invoke(false, new JsonData { ["errMsg"] = "尚未支持" });
        }
               

        public override TTFileSystemManager GetTTFileSystemManager()
        {
            return TTFileSystemManagerDefault.Instance;
        }

        public override void CleanAllFileCache(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        /// <summary>
        /// Throws NotSupportedException instead of returning a socket, so callers running against
        /// the mock must catch it.
        /// </summary>
        public override TTUDPSocket CreateUDPSocket()
        {
            throw new NotSupportedException("TT UDP Socket not supported on Unity Editor. Test it with Obbevan App.");
        }

        public override TTPlayerPrefs PlayerPrefs
        {
            get
            {
                return TTPlayerPrefsMock.Instance;
            }
        }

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

        public override void TTSendToTAQ(JsonData data)
        {
        }

        public override TTSideBar GetTTSideBarManager()
        {
            return TTSideBarMock.Instance;
        }

        /// <summary>
        /// Approximates the menu button in density-independent units by dividing pixels by dpi/160.
        /// With Screen.width 1080, dpi 480 and safeArea.y 0: top = 6, right = 1080/3 − 8 = 352,
        /// left = 2.25 × 160 − 93 = 267 and bottom = 38. Width and height stay fixed at 85 and 32.
        /// </summary>
        public override JsonData GetMenuButtonLayout()
        {
            return new JsonData
            {
                ["width"] = 85,
                ["height"] = 32,
                // 按钮上边界到 statusBarHeight 的距离
                ["top"] = 6 + (int)(Screen.safeArea.y / (Screen.dpi / 160)),

                ["right"] = (int)(Screen.width / (Screen.dpi / 160) - 8),
                ["bottom"] = 32 + 6,

                ["left"] = (int)((Screen.width / Screen.dpi) * 160 - 8 - 85),
            };
        }
         
        public override TTGoldCoinManager GetTTGoldCoinGameManager()
        {
            return TTGoldCoinManagerImpl.Instance;
        }

        /// <summary>
        /// A null param is replaced by an empty one, so the callbacks below need no null check.
        /// Success gets an accepted result, and complete receives the same object in a finally
        /// block, so it still runs if success throws.
        /// </summary>
        public override void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null)
        {
            TTRequestSubscribeMessageParam callbackParam = param ?? new TTRequestSubscribeMessageParam();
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

        /// <summary>
        /// No app info exists in the mock, so callers get an empty JsonData rather than null.
        /// </summary>
        public override JsonData GetAppInfoSync()
        {
            return new JsonData();
        }
        /// <summary>
        /// The font callback always receives null, so callers must handle a missing font.
        /// </summary>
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

        /// <summary>
        /// Reports success and completion immediately; a null param is skipped by the ?. operators.
        /// </summary>
        public override void ReportEvent(ReportEventParam param)
        {
            param?.success?.Invoke();
            param?.complete?.Invoke();
        }

        /// <summary>
        /// data is not sent anywhere. success gets an empty JsonData and complete follows; failed
        /// is not called.
        /// </summary>
        public override void ReportScene(
            JsonData data, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null)
        {
            success?.Invoke(new JsonData());
            complete?.Invoke();
        }

        public override TTFeedbackLogManager GetLogManager(GetLogManagerParam param)
        {
            return TTFeedbackLogManagerMock.Instance;
        }

        public override TTRealtimeLogManager GetRealtimeLogManager(GetRealtimeManagerParam param)
        {
            return TTRealtimeLogManagerMock.Instance;
        }

        /// <summary>
        /// Passes fps straight to Application.targetFrameRate, where Unity treats -1 as the
        /// platform's default rate.
        /// </summary>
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

        /// <summary>
        /// Always shows the panel, whatever MockSetting holds. Success passes a JsonData string,
        /// and failure passes code -1 with type string U. The timeout option also fails with -1,
        /// but with message timeout and type F. Every option calls complete after its terminal
        /// callback.
        /// </summary>
        public override void OpenFeedback(TTBaseParam param)
        {
            MockAction.Clear();
            MockAction.Add("OpenFeedback-成功", () =>
            {
                param.success?.Invoke(new JsonData("Mock OpenFeedback:ok"));
                param.complete?.Invoke();
            });

            MockAction.Add("OpenFeedback-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add(
                "OpenFeedback-超时",
                () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                    param.complete?.Invoke();
                }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Success returns a fixed sample with counts 1 to 4 and two post ids. Failure and timeout
        /// follow the same pattern as OpenFeedback.
        /// </summary>
        public override void GetGameClubData(TTGetGameClubDataParam param)
        {
            MockAction.Clear();
            MockAction.Add("GetGameClubData-成功", () =>
            {
                param.success?.Invoke(new TTGetGameClubDataSuccessCallbackResult { data = new TTGetGameClubData { followDate = "20250205", todayCommentCount = 1, todayLikeCount = 2, todayLikePostCount = 3, todaySharePostCount = 4, todayLikePostId = new string[] { "111", "222" } }, errMsg = "", });
                param.complete?.Invoke();
            });

            MockAction.Add("GetGameClubData-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add("GetGameClubData-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Success reports isSanboxRequest as true. The remaining options use the same three-way
        /// pattern as OpenFeedback.
        /// </summary>
        public override void SetGroupTag(TTSetGroupTagParam param)
        {
            MockAction.Clear();
            MockAction.Add("SetGroupTag-成功", () =>
            {
                param.success?.Invoke(new TTSetGroupTagSuccessCallbackResult { isSanboxRequest = true, errMsg = "Mock SetGroupTag:ok" });
                param.complete?.Invoke();
            });

            MockAction.Add("SetGroupTag-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add("SetGroupTag-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Success carries an empty tag array rather than null, so callers can iterate it directly.
        /// </summary>
        public override void GetUserGroupTagInfo(TTGetUserGroupTagInfoParam param)
        {
            MockAction.Clear();
            MockAction.Add("GetUserGroupTagInfo-成功", () =>
            {
                param.success?.Invoke(new TTGetUserGroupTagSuccessCallbackResult { userGroupTags = new TTUserTag[] { }, errMsg = "Mock GetUserGroupTagInfo:ok" });
                param.complete?.Invoke();
            });

            MockAction.Add("GetUserGroupTagInfo-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add("GetUserGroupTagInfo-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Same three options as OpenFeedback, with success passing a JsonData string.
        /// </summary>
        public override void CheckDownloadGameEnabled(TTBaseParam param)
        {
            MockAction.Clear();
            MockAction.Add("CheckDownloadGameEnabled-成功", () =>
            {
                param.success?.Invoke(new JsonData("Mock CheckDownloadGameEnabled:ok"));
                param.complete?.Invoke();
            });

            MockAction.Add("CheckDownloadGameEnabled-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add("CheckDownloadGameEnabled-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Nothing is downloaded; the chosen option only drives the callbacks, each ending with
        /// complete.
        /// </summary>
        public override void DownloadGame(TTBaseParam param)
        {
            MockAction.Clear();
            MockAction.Add("DownloadGame-成功", () =>
            {
                param.success?.Invoke(new JsonData("Mock DownloadGame:ok"));
                param.complete?.Invoke();
            });

            MockAction.Add("DownloadGame-失败", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "mock fail", "U"));
                param.complete?.Invoke();
            }
            );

            MockAction.Add("DownloadGame-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke();
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// The toast is not drawn here. The panel picks the outcome, and complete receives null on
        /// every path.
        /// </summary>
        public override void ShowToast(TTShowToastParam param)
        {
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
            }
            );

            MockAction.Add("ShowToast-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Same shape as ShowToast, with success passing a GeneralCallbackResult and complete
        /// receiving null.
        /// </summary>
        public override void HideToast(TTHideToastParam param)
        {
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
            }
            );

            MockAction.Add("HideToast-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// No dialog is drawn. Success returns a result carrying only errMsg, and complete receives
        /// null after every option.
        /// </summary>
        public override void ShowModal(TTShowModalParam param)
        {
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
            }
            );

            MockAction.Add("ShowModal-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Same three options. Success returns a result carrying only errMsg, with no selected
        /// index set here.
        /// </summary>
        public override void ShowActionSheet(TTShowActionSheetParam param)
        {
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
            }
            );

            MockAction.Add("ShowActionSheet-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Same shape as HideToast. No loading overlay appears; only the callbacks run.
        /// </summary>
        public override void ShowLoading(TTShowLoadingParam param)
        {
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
            }
            );

            MockAction.Add("ShowLoading-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        /// <summary>
        /// Mirrors ShowLoading: each option ends with complete(null) after its terminal callback.
        /// </summary>
        public override void HideLoading(TTHideLoadingParam param)
        {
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
            }
            );

            MockAction.Add("HideLoading-超时", () =>
            {
                param.fail?.Invoke(new ErrorInfo(-1, "timeout", "F"));
                param.complete?.Invoke(null);
            }
            );
            TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Shortcut);
        }

        public override TTAppManager GetTTApp()
        {
            return TTAppManagerImpl.Instance;
        }

        /// <summary>
        /// Succeeds synchronously with fixed coordinate strings, city Mock, and every speed and
        /// accuracy field at 0. fail is not called, and complete gets null.
        /// </summary>
        public override void GetLocation(TTGetLocationParam param)
        {
            param.success?.Invoke(new TTGetLocationSuccessCallbackResult
            {
                latitude = "39.9042",
                longitude = "116.4074",
                city = "Mock",
                speed = 0.0,
                accuracy = 0.0,
                altitude = 0.0,
                verticalAccuracy = 0.0,
                horizontalAccuracy = 0.0
            });
            param.complete?.Invoke(null);
        }

        /// <summary>
        /// Succeeds at once with a fixed result string, then calls complete with null; no scanner
        /// is involved.
        /// </summary>
        public override void ScanCode(TTScanCodeParam param)
        {
            param.success?.Invoke(new TTScanCodeSuccessCallbackResult
            {
                result = "mock scan code result"
            });
            param.complete?.Invoke(null);
        }

        /// <summary>
        /// With the Pay flag set, the outcome comes from an awaited MockPayView, observed as a task
        /// named CheckBalance. Otherwise the balance is reported as sufficient immediately.
        /// </summary>
        public override void CheckBalance(TTCheckBalanceParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleCheckBalanceAsync(param), TAG, "CheckBalance");
            }
            else
            {
                param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// Matches the view's returned string against its button labels. 余额充足 gives is_sufficient
        /// true, 余额不足 gives false, and 查询失败 calls fail with -1. 取消 or any unmatched string ends
        /// without calling success, fail or complete.
        /// </summary>
        private async Task HandleCheckBalanceAsync(TTCheckBalanceParam param)
        {
            var amount = param.amount;
            var type = param.type;
            
            var mockView = MockPayView.Create(
                MockPayType.CheckBalance,
                "查询余额",
                $"查询金额: {amount}\n币种类型: {type}\n\n请选择查询结果："
            );
            mockView.Show();
            
            var result = await mockView.WaitResult();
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
                // 什么都不做
            }
        }

        /// <summary>
        /// Same flag switch as CheckBalance. With Pay off, the recharge succeeds at once, followed
        /// by complete.
        /// </summary>
        public override void Recharge(TTRechargeParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleRechargeAsync(param), TAG, "Recharge");
            }
            else
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// 用户取消 is reported as fail code -2 with User cancelled, distinct from code -1 for a failed
        /// recharge. An unmatched string invokes nothing.
        /// </summary>
        private async Task HandleRechargeAsync(TTRechargeParam param)
        {
            var tierId = param.tier_id;
            
            var mockView = MockPayView.Create(
                MockPayType.Recharge,
                "充值",
                $"充值档位 ID: {tierId}\n\n请选择充值结果："
            );
            mockView.Show();
            
            var result = await mockView.WaitResult();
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

        /// <summary>
        /// Same flag switch again. With Pay off, the payment succeeds and completes immediately.
        /// </summary>
        public override void Pay(TTPayParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandlePayAsync(param), TAG, "Pay");
            }
            else
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// The order id only appears in the prompt text. Results map like Recharge: success, -1 for
        /// failure, -2 for user cancel, and nothing for other strings.
        /// </summary>
        private async Task HandlePayAsync(TTPayParam param)
        {
            var orderId = param.trade_order_id;
            
            var mockView = MockPayView.Create(
                MockPayType.Pay,
                "支付",
                $"订单号: {orderId}\n\n请选择支付结果："
            );
            mockView.Show();
            
            var result = await mockView.WaitResult();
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

        /// <summary>
        /// With the Pay flag off, navigation succeeds at once. Otherwise a MockPayView decides the
        /// outcome.
        /// </summary>
        public override void NavigateToBalance(TTNavigateToBalanceParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                AsyncCallbackContract.Observe(
                    () => HandleNavigateToBalanceAsync(param), TAG, "NavigateToBalance");
            }
            else
            {
                param.success?.Invoke(new GeneralCallbackResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// 跳转成功 gives success and 跳转失败 gives -1. 取消 and unmatched strings end without any callback,
        /// as in CheckBalance.
        /// </summary>
        private async Task HandleNavigateToBalanceAsync(TTNavigateToBalanceParam param)
        {
            var mockView = MockPayView.Create(
                MockPayType.NavigateToBalance,
                "跳转到余额页面",
                "即将跳转到余额页面\n\n请选择跳转结果："
            );
            mockView.Show();
            
            var result = await mockView.WaitResult();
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
                // 什么都不做
            }
        }

        /// <summary>
        /// Uses a local dictionary under the Pay module instead of the shared MockAction, so no
        /// clearing is needed. Success carries a TTCheckBalanceResult with is_sufficient true, and
        /// the 关闭 entry closes without any callback.
        /// </summary>
        public override void StartEntranceMission(TTStartEntranceMissionParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>()
                {
                    {"任务开始成功", () =>
                    {
                        param.success?.Invoke(new TTCheckBalanceResult() { is_sufficient = true });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"任务开始失败", () =>
                    {
                        param.fail?.Invoke(new ErrorInfo { ErrorCode = -1, ErrMsg = "Mock StartEntranceMission Error" });
                        param.complete?.Invoke(new GeneralCallbackResult());
                    }},
                    {"关闭", () => {}}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                param.success?.Invoke(new TTCheckBalanceResult { is_sufficient = true });
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// Same local-dictionary pattern. Success passes a default-constructed result, failure
        /// passes -1, and 关闭 runs nothing.
        /// </summary>
        public override void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>()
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
                    {"关闭", () => {}}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                param.success?.Invoke(new TTGetEntranceMissionRewardResult());
                param.complete?.Invoke(new GeneralCallbackResult());
            }
        }

        /// <summary>
        /// A null param is replaced by an empty one. Both outcome paths go through
        /// AsyncCallbackContract.InvokeTerminalAndComplete, which is given the terminal callback
        /// and a complete callback carrying a new GeneralCallbackResult. With the flag off, the
        /// result is canReceiveReward true with rewardScene REVISIT_EDUCATION and scene homepage.
        /// </summary>
        public override void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param)
        {
            var callbackParam = param ?? new TTGetRevisitMissionRewardParam();
            Action<TTGetRevisitMissionRewardResult> successAndComplete = result =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.success?.Invoke(result),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG, "GetRevisitMissionReward");
            };
            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.fail?.Invoke(errorInfo),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG, "GetRevisitMissionReward");
            };

            // Offers four outcomes: the revisit reward, the add-to-desktop reward, no reward with
            // canReceiveReward false, and a query failure with code -1 and type F. 关闭 runs
            // nothing.
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>()
                {
                    {"复访奖励可领取", () =>
                    {
                        var successResult = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = true,
                            rewardScene = "REVISIT_EDUCATION",
                            scene = "homepage"
                        };
                        successAndComplete(successResult);
                    }},
                    {"添加桌面奖励可领取", () =>
                    {
                        var successResult = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = true,
                            rewardScene = "ADD_TO_DESKTOP",
                            scene = "add_to_desktop"
                        };
                        successAndComplete(successResult);
                    }},
                    {"无可领取奖励", () =>
                    {
                        var successResult = new TTGetRevisitMissionRewardResult
                        {
                            canReceiveReward = false
                        };
                        successAndComplete(successResult);
                    }},
                    {"查询复访奖励失败", () =>
                    {
                        var errorInfo = new ErrorInfo(-1, "Mock GetRevisitMissionReward Error", "F");
                        failAndComplete(errorInfo);
                    }},
                    {"关闭", () => {}}
                };
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(dict, MockModule.Pay);
            }
            else
            {
                var successResult = new TTGetRevisitMissionRewardResult
                {
                    canReceiveReward = true,
                    rewardScene = "REVISIT_EDUCATION",
                    scene = "homepage"
                };
                successAndComplete(successResult);
            }
        }

        /// <summary>
        /// Reports success with errMsg reportMissionRewardGranted:ok, then complete, through the
        /// same helper. A null param is replaced, so neither callback access throws.
        /// </summary>
        public override void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param)
        {
            var callbackParam = param ?? new TTReportMissionRewardGrantedParam();
            AsyncCallbackContract.InvokeTerminalAndComplete(() => callbackParam.success?.Invoke(new GeneralCallbackResult
            {
                errMsg = "reportMissionRewardGranted:ok"
            }), () => callbackParam.complete?.Invoke(new GeneralCallbackResult()), TAG, "ReportMissionRewardGranted");
        }

        /// <summary>
        /// This overload takes TTGetShortcutMissionRewardParam and is switched by the Pay flag,
        /// unlike the Shortcut-flag overload above. Success passes a default-constructed result,
        /// and 关闭 runs nothing.
        /// </summary>
        public override void GetShortcutMissionReward(TTGetShortcutMissionRewardParam param)
        {
            if (MockSetting.HasFlag(MockModule.Pay))
            {
                var dict = new Dictionary<string, Action>()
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
                    {"关闭", () => {}}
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
