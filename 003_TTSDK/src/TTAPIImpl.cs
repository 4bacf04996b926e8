/*
 * Implements the ITTAPI surface by forwarding most calls over UNBridge as named bridge methods
 * with JSON arguments, then mapping each BridgeCallBack outcome (success, fail or timeout) onto
 * the caller's delegates. Many getters return singleton implementations, while the ad, account and
 * navigation managers are built lazily per instance. The two text-audit methods skip the bridge
 * and post to an HTTP endpoint with UnityWebRequest. The system font is fetched through a native
 * callback that serves every queued caller, and save data goes through the WebGL file-system
 * manager under one static lock, with a directory size limit read from the config center.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using System.Collections.Generic;
using UnityEngine;
using TTSDK.Network;
using System.IO;
using AOT;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;
using System.Runtime.InteropServices;
using TTSDK.UNBridgeLib;
using System.Web;

namespace TTSDK
{
    /// <summary>
    /// Per-instance state is the lazily built ad, account and navigation managers plus the Obbevan
    /// follow guard. The font cache, the font request queue and the save lock are static, so every
    /// instance shares them.
    /// </summary>
    internal class TTAPIImpl : ITTAPI
    {
        private static readonly string TAG = "TTAPIImpl";
        /// <summary>
        /// Font loaded from the native asset bundle. Once it is set, GetSystemFont answers from the
        /// cache instead of asking the native side again.
        /// </summary>
        private static Font _sysFont = null;
        /// <summary>
        /// True from the start of a native font request until CompleteSystemFontRequest runs. It
        /// stops concurrent GetSystemFont calls from issuing a second request, and it makes
        /// OnFontDataCallback ignore native callbacks that arrive when no request is pending.
        /// </summary>
        private static bool _fontRequestInFlight;
        /// <summary>
        /// Callers waiting on the in-flight font request. The list is drained and cleared as one
        /// batch when the request completes.
        /// </summary>
        private static readonly List<Action<Font>> _pendingFontCallbacks = new List<Action<Font>>();
        private TTAdManager m_adMgr;
        private TTAccountImpl m_AccountManager;
        private TTNavigateGame m_NavigateModule;
        /// <summary>
        /// Set while a follow request is outstanding, so repeated FollowObbeVanUserProfile calls
        /// return silently instead of registering the event handler again. Both the success handler
        /// and the error handler reset it.
        /// </summary>
        private bool m_IsFollowingObbevan = false;
        private const string MethodName_OpenAwemeCustomerService = "openAwemeCustomerService";
        /// <summary>
        /// 1 * 60 * 1000 = 60,000. It is passed as the wait argument to the customer-service bridge
        /// calls. The quick status queries use 3000 in the same argument, and the user-driven
        /// dialogs use Int32.MaxValue.
        /// </summary>
        private const int CallMethodWait_60s = 1 * 60 * 1000; // 拉起客服单测，必须等待1分钟
        /// <summary>
        /// Base endpoint for both text-audit requests. BuildContentAuditRequestUrl appends the app,
        /// device, host and platform query parameters.
        /// </summary>
        private const string CONTENT_AUDIT_URL = "https://audit-service.example/mgplatform/api/apps/content_audit/text";
        /// <summary>
        /// Static, so every instance serialises access to the save directory. Save, load, delete,
        /// clear and the size query all lock it, which keeps a size check and the write that
        /// follows it from interleaving with another save.
        /// </summary>
        private static readonly object s_SaveFileLock = new object();

        /// <summary>
        /// Requests a permission scope from the host. Every outcome ends in exactly one path: the
        /// success delegate, or the failure delegate with a string code. That includes a null
        /// response and an exception thrown by UNBridge.Call itself.
        /// </summary>
        public override void Authorize(string scope, Action<string> success, Action<string, string> fail)
        {
            // Wraps fail so that every failure path goes through AsyncCallbackContract with the
            // same tag and label, instead of invoking the user delegate directly.
            Action<string, string> invokeFailure = (code, message) =>
            {
                AsyncCallbackContract.InvokeCallback(
                    () => fail?.Invoke(code, message),
                    TAG,
                    nameof(Authorize),
                    "failure");
            };

            // Catches exceptions thrown while the bridge call is being issued and reports them as
            // code "-1" with a fixed message.
            try
            {
                UNBridge.Call("authorize", new JsonData()
                {
                    ["scope"] = scope
                },
                new BridgeCallBack()
                {
                    OnSuccess = (data) =>
                    {
                        // A null payload counts as a failure with code "-1", so success is only
                        // invoked with a string built from a real response.
                        if (data == null)
                        {
                            invokeFailure("-1", "invalid authorize response");
                            return;
                        }

                        // The response is turned into its string form here, so success always
                        // receives a string and never the JsonData object.
                        string response = data.ToString();
                        AsyncCallbackContract.InvokeCallback(
                            () => success?.Invoke(response),
                            TAG,
                            nameof(Authorize),
                            "success");
                    },
                    OnFail = (errorInfo) =>
                    {
                        // A missing error object maps to code -1. The integer code is converted to
                        // text to fit the two-string fail signature; for example, ErrorCode 10
                        // becomes "10".
                        string code = (errorInfo != null ? errorInfo.ErrorCode : -1).ToString();
                        string message = errorInfo != null ? errorInfo.ErrMsg : null;
                        // A null message is replaced with fixed text, so fail never receives null
                        // as its message.
                        if (message == null)
                        {
                            message = "authorize failed";
                        }
                        TTSDKLog.Error(TAG, "Authorize failed, code: {0}, errMsg: {1}", code, message);
                        invokeFailure(code, message);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "Authorize timeout");
                        invokeFailure("-1", "time out");
                    },
                }, Int32.MaxValue);
            }
            catch(Exception e)
            {
                TTSDKLog.Exception(TAG, e);
                invokeFailure("-1", "authorize bridge exception");
            }
        }

        public override TTRequest GetTTRequest()
        {
            return TTRequestImpl.Instance;
        }

        public override TTGameRecorder GetTTGameRecorder()
        {
            return TTGameRecorderImpl.Instance;
        }

        public override TTRecorderManager GetTTRecorderManager()
        {
            return TTRecorderManagerImpl.Instance;
        }

        /// <summary>
        /// Built once per TTAPIImpl on the first request, using NativeModuleManager.Instance, and
        /// the same object is returned on every later call.
        /// </summary>
        public override TTAdManager GetTTAdManager()
        {
            if (m_adMgr == null)
            {
                m_adMgr = new AdManagerNew(NativeModuleManager.Instance);
            }
            return m_adMgr;
        }
        /// <summary>
        /// Same lazy pattern as the ad manager: one TTAccountImpl per TTAPIImpl, created on the
        /// first call.
        /// </summary>
        public override TTAccount GetAccountManager()
        {
            if (m_AccountManager == null) {
                m_AccountManager = new TTAccountImpl();
            }
            return m_AccountManager;
        }

        /// <summary>
        /// Following only proceeds on the Obbevan and ObbevanLite hosts; any other host fails at
        /// once with code -2. The result comes back through a registered UCFollowAwemeEvent handler
        /// rather than through a bridge callback.
        /// </summary>
        public override void FollowObbeVanUserProfile(Action followCallback, Action<int, string> errCallback, bool showToastTipsIfFailed = true)
        {
            // Obbevan Lite is handled exactly like Obbevan here. Every other host takes the
            // unsupported branch.
            if (TTSDKInner.s_ContainerEnv.m_HostEnum == HostEnum.Obbevan ||
                TTSDKInner.s_ContainerEnv.m_HostEnum == HostEnum.ObbevanLite) // Douyin极速版的UCFollowAwemeEvent实现跟Douyin的一致
            {
                // A call made while another follow is pending returns without invoking either
                // callback, so only the first caller hears the outcome.
                if (m_IsFollowingObbevan)
                {
                    return;
                }

                m_IsFollowingObbevan = true;
                // The handler is registered before FollowAwemeUserProfile is called, so it is in
                // place when the event arrives. Each accepted call registers it again with
                // closures over that call's callbacks.
                UNBridge.RegisterAPI("UCFollowAwemeEvent",
                    new FollowAwemeEvent(hasFollowed =>
                     {
                         // The guard is cleared before the user callback runs, so the callback
                         // itself can start another follow.
                         m_IsFollowingObbevan = false;
                         followCallback?.Invoke();
                     },
                    (errCode, errMsg) =>
                    {
                        m_IsFollowingObbevan = false;
                        // When enabled, the toast is shown before errCallback runs, with the
                        // host's error message appended to it.
                        if (showToastTipsIfFailed)
                        {
                            TTUIManager.ShowToast(string.Concat("关注抖音号失败: ", errMsg));
                        }
                        errCallback?.Invoke(errCode, errMsg);
                    }));
                UNBridge.Call("FollowAwemeUserProfile");
            }
            else
            {
                // Unsupported hosts get the same toast-then-callback order as a failed follow,
                // using code -2 and a fixed message.
                if (showToastTipsIfFailed)
                {
                    TTUIManager.ShowToast("当前宿主不支持");
                }
                errCallback?.Invoke(-2, "host not support");
            }
        }
        /// <summary>
        /// Delegates to CreateShortcutForWebGL, which reports true only when the bridge call
        /// succeeds.
        /// </summary>
        public override void CreateShortcut(Action<bool> csCallback, bool showToastTips = true )
        {
            CreateShortcutForWebGL(csCallback );
           
        }

       

        /// <summary>
        /// Asks the host to add a shortcut and maps the result to a bool. Success gives true;
        /// failure and timeout both give false. Each outcome is passed through
        /// AsyncCallbackContract under its own label.
        /// </summary>
        private void CreateShortcutForWebGL(Action<bool> csCallback)
        {
            UNBridge.Call("addShortcut", null, new BridgeCallBack()
            {
                OnSuccess = (_) =>
                {
                    AsyncCallbackContract.InvokeCallback(
                        () => csCallback?.Invoke(true),
                        TAG,
                        nameof(CreateShortcut),
                        "success");
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "CreateShortcut failed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                    AsyncCallbackContract.InvokeCallback(
                        () => csCallback?.Invoke(false),
                        TAG,
                        nameof(CreateShortcut),
                        "failure");
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "CreateShortcut timeout");
                    AsyncCallbackContract.InvokeCallback(
                        () => csCallback?.Invoke(false),
                        TAG,
                        nameof(CreateShortcut),
                        "timeout");
                }
            }, Int32.MaxValue);
        }

        /// <summary>
        /// Queries whether the shortcut is installed, reading the bool from the "exists" field of
        /// the response. Failure and timeout both report false, so a false result does not tell the
        /// caller which case occurred. Unlike the create call, these callbacks are invoked
        /// directly.
        /// </summary>
        private void CheckShortcutExistsForWebGL( Action<bool> isExistCallback)
        {
            UNBridge.Call("checkShortcut", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    bool hasShortcutInstalled = (bool)jsonData["exists"];
                    isExistCallback?.Invoke(hasShortcutInstalled);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "CheckShortcutExists failed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                    isExistCallback?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "CheckShortcutExists timeout");
                    isExistCallback?.Invoke(false);
                },
            });
        }

        /// <summary>
        /// Reads only whether a shortcut reward can be claimed. Every path ends with a terminal
        /// callback plus Complete, both handed to AsyncCallbackContract. param and each of its
        /// delegates may be null.
        /// </summary>
        public override void GetShortcutMissionReward(GetShortcutMissionRewardParam param)
        {
            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param?.Fail?.Invoke(errorInfo),
                    () => param?.Complete?.Invoke(),
                    TAG,
                    nameof(GetShortcutMissionReward));
            };

            UNBridge.Call("getShortcutMissionReward", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    // Parsing runs inside a try, so a null payload or a failed cast becomes a Fail
                    // callback with a fixed message instead of an exception leaving the bridge
                    // handler.
                    try
                    {
                        if (jsonData == null)
                        {
                            throw new InvalidOperationException("response is null");
                        }

                        // CanReceiveReward is true only when the key exists and holds true. A
                        // response without the key reports false rather than failing.
                        GetShortcutMissionRewardSuccessResult result =
                            new GetShortcutMissionRewardSuccessResult()
                            {
                                CanReceiveReward = jsonData.ContainsKey("canReceiveReward") &&
                                    (bool)jsonData["canReceiveReward"]
                            };
                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => param?.Success?.Invoke(result),
                            () => param?.Complete?.Invoke(),
                            TAG,
                            nameof(GetShortcutMissionReward));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Exception(TAG, ex);
                        failAndComplete(new ErrorInfo(-1, "invalid getShortcutMissionReward response"));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    // The bridge may pass a null ErrorInfo. A generic -1 error is built in that
                    // case, so Fail always receives an object.
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "getShortcutMissionReward failed");
                    TTSDKLog.Error(TAG, "GetShortcutMissionReward failed, code: {0}, errMsg: {1}",
                        failure.ErrorCode, failure.ErrMsg);
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "GetShortcutMissionReward timeout");
                    ErrorInfo failure = new ErrorInfo(-1, "timeout");
                    failAndComplete(failure);
                }
            });
        }

        /// <summary>
        /// Unlike the reward overload above, a null param throws at once, because every callback
        /// path dereferences it.
        /// </summary>
        public override void ShareAppMessage(ShareAppMessageParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.Fail?.Invoke(errorInfo),
                    () => param.Complete?.Invoke(),
                    TAG,
                    nameof(ShareAppMessage));
            };

            // Optional strings are added only when non-empty, so an empty Title is omitted rather
            // than sent as "". templateType is always sent.
            JsonData json = new JsonData();
            if (!string.IsNullOrEmpty(param.ImageUrl))
            {
                json["imageUrl"] = param.ImageUrl;
            }

            if (!string.IsNullOrEmpty(param.Subtitle))
            {
                json["subtitle"] = param.Subtitle;
            }
            json["templateType"] = param.TemplateType;
            if (!string.IsNullOrEmpty(param.Title))
            {
                json["title"] = param.Title;
            }
            if (!string.IsNullOrEmpty(param.Path))
            {
                json["path"] = param.Path;
            }
            if (!string.IsNullOrEmpty(param.Query))
            {
                json["query"] = param.Query;
            }

            UNBridge.Call("shareAppMessage", json, new BridgeCallBack()
            {
                OnSuccess = (_) =>
                {
                    AsyncCallbackContract.InvokeTerminalAndComplete(
                        () => param.Success?.Invoke(),
                        () => param.Complete?.Invoke(),
                        TAG,
                        nameof(ShareAppMessage));
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "shareAppMessage failed");
                    TTSDKLog.Error(TAG, "ShareAppMessage failed, code: {0}, errMsg: {1}",
                        failure.ErrorCode, failure.ErrMsg);
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "ShareAppMessage timeout");
                    ErrorInfo failure = new ErrorInfo(-1, "timeout");
                    failAndComplete(failure);
                }
            }, Int32.MaxValue);
        }

        /// <summary>
        /// Opens the host customer-service page with the 60-second wait. Only bridge success
        /// reports true.
        /// </summary>
        public override void OpenCustomerServicePage(Action<bool> csCallback)
        {
            UNBridge.Call("openCustomerPage",
                null,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        csCallback?.Invoke(true);
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerPageWithCallback - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        csCallback?.Invoke(false);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerPageWithCallback - BridgeCallBack.OnTimeout");
                        csCallback?.Invoke(false);
                    }
                }, CallMethodWait_60s); // 拉起客服单测，必须等待1分钟
        }

        /// <summary>
        /// Validates the input before calling the bridge. A null param, a missing "type" key or a
        /// type of -1 all report false without a bridge call, because OptGetInt returns its -1
        /// default when the key is absent. A valid param is passed to the bridge as it is.
        /// </summary>
        public override void OpenCustomerServiceConversation(JsonData param, Action<bool> callback)
        {
            if (param == null || param.OptGetInt("type", -1) == -1)
            {
                callback?.Invoke(false);
                return;
            }

            UNBridge.Call("openCustomerServiceConversation",
                param,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        callback?.Invoke(true);
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerServiceConversation - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        callback?.Invoke(false);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerServiceConversation - BridgeCallBack.OnTimeout");
                        callback?.Invoke(false);
                    }
                });
        }

        /// <summary>
        /// Raw-JSON overload: options go to the bridge unchanged, and failures forward the host's
        /// code and message. A timeout reports -1 with "timeout".
        /// </summary>
        public override void OpenAwemeCustomerService(JsonData options, Action success, Action<int, string> failed)
        {
            UNBridge.Call(MethodName_OpenAwemeCustomerService,
                options,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        success?.Invoke();
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerPageWithCallback - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        failed?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "OpenCustomerPageWithCallback - BridgeCallBack.OnTimeout");
                        failed?.Invoke(-1, "timeout");
                    }
                }, CallMethodWait_60s); // 拉起客服单测，必须等待1分钟
        }

        /// <summary>
        /// Typed overload that builds the request from param, which must be non-null because it is
        /// read before the call. The id, currency and good type are always sent. Optional strings
        /// are dropped when empty, and the quantity and amount are dropped when zero, so a value of
        /// 0 is never sent explicitly.
        /// </summary>
        public override void OpenAwemeCustomerService(OpenAwemeCustomerServiceParam param)
        {
            JsonData jsonData = new JsonData
            {
                ["customId"] = param.CustomId,
                ["currencyType"] = param.CurrencyType,
                ["goodType"] = param.GoodType
            };
            if (!string.IsNullOrEmpty(param.ZoneId))
            {
                jsonData["zoneId"] = param.ZoneId;
            }

            if (!string.IsNullOrEmpty(param.ExtraInfo))
            {
                jsonData["extraInfo"] = param.ExtraInfo;
            }

            if (param.BuyQuantity != 0)
            {
                jsonData["buyQuantity"] = param.BuyQuantity;
            }

            if (param.OrderAmount != 0)
            {
                jsonData["orderAmount"] = param.OrderAmount;
            }

            if (!string.IsNullOrEmpty(param.GoodName))
            {
                jsonData["goodName"] = param.GoodName;
            }

            if (!string.IsNullOrEmpty(param.GoodsId))
            {
                jsonData["goodsId"] = param.GoodsId;
            }

            UNBridge.Call(MethodName_OpenAwemeCustomerService, jsonData,
                new BridgeCallBack
                {
                    OnSuccess = data =>
                    {
                        // Missing response fields fall back to "" and 0 instead of failing.
                        // pay_time and gift_id are read as longs.
                        OpenAwemeCustomerSuccessResult result = new OpenAwemeCustomerSuccessResult
                        {
                            ErrMsg = data.OptGetString("errMsg", ""),
                            PayTime = data.OptGetLong("pay_time", 0)
                        };
                        JsonData giftJson = data.OptGetObject("gift");
                        // Gift stays null on the result when the response has no gift object.
                        if (giftJson != null)
                        {
                            OpenAwemeCustomerGiftResult gift = new OpenAwemeCustomerGiftResult
                            {
                                GiftCode = giftJson.OptGetString("gift_code", ""),
                                GiftId = giftJson.OptGetLong("gift_id", 0),
                                Status = giftJson.OptGetString("status", ""),
                            };
                            result.Gift = gift;
                        }
                        // Success and Complete are invoked directly here rather than through
                        // AsyncCallbackContract.
                        param.Success?.Invoke(result);
                        param.Complete?.Invoke();
                    },
                    OnFail = data =>
                    {
                        TTSDKLog.Error(TAG,
                            "OpenCustomerPageWithCallback - BridgeCallBack.OnFailed, errorCode: {0}, errMsg: {1}, errType: ${2}",
                            data.ErrorCode, data.ErrMsg, data.ErrorType);
                        param.Fail?.Invoke(data);
                        param.Complete?.Invoke();
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG,
                            "OpenCustomerPageWithCallback - BridgeCallBack.OnTimeout");
                        // A timeout produces an ErrorInfo with type F and code -1, so Fail
                        // receives the same shape as a host failure.
                        ErrorInfo data = new ErrorInfo
                        {
                            ErrMsg = "openAwemeCustomerService timeout",
                            ErrorCode = -1,
                            ErrorType = ErrorType.F,
                        };
                        param.Fail?.Invoke(data);
                        param.Complete?.Invoke();
                    }
                }, CallMethodWait_60s);
        }

        /// <summary>
        /// Thin wrapper with the same false-on-failure behaviour as CheckShortcutExistsForWebGL.
        /// </summary>
        public override void IsShortcutExist(Action<bool> isExistCallback)
        {
            CheckShortcutExistsForWebGL(isExistCallback);
        }

        public override TTShare GetTTShare()
        {
            return TTShareImpl.Instance;
        }

        /// <summary>
        /// Asks whether an Obbevan account is bound, with a 3000 wait. The "result" field is cast
        /// straight to bool. Failure and timeout both report false.
        /// </summary>
        public override void HasBoundObbevan(Action<bool> callback)
        {
            UNBridge.Call("hasBoundObbevan", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    bool rt = (bool)jsonData["result"];
                    callback?.Invoke(rt);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "hasBoundObbevan - OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                    callback?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "hasBoundObbevan - OnTimeout");
                    callback?.Invoke(false);
                }
            }, 3000);
        }

        /// <summary>
        /// In the editor, when CanIUse reports the follow-state check as unavailable, this shows
        /// the not-supported message and reports false without calling the bridge. Outside the
        /// editor, the bridge is always called.
        /// </summary>
        public override void IsFollowObbevan(Action<bool> callback)
        {
            if (Application.isEditor && !CanIUse.CheckFollowAwemeState)
            {
                ITTAPI.ShowNotSupportMessage(nameof(IsFollowObbevan));
                callback?.Invoke(false);
                return;
            }

            UNBridge.Call("isFollowObbevan", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    bool rt = (bool)jsonData["result"];
                    callback?.Invoke(rt);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "IsFollowObbevan - OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                    callback?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "IsFollowObbevan - OnTimeout");
                    callback?.Invoke(false);
                }
            }, 3000);
        }

        public override TTFavorite GetTTFavorite()
        {
            return TTFavoriteImpl.Instance;
        }

        /// <summary>
        /// A null handler is ignored rather than registered.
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
            return TTPayServiceImpl.Instance;
        }

        /// <summary>
        /// 上报用户在游戏中做出的操作，以便于后续的数据分析应用。
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="param">自定义数据参数</param>
        public override void ReportAnalytics<T>(string eventName, Dictionary<string, T> param = null)
        {
            // Builds one flat JSON object: the event name under cp_event_key_name, plus each
            // dictionary entry under its own key. Entries are written afterwards, so a dictionary
            // key named cp_event_key_name replaces the event name. Example: eventName "level_up"
            // with {"level": 3} gives {"cp_event_key_name":"level_up","level":3}, reported as
            // mp_cp_event_log.
            var json = new JsonData();
            json["cp_event_key_name"] = eventName;
            if (param != null)
            {
                foreach (var keyValue in param)
                {
                    json[keyValue.Key] = new JsonData(keyValue.Value);
                }
            }

            TTUtils.StaticsReport("mp_cp_event_log", json);
        }

        #region 跳转模块
        /// <summary>
        /// Created on first use and kept for the life of this TTAPIImpl.
        /// </summary>
        internal override TTNavigateGame GetNavigateGameModule()
        {
            if (m_NavigateModule == null)
            {
                m_NavigateModule = new TTNavigateGameImpl();
            }
            return m_NavigateModule;
        }

        /// <summary>
        /// Opens a video by id with a 3000 wait. Any failure or timeout reports false.
        /// </summary>
        public override void NavigateToVideoView(string videoId, Action<bool> jumpCallback)
        {
            JsonData args = new JsonData();
            args["videoId"] = videoId;
            
            UNBridge.Call("navigateToVideoView", args, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    jumpCallback?.Invoke(true);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "navigateToVideoView - OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                    jumpCallback?.Invoke(false);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "navigateToVideoView - OnTimeout");
                    jumpCallback?.Invoke(false);
                }
            }, 3000);
        }

        public override void NavigateToMiniProgram(NavigateToMiniProgramParam param)
        {
            TTNavigateManagerImpl.Instance.NavigateToMiniProgram(param);
        }

        /// <summary>
        /// showDialog is inverted into exitDirectly, so the default of false asks the host to exit
        /// without a dialog. The callback receives true on success and false on failure.
        /// </summary>
        public override void ExitApp(bool showDialog = false, Action<bool> callback = null)
        {
            JsonData param = new JsonData
            {
                ["exitDirectly"] = !showDialog
            };
            UNBridge.Call("exitApp", param, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    callback?.Invoke(true);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "exitApp failed: " + errorInfo.ErrMsg);
                    callback?.Invoke(false);
                },
            });
        }

        /// <summary>
        /// A synchronous round trip. It returns true only when the native reply parses and its
        /// result field equals "success"; a reply that parses to null gives false through the
        /// null-conditional.
        /// </summary>
        public override bool RestartMiniProgramSync()
        {
            string methodResult = TTBridge.CallSync<string>(new TTNativeMethod("restartMiniProgramSync"));
            JsonData dataObject = JsonMapper.ToObject(methodResult);
            return dataObject?.OptGetString("result", "") == "success";
        }
        #endregion

        /// <summary>
        /// 获取系统信息。
        /// </summary>
        public override TTSystemInfo GetSystemInfo()
        {
            return TTSystemInfoManager.GetSystemInfo(true);
        }

        /// <summary>
        /// 启动加速度传感器计，监听加速度数据
        /// </summary>
        /// <param name="onAccelerometerChanged">接受加速度数据的回调委托</param>
        /// <param name="statusCallback">启动监听的回调</param>
        public override void StartAccelerometer(OnAccelerometerChanged onAccelerometerChanged, Action<bool, string> statusCallback = null)
        {
            TTAccelerometerManager.StartAccelerometer(onAccelerometerChanged, statusCallback);
        }

        /// <summary>
        /// 关闭加速度传感器，停止监听加速度数据
        /// </summary>
        /// <param name="callback">关闭监听的回调</param>
        public override void StopAccelerometer(Action<bool, string> callback = null)
        {
            TTAccelerometerManager.StopAccelerometer(callback);
        }

        public override TTCompassManager GetTTCompassManager()
        {
            return TTCompassManagerImpl.Instance;
        }

        /// <summary>
        /// 获取陀螺仪管理器
        /// </summary>
        /// <returns>陀螺仪管理器实例</returns>
        public override TTGyroscope GetTTGyroscope()
        {
            return TTGyroscopeImpl.Instance;
        }

        /// <summary>
        /// Wraps a named host method and its arguments as {"params": extra, "method": name} for the
        /// generic callHostMethod bridge. On failure, the callback receives a JsonData holding only
        /// extraInfo with the host message. On timeout, it receives the text "call timeout"
        /// converted to JsonData.
        /// </summary>
        public override void CallHostMethod(string methodName, JsonData extra, Action<bool, JsonData> statusCallback = null)
        {
            JsonData param = new JsonData
            {
                ["params"] = extra,
                ["method"] = methodName
            };
            UNBridge.Call("callHostMethod", param, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    statusCallback?.Invoke(true, data);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"CallHostMethod failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    statusCallback?.Invoke(false, new JsonData
                    {
                        ["extraInfo"] = errorInfo.ErrMsg
                    });
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "CallHostMethod timeout");
                    statusCallback?.Invoke(false, "call timeout");
                }
            });
        }

        /// <summary>
        /// A null param reports false immediately. Otherwise the caller's own JsonData is modified:
        /// isInner is set to false on it before it is wrapped under "params", so the caller sees
        /// that key afterwards.
        /// </summary>
        public override void OpenSchema(JsonData param, Action<bool, string> statusCallback = null)
        {
            if (param == null)
            {
                statusCallback?.Invoke(false, "param is null");
                return;
            }
            
            param["isInner"] = false;
            UNBridge.Call("openSchema", new JsonData
            {
                ["params"] = param
            }, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    statusCallback?.Invoke(true, "success");
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"CallHostMethod failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    statusCallback?.Invoke(false, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "CallHostMethod timeout");
                    statusCallback?.Invoke(false, "call timeout");
                }
            });
        }

        /// <summary>
        /// Normalises the reported platform for the audit query. After trimming and ignoring case,
        /// "android" becomes "Android", and "ios", "iphone" or "ipad" become "iOS". Null system
        /// info, a null platform or a blank value gives "WebGL". Any other value passes through
        /// trimmed, so " Windows " becomes "Windows".
        /// </summary>
        internal static string ResolveContentAuditPlatform(TTSystemInfo systemInfo)
        {
            string platform = systemInfo?.platform?.Trim();
            if (string.Equals(platform, "android", StringComparison.OrdinalIgnoreCase))
            {
                return "Android";
            }
            if (string.Equals(platform, "ios", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(platform, "iphone", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(platform, "ipad", StringComparison.OrdinalIgnoreCase))
            {
                return "iOS";
            }
            return string.IsNullOrEmpty(platform) ? "WebGL" : platform;
        }

        /// <summary>
        /// Appends four query parameters, each escaped so that reserved characters in a value stay
        /// inside that parameter. The host id is converted to text with ToString.
        /// </summary>
        private static string BuildContentAuditRequestUrl()
        {
            string appId = TTSDKInner.s_ContainerEnv.GameAppId;
            string deviceId = TTSDKInner.s_ContainerEnv.m_DeviceId;
            string aid = TTSDKInner.s_ContainerEnv.m_HostId.ToString();
            string platform = ResolveContentAuditPlatform(TTSystemInfoManager.GetVersionSystemInfo());
            return CONTENT_AUDIT_URL +
                   "?app_id=" + EscapeQueryValue(appId) +
                   "&device_id=" + EscapeQueryValue(deviceId) +
                   "&aid=" + EscapeQueryValue(aid) +
                   "&device_platform=" + EscapeQueryValue(platform);
        }

        /// <summary>
        /// Null values are escaped as an empty string, so a missing id produces an empty parameter
        /// such as "device_id=".
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return UnityWebRequest.EscapeURL(value ?? string.Empty);
        }

        /// <summary>
        /// 敏感词校验
        /// </summary>
        /// <param name="word">需要校验的词</param>
        /// <param name="checkSuccess">有结果的回调</param>
        /// <param name="checkFail">失败的回调</param>
        public override void SensitiveWordCheck(string word, Action<bool> checkSuccess, Action<string> checkFail)
        {
            // Starts the async check and hands its task to AsyncCallbackContract.Observe. This
            // method does not wait on the task, and results arrive only through the two callbacks.
            AsyncCallbackContract.Observe(
                () => SensitiveWordCheckAsync(word, checkSuccess, checkFail),
                TAG,
                nameof(SensitiveWordCheck));
        }

        /// <summary>
        /// Posts the word to the audit endpoint and calls exactly one callback. checkSuccess gets
        /// true when audit_result is non-zero. checkFail gets "network error", "server error" or
        /// "internal error". The outcome is collected in locals and the callbacks run after the
        /// try, so an exception thrown by a user callback is not reported as an audit failure.
        /// </summary>
        private static async Task SensitiveWordCheckAsync(string word, Action<bool> checkSuccess, Action<string> checkFail)
        {
            bool hasSensitiveWord = false;
            bool succeeded = false;
            string failMessage = null;

            try
            {
                using (UnityWebRequest request = new UnityWebRequest(BuildContentAuditRequestUrl(), "POST"))
                {
                    request.downloadHandler = new DownloadHandlerBuffer();
                    // The word is URL-encoded before it goes into the JSON body, so a space is
                    // sent as "+" and non-ASCII text as percent escapes.
                    JsonData body = new JsonData
                    {
                        ["content"] = HttpUtility.UrlEncode(word)
                    };
                    // The JSON text is sent as UTF-8 bytes.
                    request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body.ToJson()));

                    await request.SendWebRequest();
                    // Any non-success result, an unfinished request or a missing download handler
                    // counts as "network error".
                    if (request.result != UnityWebRequest.Result.Success ||
                        !request.isDone ||
                        request.downloadHandler == null)
                    {
                        failMessage = "network error";
                    }
                    else
                    {
                        JsonData response = JsonMapper.ToObject(request.downloadHandler.text);
                        JsonData data = response?.OptGetObject("data");
                        // A reply with no data object, or a data object without audit_result, is a
                        // "server error" even though the HTTP call succeeded.
                        if (data == null || !data.ContainsKey("audit_result"))
                        {
                            failMessage = "server error";
                        }
                        else
                        {
                            // Any non-zero audit_result means a sensitive word was found: 1 gives
                            // true and 0 gives false. A present but non-numeric value falls back
                            // to 0 through OptGetInt.
                            hasSensitiveWord = data.OptGetInt("audit_result", 0) != 0;
                            succeeded = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Malformed JSON, URL-building errors and any other exception are logged and
                // reported as "internal error".
                TTSDKLog.Exception(TAG, e);
                failMessage = "internal error";
            }

            if (succeeded)
            {
                checkSuccess?.Invoke(hasSensitiveWord);
            }
            else
            {
                checkFail?.Invoke(failMessage ?? "server error");
            }
        }

        /// <summary>
        /// 替换敏感词
        /// </summary>
        public override void ReplaceSensitiveWords(string word, Action<int, string, JsonData> callback)
        {
            AsyncCallbackContract.Observe(
                () => ReplaceSensitiveWordsAsync(word, callback),
                TAG,
                nameof(ReplaceSensitiveWords));
        }

        /// <summary>
        /// Sends the same request as SensitiveWordCheckAsync, but always calls its single callback
        /// once, with a code. The codes are 0 for success, -1 "network error" when the request did
        /// not succeed, -2 "server error" when data lacks audit_result or audit_content, and -3
        /// "internal error" on an exception. resultData is non-null only for code 0.
        /// </summary>
        private static async Task ReplaceSensitiveWordsAsync(string word, Action<int, string, JsonData> callback)
        {
            // The defaults describe the network-failure case, so an unsuccessful request needs no
            // branch of its own.
            int resultCode = -1;
            string resultMessage = "network error";
            JsonData resultData = null;

            try
            {
                using (UnityWebRequest request = new UnityWebRequest(BuildContentAuditRequestUrl(), "POST"))
                {
                    request.downloadHandler = new DownloadHandlerBuffer();
                    JsonData body = new JsonData
                    {
                        ["content"] = HttpUtility.UrlEncode(word)
                    };
                    request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(body.ToJson()));

                    await request.SendWebRequest();
                    if (request.result == UnityWebRequest.Result.Success && request.downloadHandler != null)
                    {
                        JsonData response = JsonMapper.ToObject(request.downloadHandler.text);
                        JsonData data = response?.OptGetObject("data");
                        if (data == null ||
                            !data.ContainsKey("audit_result") ||
                            !data.ContainsKey("audit_content"))
                        {
                            resultCode = -2;
                            resultMessage = "server error";
                        }
                        else
                        {
                            resultCode = 0;
                            // The message comes from the top level of the response, not from data.
                            // A missing message gives "".
                            resultMessage = response.OptGetString("message", "");
                            // audit_content is passed through UnEscapeURL before it is returned,
                            // which reverses the URL encoding applied to the request content.
                            resultData = new JsonData
                            {
                                ["audit_result"] = data.OptGetInt("audit_result", 0),
                                ["audit_content"] = UnityWebRequest.UnEscapeURL(data.OptGetString("audit_content", ""))
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TTSDKLog.Exception(TAG, ex);
                resultCode = -3;
                resultMessage = "internal error";
                resultData = null;
            }

            // Invoked outside the try, so an exception thrown by the callback goes to the observed
            // task rather than being turned into code -3.
            callback?.Invoke(resultCode, resultMessage, resultData);
        }

        public override TTKeyboard GetTTKeyboard()
        {
            return TTKeyboardImpl.Instance;
        }

        public override TTInput GetTTInput()
        {
            return TTInputImpl.Instance;
        }

        public override TTInvite GetTTInvite()
        {
            return TTInviteImpl.Instance;
        }

        public override TTHostEvent GetTTHostEvent()
        {
            return TTHostEventImpl.Instance;
        }

        public override TTAppLifeCycle GetTTAppLifeCycle()
        {
            return TTAppLifeCycleImpl.Instance;
        }
        
        public override TTRank GetTTRank()
        {
            return TTRankImpl.Instance;
        }

        /// <summary>
        /// Sends an empty JsonData object as the argument. Failure and timeout both report false
        /// with a JsonData holding errMsg and errCode; a timeout uses "timeout" and -1.
        /// </summary>
        public override void GetRoomInfo(Action<bool, JsonData> statusCallback)
        {
            UNBridge.Call("getRoomInfo", new JsonData(), new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    statusCallback?.Invoke(true, data);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"getRoomInfo failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                    statusCallback?.Invoke(false, new JsonData
                    {
                        ["errMsg"] = errorInfo.ErrMsg,
                        ["errCode"] = errorInfo.ErrorCode,
                    });
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "getRoomInfo timeout");
                    statusCallback?.Invoke(false, new JsonData
                    {
                        ["errMsg"] = "timeout",
                        ["errCode"] = -1,
                    });
                }
            });
        }

        public override TTGridGamePanelManager GetTTGridGamePanelManager()
        {
            return TTGridGamePanelManagerImpl.Instance;
        }

        /// <summary>
        /// The save, load, delete and size routines below all get their file access through this
        /// manager.
        /// </summary>
        public override TTFileSystemManager GetTTFileSystemManager()
        {
            return TTFileSystemManagerWebGL.Instance;
        }

        /// <summary>
        /// Success gives true. Failure and timeout give false, and only the failure case is logged.
        /// </summary>
        public override void CleanAllFileCache(Action<bool> callback)
        {
            UNBridge.Call("cleanAllFileCache", null, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                    {
                        callback?.Invoke(true);
                    },
                OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, string.Format("cleanAllFileCache failed, errorInfo: {0}", errorInfo));
                        callback?.Invoke(false);
                    },
                OnTimeout = () =>
                    {
                        callback?.Invoke(false);
                    }
            });
        }

        /// <summary>
        /// Creates the native socket first, then wraps its instance id. The wrapper is registered
        /// with UDPSocketManager under that id before it is returned.
        /// </summary>
        public override TTUDPSocket CreateUDPSocket()
        {
            string instanceId = TTUDPSocketHandler.StarkCreateUDPSocket();
            TTUDPSocket socket = new TTUDPSocket(instanceId);
            UDPSocketManager.Instance.AddInstance(instanceId, socket);
            return socket;
        }
        public override TTPlayerPrefs PlayerPrefs { get { return TTPlayerPrefsImpl.Instance; }}

        public override TTClipboard GetTTClipboard()
        {
            return TTClipboardImpl.Instance;
        }

        public override TTGroup GetTTGroup()
        {
            return TTGroupImpl.Instance;
        }

        public override TTDeviceMotion GetTTDeviceMotion()
        {
            return TTDeviceMotionImpl.Instance;
        }

        public override TTScreenManager GetTTScreenManager()
        {
            return TTScreenManagerImpl.Instance;
        }

        /// <summary>
        /// Fire-and-forget: data is wrapped under a fixed "convert" tag and sent without a
        /// callback. Where SendToTAQ is unavailable, only the not-supported message is shown.
        /// </summary>
        public override void TTSendToTAQ(JsonData data)
        {
            if (!CanIUse.SendToTAQ)
            {
                ITTAPI.ShowNotSupportMessage(nameof(TTSendToTAQ));
                return;
            }

            JsonData json = new JsonData()
            {
                ["tag"] = "convert",
                ["data"] = data
            };
            UNBridge.Call("sendtoTAQ", json);
        }

        public override TTSideBar GetTTSideBarManager()
        {
            return TTSideBarImpl.Instance;
        }

        /// <summary>
        /// A synchronous call that returns the data object only when result is "success". Any other
        /// reply is logged and returns null.
        /// </summary>
        public override JsonData GetMenuButtonLayout()
        {
            string methodResult = TTBridge.CallSync<string>(new TTNativeMethod("getMenuButtonLayout"));
            JsonData dataObject = JsonMapper.ToObject(methodResult);
            if (dataObject != null && dataObject.OptGetString("result", "") == "success")
            {
                return dataObject.OptGetObject("data");
            }
            TTSDKLog.Error(TAG + " GetMenuButtonLayout no message return");
            return null;
        }

        public override TTGoldCoinManager GetTTGoldCoinGameManager()
        {
            return TTGoldCoinManagerImpl.Instance;
        }

        /// <summary>
        /// Delivers at most one terminal callback, plus complete, however many paths fire. A null
        /// param is replaced with an empty one, so the closures never need a null check.
        /// </summary>
        public override void RequestSubscribeMessage(TTRequestSubscribeMessageParam param = null)
        {
            TTRequestSubscribeMessageParam callbackParam = param ?? new TTRequestSubscribeMessageParam();
            // Stays 0 until a terminal outcome has been chosen, then becomes 1. Every closure
            // below shares it.
            int terminalState = 0;

            Action<Action, GeneralCallbackResult> finishOnce = (terminalCallback, completeResult) =>
            {
                // Interlocked.Exchange sets the flag and returns the old value in one step, so
                // only the first caller sees 0 and goes on. For example, a timeout arriving after
                // a success has been delivered is dropped here.
                if (Interlocked.Exchange(ref terminalState, 1) != 0)
                {
                    return;
                }

                AsyncCallbackContract.InvokeTerminalAndComplete(
                    terminalCallback,
                    () => callbackParam.complete?.Invoke(completeResult),
                    TAG,
                    nameof(RequestSubscribeMessage));
            };

            Action<ErrorInfo> failOnce = errorInfo =>
            {
                // A null ErrorInfo becomes a -1 unknown-error entry, and complete receives a
                // GeneralCallbackResult carrying the same message.
                ErrorInfo resolvedErrorInfo = errorInfo ?? new ErrorInfo(-1, "requestSubscribeMessage:fail unknown error");
                finishOnce(
                    () => callbackParam.fail?.Invoke(resolvedErrorInfo),
                    new GeneralCallbackResult { errMsg = resolvedErrorInfo.ErrMsg });
            };

            // Unsupported containers fail with code -99 through the same once-only path, so
            // complete still runs.
            if (!CanIUse.RequestSubscribeMessage)
            {
                failOnce(new ErrorInfo(-99, "requestSubscribeMessage:fail not supported"));
                return;
            }

            var jsonArgs = new JsonData { ["isManualSubscribe"] = callbackParam.isManualSubscribe };

            try
            {
                UNBridge.Call("requestSubscribeMessage", jsonArgs, new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        TTRequestSubscribeMessageResult result;
                        try
                        {
                            // The response is converted through JSON text into the typed result. A
                            // missing or empty isSubscribeConfirmed is treated as an invalid
                            // response and fails with code -1.
                            string resultJson = jsonData.ToJson();
                            result = JsonMapper.ToObject<TTRequestSubscribeMessageResult>(resultJson);
                            if (result == null || string.IsNullOrEmpty(result.isSubscribeConfirmed))
                            {
                                throw new InvalidOperationException("isSubscribeConfirmed is missing");
                            }
                        }
                        catch (Exception ex)
                        {
                            string errMsg = "requestSubscribeMessage:fail invalid response: " + ex.Message;
                            TTSDKLog.Exception(TAG, ex);
                            failOnce(new ErrorInfo(-1, errMsg));
                            return;
                        }

                        // On success, the typed result is passed to success and also to complete
                        // as its payload.
                        finishOnce(() => callbackParam.success?.Invoke(result), result);
                    },
                    OnFail = (errorInfo) =>
                    {
                        failOnce(errorInfo);
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "requestSubscribeMessage - BridgeCallBack.OnTimeout");
                        failOnce(new ErrorInfo(-1, "requestSubscribeMessage:fail timeout"));
                    }
                }, Int32.MaxValue);
            }
            catch (Exception ex)
            {
                // An exception from issuing the bridge call fails with code -1, with the exception
                // message appended to the error text.
                string errMsg = "requestSubscribeMessage:fail bridge exception: " + ex.Message;
                TTSDKLog.Exception(TAG, ex);
                failOnce(new ErrorInfo(-1, errMsg));
            }
        }

        /// <summary>
        /// Builds a reduced app-info object. techType defaults to 7 when absent. launchFrom and
        /// location come from the parsed schema and default to "". isTeenMode is copied only when
        /// the source has it.
        /// </summary>
        public override JsonData GetAppInfoSync()
        {
            JsonData result = TTUtils.GetAppInfoSync(true);
            JsonData data = new JsonData
            {
                ["techType"] = result.OptGetInt("techType", 7)
            };
            JsonData resultJsonObject = TTUtils.ParseSchema(result);
            data["launchFrom"] = resultJsonObject.OptGetString("m_launchFrom", "");
            data["location"] = resultJsonObject.OptGetString("m_location", "");
            if (result.ContainsKey("isTeenMode"))
            {
                data["isTeenMode"] = result["isTeenMode"];
            }
            return data;
        }

        /// <summary>
        /// Native code calls this static method with a pointer and a byte length.
        /// MonoPInvokeCallback allows it to be passed as a native function pointer under AOT
        /// compilation.
        /// </summary>
        [MonoPInvokeCallback(typeof(GetFontDataDelegate))]
        static void OnFontDataCallback(IntPtr pBuffer, int length)
        {
            // A callback that arrives when no request is pending does not run the completion
            // logic, so it cannot clear or drain state it does not own.
            if (!_fontRequestInFlight)
            {
                return;
            }

            Font resultFont = null;
            AssetBundle bundle = null;
            try
            {
                // A zero length or a null pointer skips loading, and the request completes with a
                // null font.
                if (length > 0 && pBuffer != IntPtr.Zero)
                {
                    byte[] buffer = new byte[length];
                    // The native bytes are copied into a managed array before
                    // AssetBundle.LoadFromMemory reads them.
                    Marshal.Copy(pBuffer, buffer, 0, length);
                    bundle = AssetBundle.LoadFromMemory(buffer);
                    string[] assetNames = bundle?.GetAllAssetNames();
                    if (assetNames != null && assetNames.Length > 0)
                    {
                        // Only the first asset in the bundle is loaded as a Font. The cache is
                        // updated only when that load returns a font.
                        resultFont = bundle.LoadAsset<Font>(assetNames[0]);
                        if (resultFont != null)
                        {
                            _sysFont = resultFont;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (bundle != null)
                {
                    // Unload(false) frees the bundle but keeps assets already loaded from it, so
                    // the cached font stays usable.
                    bundle.Unload(false);
                }
            }

            // Runs even when loading failed or threw, so waiting callers always receive an answer,
            // which is null on failure.
            CompleteSystemFontRequest(resultFont);
        }

        /// <summary>
        /// Clears the in-flight flag first, then snapshots and empties the queue before invoking
        /// anything. A callback that calls GetSystemFont again is therefore queued for a new
        /// request instead of being added to the list being iterated.
        /// </summary>
        private static void CompleteSystemFontRequest(Font font)
        {
            _fontRequestInFlight = false;
            if (_pendingFontCallbacks.Count == 0)
            {
                return;
            }

            Action<Font>[] callbacks = _pendingFontCallbacks.ToArray();
            _pendingFontCallbacks.Clear();
            foreach (Action<Font> callback in callbacks)
            {
                // Each callback has its own try, so one throwing callback is logged without
                // skipping the rest.
                try
                {
                    if (callback != null)
                    {
                        callback(font);
                    }
                }
                catch (Exception ex)
                {
                    TTSDKLog.Exception(TAG, ex);
                }
            }
        }

        /// <summary>
        /// When the feature is supported, a cached font is returned at once; otherwise the callback
        /// is queued, and at most one native request runs at a time. Unsupported containers receive
        /// null immediately.
        /// </summary>
        public override void GetSystemFont(Action<Font> callback)
        {
            if (CanIUse.GetSystemFont)
            {
                // Unity's object bool test is false both for null and for a destroyed font, so a
                // destroyed cache leads to a fresh request.
                if (_sysFont)
                {
                    callback?.Invoke(_sysFont);
                }
                else
                {
                    // A null callback with no cached font does nothing: it neither queues nor
                    // starts a request.
                    if (callback == null)
                    {
                        return;
                    }

                    _pendingFontCallbacks.Add(callback);
                    // A request already pending will answer this callback as well.
                    if (_fontRequestInFlight)
                    {
                        return;
                    }

                    // The flag is set before the native call, so a callback that arrives during
                    // StarkGetSystemFont still passes the check in OnFontDataCallback.
                    _fontRequestInFlight = true;
                    try
                    {
                        TTWebGLInterface.StarkGetSystemFont(OnFontDataCallback);
                    }
                    catch (Exception)
                    {
                        // If starting the request throws, every queued caller receives null and
                        // the flag is cleared, so a later call can try again.
                        CompleteSystemFontRequest(null);
                    }
                }
            }
            else
            {
                callback?.Invoke(null);
            }
        }

        /// <summary>
        /// A null param is only logged, with no callbacks. An empty eventName calls fail and then
        /// complete without reaching the bridge.
        /// </summary>
        public override void ReportEvent(ReportEventParam param)
        {
            if (param == null)
            {
                TTSDKLog.Error(TAG, "ReportEvent - param is null");
                return;
            }

            if (string.IsNullOrEmpty(param.eventName))
            {
                TTSDKLog.Error(TAG, "ReportEvent - eventName is null or empty");
                param.fail?.Invoke();
                param.complete?.Invoke();
                return;
            }

            // When @params is null, a JsonData built from the text "{}" is sent under "params".
            JsonData jsonData = new JsonData
            {
                ["eventName"] = param.eventName,
                ["params"] = param.@params ?? new JsonData("{}")
            };

            UNBridge.Call("reportEvent", jsonData, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    param.success?.Invoke();
                    param.complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "ReportEvent - BridgeCallBack.OnFail, eventName: {0}, errorInfo: {1}", param.eventName, errorInfo.ToString());
                    param.fail?.Invoke();
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "ReportEvent - BridgeCallBack.OnTimeout, eventName: {0}", param.eventName);
                    param.fail?.Invoke();
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// 上报游戏内上下文场景数据
        /// </summary>
        public override void ReportScene(JsonData param, Action<JsonData> success = null, Action<int, string> failed = null, Action complete = null)
        {
            // Passes param to the bridge unchanged. Success receives the raw response, failure
            // forwards the code and message, a timeout uses -1, and complete follows each of them.
            UNBridge.Call("reportScene",
                param,
                new BridgeCallBack()
                {
                    OnSuccess = (jsonData) =>
                    {
                        success?.Invoke(jsonData);
                        complete?.Invoke();
                    },
                    OnFail = (errorInfo) =>
                    {
                        TTSDKLog.Error(TAG, "reportScene - BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                        failed?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                        complete?.Invoke();
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "reportScene - BridgeCallBack.OnTimeout");
                        failed?.Invoke(-1, "timeout");
                        complete?.Invoke();
                    }
                }); 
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
            return TTUnionGroupServiceImpl.Instance;
        }

        public override TTNetworkService GetNetworkService()
        {
            return TTNetworkServiceImpl.Instance;
        }
        
        public override TTFeedbackLogManager GetLogManager(GetLogManagerParam param)
        {
            return TTFeedbackLogManagerImpl.Initialize(param);
        }
        
        public override TTRealtimeLogManager GetRealtimeLogManager(GetRealtimeManagerParam param)
        {
            return TTRealtimeLogManagerImpl.Initialize(param);
        }
        
        public override void SetPreferredFramesPerSecond(int fps)
        {
            TTEngineServiceImpl.Instance.SetPreferredFramesPerSecond(fps);
        }

        /// <summary>
        /// 获取设备信息管理器
        /// </summary>
        /// <returns>设备信息管理器实例</returns>
        public override TTDeviceManager GetDeviceManager()
        {
            return TTDeviceManagerImpl.Instance;
        }
        
        public override TTVibrateService GetVibrateService()
        {
            return TTVibrateServiceImpl.Instance;
        }
        
        public override TTWindowListener GetTTWindowListener()
        {
            return TTWindowListenerImpl.Instance;
        }

        public override TTImageFileManager GetTTImageFileManager()
        {
            return TTImageFileManagerImpl.Instance;
        }

        /// <summary>
        /// Success and fail are each followed by complete; on timeout, only complete runs. param
        /// must be non-null, because every path reads it.
        /// </summary>
        public override void OpenFeedback(TTBaseParam param)
        {
            UNBridge.Call("openFeedback", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    param.success?.Invoke(jsonData);
                    param.complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// The response is mapped into the typed result through its JSON text. A timeout fails with
        /// -1, and complete follows every outcome.
        /// </summary>
        public override void GetGameClubData(TTGetGameClubDataParam param)
        {
            UNBridge.Call("getGameClubData", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    TTGetGameClubDataSuccessCallbackResult result = JsonMapper.ToObject<TTGetGameClubDataSuccessCallbackResult>(jsonData.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// 上报群组标签
        /// </summary>
        /// <param name="param">参数</param>
        public override void SetGroupTag(TTSetGroupTagParam param)
        {
            // openId, tagId and status are always sent; templateId only when it is non-null.
            JsonData jsonData = new JsonData
            {
                ["openId"] = param.openId,
                ["tagId"] = param.tagId,
                ["status"] = param.status
            };
            
            if (param.templateId != null)
            {
                jsonData["templateId"] = param.templateId;
            }
            
            UNBridge.Call("setGroupTag", jsonData, new BridgeCallBack()
            {
                OnSuccess = (result) =>
                {
                    var callbackResult = JsonMapper.ToObject<TTSetGroupTagSuccessCallbackResult>(result.ToJson());
                    param.success?.Invoke(callbackResult);
                    param.complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// 获取群组标签信息
        /// </summary>
        /// <param name="param">参数</param>
        public override void GetUserGroupTagInfo(TTGetUserGroupTagInfoParam param)
        {
            // status is nullable and is sent only when set. templateId is sent only when non-null.
            JsonData jsonData = new JsonData
            {
                ["openId"] = param.openId
            };
            
            if (param.status.HasValue)
            {
                jsonData["status"] = param.status.Value;
            }
            
            if (param.templateId != null)
            {
                jsonData["templateId"] = param.templateId;
            }
            
            UNBridge.Call("getUserGroupTagInfo", jsonData, new BridgeCallBack()
            {
                OnSuccess = (result) =>
                {
                    var callbackResult = JsonMapper.ToObject<TTGetUserGroupTagSuccessCallbackResult>(result.ToJson());
                    param.success?.Invoke(callbackResult);
                    param.complete?.Invoke();
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// Passes the raw response to success. Errors are logged through the ErrorInfo's string
        /// form before fail and complete run.
        /// </summary>
        public override void CheckDownloadGameEnabled(TTBaseParam param)
        {
            UNBridge.Call("checkDownloadGameEnabled",
                          null,
                          new BridgeCallBack
                          {
                              OnSuccess = jsonData =>
                              {
                                  param.success?.Invoke(jsonData);
                                  param.complete?.Invoke();
                              },
                              OnFail = errInfo =>
                              {
                                  TTSDKLog.Error(TAG, "Call CheckDownloadGameEnabled OnFail, err: " + errInfo);
                                  param.fail?.Invoke(errInfo);
                                  param.complete?.Invoke();
                              },
                              OnTimeout = () =>
                              {
                                  TTSDKLog.Error(TAG, "Call CheckDownloadGameEnabled OnTimeout");
                                  param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                                  param.complete?.Invoke();
                              }
                          });
        }

        /// <summary>
        /// Same shape as CheckDownloadGameEnabled: raw response on success, -1 "timeout" on
        /// timeout, and complete after each.
        /// </summary>
        public override void DownloadGame(TTBaseParam param)
        {
            UNBridge.Call("downloadGame",
                null,
                new BridgeCallBack
                {
                    OnSuccess = jsonData =>
                    {
                        param.success?.Invoke(jsonData);
                        param.complete?.Invoke();
                    },
                    OnFail = errInfo =>
                    {
                        TTSDKLog.Error(TAG, "Call DownloadGame OnFail, err: " + errInfo);
                        param.fail?.Invoke(errInfo);
                        param.complete?.Invoke();
                    },
                    OnTimeout = () =>
                    {
                        TTSDKLog.Error(TAG, "Call DownloadGame OnTimeout");
                        param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                        param.complete?.Invoke();
                    }
                });
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="param">参数</param>
        public override void ShowToast(TTShowToastParam param)
        {
            // title is always sent. icon is sent only when non-null, and duration only when set.
            // complete receives null on every path.
            var jsonData = new JsonData {["title"] = param.title};

            if (param.icon != null)
            {
                jsonData["icon"] = param.icon;
            }

            if (param.duration.HasValue)
            {
                jsonData["duration"] = param.duration.Value;
            }

            UNBridge.Call("showToast", jsonData, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<TTShowToastSuccessCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// 隐藏提示框
        /// </summary>
        /// <param name="param">参数</param>
        public override void HideToast(TTHideToastParam param)
        {
            UNBridge.Call("hideToast", null, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<GeneralCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// 显示模态弹窗
        /// </summary>
        /// <param name="param">参数</param>
        public override void ShowModal(TTShowModalParam param)
        {
            // All four text fields are sent even when null. showCancel is sent only when it has a
            // value.
            var jsonData = new JsonData
            {
                ["title"] = param.title,
                ["content"] = param.content,
                ["cancelText"] = param.cancelText,
                ["confirmText"] = param.confirmText
            };

            if (param.showCancel.HasValue)
            {
                jsonData["showCancel"] = param.showCancel.Value;
            }

            UNBridge.Call("showModal", jsonData, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<TTShowModalSuccessCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// 显示操作菜单
        /// </summary>
        /// <param name="param">参数</param>
        public override void ShowActionSheet(TTShowActionSheetParam param)
        {
            var jsonData = new JsonData();

            // itemList is added only when it has at least one entry. A null or empty list sends an
            // empty argument object.
            if (param.itemList != null && param.itemList.Length > 0)
            {
                jsonData["itemList"] = JsonData.NewJsonArray();
                foreach (string item in param.itemList)
                {
                    jsonData["itemList"].Add(item);
                }
            }

            UNBridge.Call("showActionSheet", jsonData, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<TTShowActionSheetSuccessCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// 显示加载提示框
        /// </summary>
        /// <param name="param">参数</param>
        public override void ShowLoading(TTShowLoadingParam param)
        {
            // Only title is sent. The result is mapped as a GeneralCallbackResult, and complete
            // receives null on every path.
            var jsonData = new JsonData {["title"] = param.title};

            UNBridge.Call("showLoading", jsonData, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<GeneralCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// 隐藏加载提示框
        /// </summary>
        /// <param name="param">参数</param>
        public override void HideLoading(TTHideLoadingParam param)
        {
            UNBridge.Call("hideLoading", null, new BridgeCallBack()
            {
                OnSuccess = (data) =>
                {
                    var result = JsonMapper.ToObject<GeneralCallbackResult>(data.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// A null param throws. The amount is sent as a double. The typed result is parsed from the
        /// response's JSON text, and a null response, an empty response or a parse exception each
        /// fail with code -1.
        /// </summary>
        public override void CheckBalance(TTCheckBalanceParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(CheckBalance));
            };

            var requestData = new JsonData
            {
                ["type"] = param.type,
                ["amount"] = (double)param.amount
            };

            UNBridge.Call("checkBalance", requestData, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    try
                    {
                        if (jsonData == null)
                        {
                            TTSDKLog.Error(TAG, "checkBalance - BridgeCallBack.OnSuccess, jsonData is null");
                            failAndComplete(new ErrorInfo(-1, "Response data is null"));
                            return;
                        }

                        string resultJson = jsonData.ToJson();
                        // An empty serialisation is rejected before JsonMapper sees it.
                        if (string.IsNullOrEmpty(resultJson))
                        {
                            TTSDKLog.Error(TAG, "checkBalance response is empty");
                            failAndComplete(new ErrorInfo(-1, "Response data is empty"));
                            return;
                        }

                        var result = JsonMapper.ToObject<TTCheckBalanceResult>(resultJson);
                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => param.success?.Invoke(result),
                            () => param.complete?.Invoke(null),
                            TAG,
                            nameof(CheckBalance));
                    }
                    catch (KeyNotFoundException ex)
                    {
                        // A missing key during mapping is logged as a parse error. Other
                        // exceptions produce the same error message to the caller but a different
                        // log line.
                        TTSDKLog.Error(TAG, "checkBalance parse error: " + ex.Message);
                        failAndComplete(new ErrorInfo(-1, "Parse error: " + ex.Message));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Error(TAG, "checkBalance failed: " + ex.Message);
                        failAndComplete(new ErrorInfo(-1, "Parse error: " + ex.Message));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "checkBalance failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// Sends only tier_id. Success passes null to the callback, so no response data reaches the
        /// caller.
        /// </summary>
        public override void Recharge(TTRechargeParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(Recharge));
            };

            var requestData = new JsonData
            {
                ["tier_id"] = param.tier_id
            };

            UNBridge.Call("recharge", requestData, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    AsyncCallbackContract.InvokeTerminalAndComplete(
                        () => param.success?.Invoke(null),
                        () => param.complete?.Invoke(null),
                        TAG,
                        nameof(Recharge));
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "recharge failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// Same shape as Recharge, with trade_order_id as the only argument.
        /// </summary>
        public override void Pay(TTPayParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(Pay));
            };

            var requestData = new JsonData
            {
                ["trade_order_id"] = param.trade_order_id
            };

            UNBridge.Call("pay", requestData, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    AsyncCallbackContract.InvokeTerminalAndComplete(
                        () => param.success?.Invoke(null),
                        () => param.complete?.Invoke(null),
                        TAG,
                        nameof(Pay));
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "pay failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// Same shape as Recharge, sending only type.
        /// </summary>
        public override void NavigateToBalance(TTNavigateToBalanceParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(NavigateToBalance));
            };

            var requestData = new JsonData
            {
                ["type"] = param.type
            };

            UNBridge.Call("navigateToBalance", requestData, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    AsyncCallbackContract.InvokeTerminalAndComplete(
                        () => param.success?.Invoke(null),
                        () => param.complete?.Invoke(null),
                        TAG,
                        nameof(NavigateToBalance));
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "navigateToBalance failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// Sends no arguments, and success carries no data. A null param throws before the call.
        /// </summary>
        public override void StartEntranceMission(TTStartEntranceMissionParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(StartEntranceMission));
            };

            UNBridge.Call("startEntranceMission", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    AsyncCallbackContract.InvokeTerminalAndComplete(
                        () => param.success?.Invoke(null),
                        () => param.complete?.Invoke(null),
                        TAG,
                        nameof(StartEntranceMission));
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "startEntranceMission failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// The response must map to a non-null typed result. Anything else fails with code -1 and a
        /// fixed message.
        /// </summary>
        public override void GetEntranceMissionReward(TTGetEntranceMissionRewardParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(GetEntranceMissionReward));
            };

            UNBridge.Call("getEntranceMissionReward", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    try
                    {
                        if (jsonData == null)
                        {
                            throw new InvalidOperationException("response is null");
                        }

                        string resultJson = jsonData.ToJson();
                        var result = JsonMapper.ToObject<TTGetEntranceMissionRewardResult>(resultJson);
                        if (result == null)
                        {
                            throw new InvalidOperationException("response cannot be parsed");
                        }
                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => param.success?.Invoke(result),
                            () => param.complete?.Invoke(null),
                            TAG,
                            nameof(GetEntranceMissionReward));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Exception(TAG, ex);
                        failAndComplete(new ErrorInfo(-1, "invalid getEntranceMissionReward response"));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "getEntranceMissionReward failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        /// <summary>
        /// A null param is replaced with an empty one, so the request still runs and the missing
        /// callbacks are simply skipped. complete always receives a new GeneralCallbackResult,
        /// never null.
        /// </summary>
        public override void GetRevisitMissionReward(TTGetRevisitMissionRewardParam param)
        {
            TTGetRevisitMissionRewardParam callbackParam = param ?? new TTGetRevisitMissionRewardParam();

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.fail?.Invoke(errorInfo),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG,
                    nameof(GetRevisitMissionReward));
            };

            UNBridge.Call("getRevisitMissionReward", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    try
                    {
                        if (jsonData == null)
                        {
                            throw new InvalidOperationException("response is null");
                        }

                        string resultJson = jsonData.ToJson();
                        TTGetRevisitMissionRewardResult result = JsonMapper.ToObject<TTGetRevisitMissionRewardResult>(resultJson);
                        if (result == null)
                        {
                            throw new InvalidOperationException("response cannot be parsed");
                        }

                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => callbackParam.success?.Invoke(result),
                            () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                            TAG,
                            nameof(GetRevisitMissionReward));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Exception(TAG, ex);
                        failAndComplete(new ErrorInfo(-1, "invalid getRevisitMissionReward response"));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "getRevisitMissionReward failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    // The timeout message here carries the "getRevisitMissionReward:fail" prefix,
                    // unlike the plain "timeout" used by most methods in this class.
                    failAndComplete(new ErrorInfo(-1, "getRevisitMissionReward:fail timeout"));
                }
            });
        }

        /// <summary>
        /// Same null handling as GetRevisitMissionReward. The success result is parsed as a plain
        /// GeneralCallbackResult.
        /// </summary>
        public override void ReportMissionRewardGranted(TTReportMissionRewardGrantedParam param)
        {
            TTReportMissionRewardGrantedParam callbackParam = param ?? new TTReportMissionRewardGrantedParam();

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => callbackParam.fail?.Invoke(errorInfo),
                    () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                    TAG,
                    nameof(ReportMissionRewardGranted));
            };

            UNBridge.Call("reportMissionRewardGranted", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    try
                    {
                        if (jsonData == null)
                        {
                            throw new InvalidOperationException("response is null");
                        }

                        string resultJson = jsonData.ToJson();
                        GeneralCallbackResult result = JsonMapper.ToObject<GeneralCallbackResult>(resultJson);
                        if (result == null)
                        {
                            throw new InvalidOperationException("response cannot be parsed");
                        }

                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => callbackParam.success?.Invoke(result),
                            () => callbackParam.complete?.Invoke(new GeneralCallbackResult()),
                            TAG,
                            nameof(ReportMissionRewardGranted));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Exception(TAG, ex);
                        failAndComplete(new ErrorInfo(-1, "invalid reportMissionRewardGranted response"));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "reportMissionRewardGranted failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "reportMissionRewardGranted:fail timeout"));
                }
            });
        }

        /// <summary>
        /// Typed overload of GetShortcutMissionReward. A null param throws, and the whole response
        /// is mapped into the result rather than only the reward flag.
        /// </summary>
        public override void GetShortcutMissionReward(TTGetShortcutMissionRewardParam param)
        {
            if (param == null)
            {
                throw new ArgumentNullException(nameof(param));
            }

            Action<ErrorInfo> failAndComplete = errorInfo =>
            {
                AsyncCallbackContract.InvokeTerminalAndComplete(
                    () => param.fail?.Invoke(errorInfo),
                    () => param.complete?.Invoke(null),
                    TAG,
                    nameof(GetShortcutMissionReward));
            };

            UNBridge.Call("getShortcutMissionReward", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    try
                    {
                        if (jsonData == null)
                        {
                            throw new InvalidOperationException("response is null");
                        }

                        string resultJson = jsonData.ToJson();
                        var result = JsonMapper.ToObject<TTGetShortcutMissionRewardResult>(resultJson);
                        if (result == null)
                        {
                            throw new InvalidOperationException("response cannot be parsed");
                        }
                        AsyncCallbackContract.InvokeTerminalAndComplete(
                            () => param.success?.Invoke(result),
                            () => param.complete?.Invoke(null),
                            TAG,
                            nameof(GetShortcutMissionReward));
                    }
                    catch (Exception ex)
                    {
                        TTSDKLog.Exception(TAG, ex);
                        failAndComplete(new ErrorInfo(-1, "invalid getShortcutMissionReward response"));
                    }
                },
                OnFail = (errorInfo) =>
                {
                    ErrorInfo failure = errorInfo ?? new ErrorInfo(-1, "getShortcutMissionReward failed");
                    failAndComplete(failure);
                },
                OnTimeout = () =>
                {
                    failAndComplete(new ErrorInfo(-1, "timeout"));
                }
            });
        }

        public override TTAppManager GetTTApp()
        {
            return TTAppManagerImpl.Instance;
        }

        /// <summary>
        /// Maps the response JSON to the typed result. complete receives null after success,
        /// failure or timeout.
        /// </summary>
        public override void ScanCode(TTScanCodeParam param)
        {
            UNBridge.Call("scanCode", null, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    var result = JsonMapper.ToObject<TTScanCodeSuccessCallbackResult>(jsonData.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }

        /// <summary>
        /// Sends type. param must be non-null, because type is read before the call.
        /// </summary>
        public override void GetLocation(TTGetLocationParam param)
        {
            var requestData = new JsonData
            {
                ["type"] = param.type
            };

            UNBridge.Call("getLocation", requestData, new BridgeCallBack()
            {
                OnSuccess = (jsonData) =>
                {
                    var result = JsonMapper.ToObject<TTGetLocationSuccessCallbackResult>(jsonData.ToJson());
                    param.success?.Invoke(result);
                    param.complete?.Invoke(null);
                },
                OnFail = (errorInfo) =>
                {
                    param.fail?.Invoke(errorInfo);
                    param.complete?.Invoke(null);
                },
                OnTimeout = () =>
                {
                    param.fail?.Invoke(new ErrorInfo(-1, "timeout"));
                    param.complete?.Invoke(null);
                }
            });
        }
        
        /// <summary>
        /// Returns false instead of throwing on any failure.
        /// </summary>
        public override bool Save<T>(T serializableObject, string saveName)
        {
            return SaveForWebGL(serializableObject, saveName);
        }
        
        /// <summary>
        /// The save runs in order: resolve a file name from the type and save name, serialise,
        /// then, under the save lock, make sure the directory exists, check the projected size
        /// against the limit, and publish. Any exception, including an unreadable directory size,
        /// gives false.
        /// </summary>
        private bool SaveForWebGL<T>(T serializableObject, string saveName)
        {
            if (serializableObject == null)
            {
                TTSDKLog.Error(TAG, "serializableObject == null");
                return false;
            }

            try
            {
                string safeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                // Serialising before the lock is taken keeps the locked section to file-system
                // work only.
                byte[] payload = SaveDataFormat.Serialize(serializableObject);

                lock (s_SaveFileLock)
                {
                    TTFileSystemManager fsMgr = GetTTFileSystemManager();
                    string dataRoot = GetUserDataRootForWebGL();
                    // The data directory is created on the first save. A non-empty error string
                    // from MkdirSync means the creation failed.
                    if (!fsMgr.AccessSync(dataRoot))
                    {
                        string error = fsMgr.MkdirSync(dataRoot, true);
                        if (!string.IsNullOrEmpty(error))
                        {
                            TTSDKLog.Error(TAG, "Create save directory failed, {0}", error);
                            return false;
                        }
                    }

                    string filePath = Path.Combine(dataRoot, safeName);
                    var store = new TTSaveFileStore(fsMgr);
                    // PrepareForRead runs on the target path before any size is measured. Its
                    // result is ignored here, whereas LoadForWebGL stops when it returns false.
                    SaveFileContract.PrepareForRead(store, filePath, WarnSaveTransaction);

                    // The current length of the file being replaced, or 0 when none exists, is
                    // passed to TryComputeProjectedSize separately from the directory total.
                    long existingSize = store.Exists(filePath) ? store.GetLength(filePath) : 0;
                    // GetUserDataDirSize throws when a listing or stat can't be read, and the
                    // outer catch turns that into false, so a size that can't be verified blocks
                    // the save.
                    long dirSize = GetUserDataDirSize(fsMgr, dataRoot);
                    long sizeLimit = GetUserDataSizeLimit();
                    // A false result stops the save before anything is written. The log records
                    // every input and the projected value.
                    if (!SaveFileContract.TryComputeProjectedSize(dirSize, existingSize, payload.Length, sizeLimit, out long projectedSize))
                    {
                        TTSDKLog.Error(TAG,
                            $"Saving data would exceed the user-data limit or the current size could not be verified. Current={dirSize}, existing={existingSize}, incoming={payload.Length}, projected={projectedSize}, limit={sizeLimit}.");
                        return false;
                    }

                    // The publish result is returned as the save result.
                    return SaveFileContract.TryPublish(store, filePath, payload, WarnSaveTransaction);
                }
            }
            catch (Exception e)
            {
                TTSDKLog.Error(TAG, "Exception when Save data {0}", e.ToString());
                return false;
            }
        }
        
        public override T LoadSaving<T>(string saveName)
        {
            return LoadForWebGL<T>(saveName);
        }
        
        /// <summary>
        /// Returns default(T) for a missing, empty or truncated file and on any exception, so
        /// callers cannot tell a missing save from an unreadable one.
        /// </summary>
        private T LoadForWebGL<T>(string saveName)
        {
            try
            {
                string safeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                lock (s_SaveFileLock)
                {
                    TTFileSystemManager fsMgr = GetTTFileSystemManager();
                    string filePath = Path.Combine(GetUserDataRootForWebGL(), safeName);
                    var store = new TTSaveFileStore(fsMgr);
                    if (!SaveFileContract.PrepareForRead(store, filePath, WarnSaveTransaction))
                    {
                        return default;
                    }

                    // The byte count read must be at least 1 and must match the stored length. For
                    // example, 100 bytes read against a stored length of 120 returns default.
                    byte[] bytes = fsMgr.ReadFileSync(filePath);
                    long length = store.GetLength(filePath);
                    if (bytes == null || bytes.Length < 1 ||
                        length < 1 || bytes.Length != length)
                    {
                        return default;
                    }

                    // Deserialisation reports whether the bytes used the legacy format. If they
                    // did, the file is rewritten in the current format before the value is
                    // returned.
                    T value = SaveDataFormat.Deserialize<T>(bytes, out bool usedLegacyFormat);
                    if (usedLegacyFormat)
                    {
                        // Runs while the load still holds the save lock. The rewrite calls the
                        // static size helper directly, and the C# lock is re-entrant on the same
                        // thread in any case.
                        TryRewriteLegacySave(fsMgr, store, filePath, length, value);
                    }
                    return value;
                }
            }
            catch(Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Re-serialises the loaded value and publishes it only when the projected size passes the
        /// limit, with the legacy file's length given as the size being replaced. Refusals and
        /// exceptions are only reported as warnings, and they never change the value the load
        /// returns.
        /// </summary>
        private void TryRewriteLegacySave<T>(
            TTFileSystemManager fileSystem,
            ISaveFileStore store,
            string filePath,
            long legacyLength,
            T value)
        {
            try
            {
                byte[] upgradedPayload = SaveDataFormat.Serialize(value);
                string dataRoot = GetUserDataRootForWebGL();
                long currentSize = GetUserDataDirSize(fileSystem, dataRoot);
                long sizeLimit = GetUserDataSizeLimit();
                if (!SaveFileContract.TryComputeProjectedSize(currentSize, legacyLength, upgradedPayload.Length, sizeLimit, out long projectedSize))
                {
                    WarnSaveTransaction("Loaded a legacy save but deferred its format rewrite because the projected size could not be accepted. Current=" + currentSize + ", legacy=" + legacyLength + ", incoming=" + upgradedPayload.Length + ", projected=" + projectedSize + ", limit=" + sizeLimit + ".");
                    return;
                }

                SaveFileContract.TryPublish(store, filePath, upgradedPayload, WarnSaveTransaction);
            }
            catch (Exception ex)
            {
                WarnSaveTransaction("Loaded a legacy save but its versioned rewrite failed: " + ex);
            }
        }
        
        public override void DeleteSaving<T>(string saveName)
        {
            DeleteForWebGL<T>(saveName);
        }
        
        /// <summary>
        /// Removes the save's files through SaveFileContract.DeleteArtifacts while holding the save
        /// lock. Exceptions are logged and not rethrown.
        /// </summary>
        private void DeleteForWebGL<T>(string saveName)
        {
            try
            {
                string safeName = SaveFileContract.ResolveSaveName(typeof(T), saveName);
                lock (s_SaveFileLock)
                {
                    string filePath = Path.Combine(GetUserDataRootForWebGL(), safeName);
                    SaveFileContract.DeleteArtifacts(new TTSaveFileStore(GetTTFileSystemManager()), filePath, WarnSaveTransaction);
                }
            }
            catch (Exception e)
            {
                // Logged so a failed delete is visible.
                TTSDKLog.Error(TAG, "Exception when Delete data {0}", e.ToString());
            }
        }
        
        /// <summary>
        /// Every save lives in a "data" folder under Unity's persistentDataPath.
        /// </summary>
        private string GetUserDataRootForWebGL()
        {
            return Path.Combine(Application.persistentDataPath, "data");
        }
        
        /// <summary>
        /// Locking wrapper used by GetSavingDiskSize. Exceptions from the static overload pass
        /// through to the caller.
        /// </summary>
        private long GetUserDataDirSize()
        {
            lock (s_SaveFileLock)
            {
                return GetUserDataDirSize(GetTTFileSystemManager(), GetUserDataRootForWebGL());
            }
        }

        /// <summary>
        /// Sums the stat sizes of the entries in the directory listing. A missing directory counts
        /// as 0. An unreadable listing, a missing stat or a negative size throws IOException, and
        /// the checked sum throws OverflowException, so callers never receive a partial total.
        /// </summary>
        private static long GetUserDataDirSize(TTFileSystemManager fileSystem, string directory)
        {
            if (!fileSystem.AccessSync(directory))
            {
                return 0;
            }

            long size = 0;
            string[] entries = fileSystem.ReadDirSync(directory);
            if (entries == null)
            {
                throw new IOException("Reading the save directory returned no result.");
            }

            foreach (string name in entries)
            {
                TTStatInfo stat = fileSystem.StatSync(Path.Combine(directory, name), false);
                if (stat == null || stat.size < 0)
                {
                    throw new IOException("Cannot verify save file size: " + name);
                }
                // Example: entries of 1,024 and 2,048 bytes give 3,072.
                size = checked(size + stat.size);
            }
            return size;
        }
        
        private long GetUserDataSizeLimit()
        {
            // The limit in megabytes comes from the config key userdata_limit, with 50 when it is
            // absent. Zero or negative values also fall back to 50.
            int limitInMB = TTUtils.GetConfigCenterValueByKey<int>("userdata_limit", 50);
            if (limitInMB <= 0)
            {
                limitInMB = 50; // 默认50M
            }

            // The value is cast to long before multiplying, so a large limit cannot overflow int.
            // 50 gives 50 * 1024 * 1024 = 52,428,800 bytes; if even the long product overflows,
            // checked throws instead of wrapping.
            return checked((long)limitInMB * 1024 * 1024);
        }
        
        /// <summary>
        /// Returns the directory size in bytes, or -1 when it can't be measured, for example when a
        /// file's stat fails.
        /// </summary>
        public override long GetSavingDiskSize()
        {
            try
            {
                return GetUserDataDirSize();
            }
            catch(Exception)
            {
                return -1;
            }
        }
        
        /// <summary>
        /// Unlinks each entry directly under the data directory while holding the save lock. A
        /// missing directory or a null listing returns quietly, and exceptions from UnlinkSync are
        /// not caught here.
        /// </summary>
        public override void ClearAllSavings()
        {
            lock (s_SaveFileLock)
            {
                TTFileSystemManager fsMgr = GetTTFileSystemManager();
                string dataRoot = GetUserDataRootForWebGL();

                if (!fsMgr.AccessSync(dataRoot))
                {
                    return;
                }

                string[] entries = fsMgr.ReadDirSync(dataRoot);
                if (entries == null)
                {
                    return;
                }

                foreach (string name in entries)
                {
                    string filePath = Path.Combine(dataRoot, name);
                    fsMgr.UnlinkSync(filePath);
                }
            }
        }

        private static void WarnSaveTransaction(string message)
        {
        }
    }
}
