/*
 * Forwards account requests from the game to the host app through UNBridge.Call and turns each
 * asynchronous reply into calls on the caller's delegates. Every method follows the same path:
 * optionally check a CanIUse flag, build a BridgeCallBack whose OnSuccess, OnFail and OnTimeout
 * handlers translate the JSON reply or error, then issue the named bridge call with a timeout in
 * milliseconds. No method returns a result directly, and the handlers read no instance state, so
 * calls are independent of each other. Most replies are judged by their "state" field, while the
 * settings, real-name and authorization calls treat any OnSuccess as success.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Each override creates its own BridgeCallBack per call, so repeated or overlapping calls each
    /// get their own handlers.
    /// </summary>
    internal sealed class TTAccountImpl : TTAccount
    {
        private const string TAG = "TTAccountImpl";
        /// <summary>
        /// Used by Login, CheckSession and both GetUserInfo bridge calls; GetUserInfoAuth passes
        /// its own 10000 instead.
        /// </summary>
        private const int TIME_OUT = 60000; // 60 seconds timeout
        /// <summary>
        /// Read as milliseconds like TIME_OUT, int.MaxValue is about 24.8 days.
        /// </summary>
        private const int INFINITY_TIME_OUT = int.MaxValue; // no timeout
        
        private LoginState m_LoginState = LoginState.None;

        public override void Login(
            TTAccount.OnLoginSuccessCallback successCallback,
            TTAccount.OnLoginFailedCallback failedCallback)
        {
            // Every Login failure goes through this wrapper, so failures reach failedCallback
            // through AsyncCallbackContract.InvokeCallback tagged "failure", just as success goes
            // through it tagged "success"; a null failedCallback is skipped by ?.Invoke.
            Action<string> invokeFailure = message =>
                AsyncCallbackContract.InvokeCallback(() => failedCallback?.Invoke(message), TAG, "Login", "failure");

            // When unsupported, Login still reports failure with "login not supported", unlike
            // CheckSession and GetUserInfo, which return without calling back.
            if (!CanIUse.Login)
            {
                TTSDKLog.Warning(TAG, "login not supported");
                invokeFailure("login not supported");
                return;
            }
            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                // Any exception thrown while reading the reply or in the success path is logged
                // and reported as "invalid login response" instead of escaping into the bridge.
                try
                {
                    TTSDKLog.Info(TAG, "Login callback received");

                    if (jsonData == null)
                    {
                        invokeFailure("invalid login response");
                        return;
                    }

                    // The comparison is exact and case-sensitive: "success" passes, while
                    // "SUCCESS" or a missing state (read as "") fails.
                    String state = jsonData.OptGetString("state", "");
                    if (state != "success")
                    {
                        TTSDKLog.Info(TAG, "login failed");
                        invokeFailure("invalid login response");
                        return;
                    }

                    // A missing code still counts as success and hands an empty string to
                    // successCallback.
                    String code = jsonData.OptGetString("code", "");
                    AsyncCallbackContract.InvokeCallback(() => successCallback?.Invoke(code), TAG, "Login", "success");
                }
                catch (Exception e)
                {
                    TTSDKLog.Exception(TAG, e);
                    invokeFailure("invalid login response");
                }
            };

            cb.OnFail = errorInfo =>
            {
                // errorInfo may be null here; then the message falls back to "login failed" and
                // the logged code to -1.
                String errStr = errorInfo?.ErrMsg ?? "login failed";
                TTSDKLog.Info(TAG, "login failed, err: {0}, errMsg: {1}", errorInfo?.ErrorCode ?? -1, errStr);
                invokeFailure(errStr);
            };

            cb.OnTimeout = delegate()
            {
                TTSDKLog.Info(TAG, "login failed, err: time out");
                invokeFailure("login time out");
            };

            // Login sends an empty JsonData object as its payload, while CheckSession and the
            // plain GetUserInfo pass null.
            var dict = new JsonData();

            UNBridge.Call("starkLogin", dict, cb, TIME_OUT);
        }

        public override void CheckSession(
            TTAccount.OnCheckSessionSuccessCallback successCallback,
            TTAccount.OnCheckSessionFailedCallback failedCallback)
        {
            // When unsupported, the method returns without invoking either callback.
            if (!CanIUse.CheckSession)
            {
                return;
            }

            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                TTSDKLog.Info(TAG, "CheckSession callback received");

                // The state is read with the indexer and compared exactly; any value other than
                // "success" reports the fixed message "parse login json exception".
                String state = (String)jsonData["state"];
                if (state == "success")
                {
                    successCallback?.Invoke();
                }
                else
                {
                    TTSDKLog.Info(TAG, "CheckSession failed");
                    failedCallback?.Invoke("parse login json exception");
                }
            };

            cb.OnFail = delegate (ErrorInfo errorInfo)
            {
                TTSDKLog.Info(TAG, "CheckSession failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                // The host's ErrMsg is passed through unchanged as the failure reason.
                failedCallback?.Invoke(errorInfo.ErrMsg);
            };

            cb.OnTimeout = delegate()
            {
                TTSDKLog.Info(TAG, "CheckSession failed, err: time out");
                failedCallback?.Invoke("CheckSession time out");
            };

            UNBridge.Call("starkCheckSession", null, cb, TIME_OUT);
        }

        public override void GetUserInfo(
            TTAccount.OnGetUserInfoSuccessCallback successCallback,
            TTAccount.OnGetUserInfoFailedCallback failedCallback)
        {
            // As in CheckSession, an unsupported call returns without invoking either callback.
            if (!CanIUse.GetUserInfo)
            {
                return;
            }

            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                TTSDKLog.Info(TAG, "GetUserInfo callback received");

                String state = (String)jsonData["state"];
                // Case-insensitive, so "Success" or "SUCCESS" also count, unlike the exact test in
                // Login and CheckSession.
                if (state.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    var userInfo = new TTUserInfo();
                    // Each field is read with the indexer; where that yields null, the ?? default
                    // ("" or 0 for gender) is cast instead.
                    userInfo.avatarUrl = (String)(jsonData["avatarUrl"] ?? "");
                    userInfo.nickName = (String)(jsonData["nickName"] ?? "");
                    userInfo.gender = (Int32)(jsonData["gender"] ?? 0);
                    userInfo.city = (String)(jsonData["city"] ?? "");
                    userInfo.province = (String)(jsonData["province"] ?? "");
                    userInfo.country = (String)(jsonData["country"] ?? "");
                    userInfo.language = (String)(jsonData["language"] ?? "");

                    // Only the seven basic profile fields are set here; signature, encryptedData,
                    // iv, cloudId and the real-name status are filled only by the four-argument
                    // overload.
                    successCallback?.Invoke(ref userInfo);
                }
                else
                {
                    TTSDKLog.Info(TAG, "GetUserInfo failed");
                    failedCallback?.Invoke("parse login json exception");
                }
            };

            cb.OnFail = delegate (ErrorInfo errorInfo)
            {
                TTSDKLog.Info(TAG, "GetUserInfo failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                failedCallback?.Invoke(errorInfo.ErrMsg);
            };

            cb.OnTimeout = delegate()
            {
                TTSDKLog.Info(TAG, "GetUserInfo failed, err: time out");
                failedCallback?.Invoke("GetUserInfo time out");
            };

            // Calls "getUcUserInfo" with no request payload, so no credential flags are sent.
            UNBridge.Call("getUcUserInfo", null, cb, TIME_OUT);
        }

        /// <summary>
        /// Asks the host whether user-info access is granted; unlike most methods here, it runs
        /// without a CanIUse check.
        /// </summary>
        public override void GetUserInfoAuth(TTAccount.OnGetUserInfoAuthSuccess onGetUserInfoAuth, TTAccount.OnGetUserInfoAuthFail onGetUserInfoAuthFail)
        {
            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                TTSDKLog.Info(TAG, "GetUserInfoAuth callback received");

                String state = (String)jsonData["state"];
                if (state.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    // The granted flag comes from the "userInfoauth" key and is cast straight to
                    // bool.
                    onGetUserInfoAuth?.Invoke((bool)jsonData["userInfoauth"]);
                }
                else
                {
                    TTSDKLog.Info(TAG, "GetUserInfoAuth failed");
                    onGetUserInfoAuthFail?.Invoke("parse login json exception");
                }
            };

            cb.OnFail = delegate (ErrorInfo errorInfo)
            {
                TTSDKLog.Info(TAG, "GetUserInfoAuth failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                onGetUserInfoAuthFail?.Invoke(errorInfo.ErrMsg);
            };

            cb.OnTimeout = delegate ()
            {
                TTSDKLog.Info(TAG, "GetUserInfoAuth failed, err: time out");
                onGetUserInfoAuthFail?.Invoke("GetUserInfoAuth time out");
            };

            // Uses a 10000 ms (10 second) timeout, shorter than the 60-second TIME_OUT of the
            // other queries.
            UNBridge.Call("getUserInfoAuth", null, cb, 10000);
        }

        /// <summary>
        /// Opens the host's settings screen through "openSetting" and reports the same userInfoauth
        /// flag as GetUserInfoAuth, reusing its delegate types.
        /// </summary>
        public override void OpenSettingsPanel(TTAccount.OnGetUserInfoAuthSuccess onGetUserInfoAuth, TTAccount.OnGetUserInfoAuthFail onGetUserInfoAuthFail)
        {
            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                TTSDKLog.Info(TAG, "OpenUserInfoAuthSettings callback received");
                String state = (String)jsonData["state"];
                if (state.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    onGetUserInfoAuth?.Invoke((bool)jsonData["userInfoauth"]);
                }
                else
                {
                    TTSDKLog.Info(TAG, "OpenUserInfoAuthSettings failed");
                    onGetUserInfoAuthFail?.Invoke("parse login json exception");
                }
            };

            cb.OnFail = delegate (ErrorInfo errorInfo)
            {
                TTSDKLog.Info(TAG, "OpenUserInfoAuthSettings failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                onGetUserInfoAuthFail?.Invoke(errorInfo.ErrMsg);
            };
            // With INFINITY_TIME_OUT and no OnTimeout handler assigned, the call ends only through
            // OnSuccess or OnFail.
            UNBridge.Call("openSetting", null, cb, INFINITY_TIME_OUT);
        }

        public override void GetSetting(TTAccount.OnGetSettingSuccess onGetSettingSuccess, TTAccount.OnGetSettingFail onGetSettingFail)
        {
            // When unsupported, it calls ITTAPI.ShowNotSupportMessage and returns without invoking
            // either delegate.
            if (!CanIUse.GetSetting)
            {
                ITTAPI.ShowNotSupportMessage("GetSetting");
                return;
            }
            String methodName = "getAuthSetting";
            // No timeout argument is passed, so UNBridge.Call's own default applies here, unlike
            // OpenSetting.
            UNBridge.Call(methodName, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    AuthSetting val = new AuthSetting();
                    // A missing "authSetting" object yields an empty JsonData, giving an empty
                    // AuthSetting rather than a failure.
                    JsonData authSetting = res.OptGetObject("authSetting", new JsonData());
                    foreach (var key in authSetting.Keys)
                    {
                        // Each key in the reply becomes one entry, with false as OptGetBoolean's
                        // default; for example {"authSetting": {"a": true}} gives an AuthSetting
                        // holding a = true.
                        val.Add(key, authSetting.OptGetBoolean(key, false));
                    }
                    TTSDKLog.Info(TAG, methodName + " success");
                    onGetSettingSuccess?.Invoke(val);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    onGetSettingFail?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, methodName + " timeout");
                    // Timeouts report "getAuthSetting:timeout", built from methodName.
                    onGetSettingFail?.Invoke(methodName + ":timeout");
                }
            });
        }

        public override void OpenSetting(TTAccount.OnOpenSettingSuccess onOpenSettingSuccess, TTAccount.OnOpenSettingFail onOpenSettingFail)
        {
            // Same gate as GetSetting: unsupported calls show the not-supported message and
            // deliver nothing.
            if (!CanIUse.OpenSetting)
            {
                ITTAPI.ShowNotSupportMessage("OpenSetting");
                return;
            }
            String methodName = "openAuthSetting";
            // Parses the reply exactly as GetSetting does, but calls "openAuthSetting" and waits
            // with INFINITY_TIME_OUT.
            UNBridge.Call(methodName, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    AuthSetting val = new AuthSetting();
                    JsonData authSetting = res.OptGetObject("authSetting", new JsonData());
                    foreach (var key in authSetting.Keys)
                    {
                        val.Add(key, authSetting.OptGetBoolean(key, false));
                    }
                    TTSDKLog.Info(TAG, methodName + " success");
                    onOpenSettingSuccess?.Invoke(val);
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    onOpenSettingFail?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, methodName + " timeout");
                    onOpenSettingFail?.Invoke(methodName + ":timeout");
                }
            }, INFINITY_TIME_OUT);
        }

        /// <summary>
        /// Issues one long-lived bridge call whose reply reaches onRealNameAuth only when the host
        /// sends "result": true.
        /// </summary>
        public override void SetRealNameAuthenticationCallback(OnRealNameAuthentication onRealNameAuth)
        {
            var bridgeCallback = new BridgeCallBack();
            bridgeCallback.OnSuccess = (JsonData data) => {
                if (data != null)
                {
                    // The "result" value is cast straight to bool; a false result is logged but
                    // never reaches onRealNameAuth.
                    var state = (bool)data["result"];
                    TTSDKLog.Info(TAG, "RealNameAuthenticationState " + state);
                    if (state)
                        onRealNameAuth?.Invoke();
                }
                else
                    TTSDKLog.Error(TAG, "RealNameAuthenticationState data == null");
            };
            // Failures are only logged; the caller's delegate is not told about them.
            bridgeCallback.OnFail = (ErrorInfo errorInfo) => {
                TTSDKLog.Error(TAG, "RealNameAuthenticationState onFailed");
            };

            UNBridge.Call("getRealNameAuthenticationResult", null, bridgeCallback, INFINITY_TIME_OUT);
        }

        /// 获取用户信息，包含 cloudID
        public override void GetUserInfo(
            bool withCredentials,
            TTAccount.OnGetUserInfoSuccessCallback successCallback,
            TTAccount.OnGetUserInfoFailedCallback failedCallback)
        {
            // Forwards to the four-argument overload with withRealNameAuthenticationInfo set to
            // false.
            GetUserInfo(withCredentials, false, successCallback, failedCallback);
        }

        /// 获取用户信息，withRealNameAuthenticationInfo 为 true 时，返回结果中包含用户实名认证结果
        public override void GetUserInfo(
            bool withCredentials,
            bool withRealNameAuthenticationInfo,
            TTAccount.OnGetUserInfoSuccessCallback successCallback,
            TTAccount.OnGetUserInfoFailedCallback failedCallback)
        {
            // An unsupported call returns silently, as in the parameterless GetUserInfo.
            if (!CanIUse.GetUserInfo)
            {
                return;
            }

            var cb = new UNBridgeLib.BridgeCallBack();
            cb.OnSuccess = delegate (JsonData jsonData)
            {
                TTSDKLog.Info(TAG, "GetUserInfo callback received");

                String state = (String)jsonData["state"];
                // Like the parameterless overload, the state test ignores case.
                if (state.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    // Besides the basic profile fields, this reads signature, encryptedData, iv
                    // and cloudId with the same null fallbacks, while realNameAuthenticationStatus
                    // uses OptGetString and defaults to "" when absent.
                    var userInfo = new TTUserInfo
                    {
                        avatarUrl = (String)(jsonData["avatarUrl"] ?? ""),
                        nickName = (String)(jsonData["nickName"] ?? ""),
                        gender = (Int32)(jsonData["gender"] ?? 0),
                        city = (String)(jsonData["city"] ?? ""),
                        province = (String)(jsonData["province"] ?? ""),
                        country = (String)(jsonData["country"] ?? ""),
                        language = (String)(jsonData["language"] ?? ""),
                        signature = (String)(jsonData["signature"] ?? ""),
                        encryptedData = (String)(jsonData["encryptedData"] ?? ""),
                        iv = (String)(jsonData["iv"] ?? ""),
                        cloudId = (String)(jsonData["cloudId"] ?? ""),
                        realNameAuthenticationStatus = jsonData.OptGetString("realNameAuthenticationStatus", "")
                    };

                    successCallback?.Invoke(ref userInfo);
                }
                else
                {
                    TTSDKLog.Info(TAG, "GetUserInfo failed");
                    failedCallback?.Invoke("parse login json exception");
                }
            };

            cb.OnFail = delegate (ErrorInfo errorInfo)
            {
                TTSDKLog.Info(TAG, "GetUserInfo failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                failedCallback?.Invoke(errorInfo.ErrMsg);
            };

            cb.OnTimeout = delegate ()
            {
                TTSDKLog.Info(TAG, "GetUserInfo failed, err: time out");
                failedCallback?.Invoke("GetUserInfo time out");
            };

            var dict = new JsonData();
            // Both flags travel in the request; the three-argument overload with withCredentials
            // true sends {"withCredentials": true, "withRealNameAuthenticationInfo": false}.
            dict["withCredentials"] = withCredentials;
            dict["withRealNameAuthenticationInfo"] = withRealNameAuthenticationInfo;
            // Uses the separate bridge method "getUcUserInfoWithCredentials" rather than the
            // parameterless overload's "getUcUserInfo".
            UNBridge.Call("getUcUserInfoWithCredentials", dict, cb, TIME_OUT);
        }

        /// 拉起实名认证窗口
        /// successCallback: 认证成功回调
        public override void AuthenticateRealName(TTAccount.OnAuthenticateRealNameSuccessCallback successCallback, TTAccount.OnAuthenticateRealNameFailedCallback failedCallback)
        {
            String methodName = "authenticateRealName";
            // When unsupported, it shows the not-supported message and returns without invoking
            // either callback.
            if (!CanIUse.AuthenticateRealName)
            {
                ITTAPI.ShowNotSupportMessage("AuthenticateRealName");
                return;
            }
            // No timeout argument is passed, so UNBridge.Call's default applies.
            UNBridge.Call(methodName, null, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    TTSDKLog.Info(TAG, $"{methodName} success, {res}");
                    // Success passes only the reply's "errMsg" text, or "" when absent; nothing
                    // else in the reply is read.
                    successCallback?.Invoke(res.OptGetString("errMsg", ""));
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    failedCallback?.Invoke(errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, methodName + " timeout");
                    failedCallback?.Invoke(methodName + ":timeout");
                }
            });
        }

        public override void ShowObbevanOpenAuth(Dictionary<string, ObbevanPermissionScopeStatus> scopes, TTAccount.OnShowObbevanOpenAuthSuccessCallback successCallback, TTAccount.OnShowObbevanOpenAuthFailedCallback failedCallback)
        {
            // Unsupported calls show the not-supported message and deliver nothing to either
            // callback.
            if (!CanIUse.ShowObbevanOpenAuth)
            {
                ITTAPI.ShowNotSupportMessage("ShowObbevanOpenAuth");
                return;
            }
            var param = new JsonData();
            // Each scope becomes a key whose value is the enum's integer; a scope "s" whose status
            // converts to 1 gives {"scopes": {"s": 1}} in the request.
            foreach (var kvp in scopes)
            {
                param[kvp.Key] = new JsonData((int)kvp.Value);
            }
            
            var dataRequest = new JsonData();
            dataRequest["scopes"] = param;

            string methodName = "showObbevanOpenAuth";

            UNBridge.Call(methodName, dataRequest, new BridgeCallBack()
            {
                OnSuccess = (res) =>
                {
                    var grantPermissions = new List<string>();
                    // A missing "grantPermissions" array is treated as empty, and each element is
                    // turned into a string with ToString.
                    var recordedPermissions = res.OptGetJsonArray("grantPermissions", new JsonData());
                    foreach (var perm in recordedPermissions)
                    {
                        grantPermissions.Add(perm.ToString());
                    }
                    
                    TTSDKLog.Info(TAG, $"{methodName} success, {res}");
                    // Delivers errMsg and ticket, each "" when absent, plus the granted
                    // permissions in reply order.
                    successCallback?.Invoke(res.OptGetString("errMsg", ""), 
                        res.OptGetString("ticket", ""), 
                        grantPermissions.ToArray());
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"{methodName} failed, err: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    // The host's numeric error code is passed through along with the message, so
                    // callers can tell failures apart.
                    failedCallback?.Invoke(errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, methodName + " timeout");
                    // Timeouts report the fixed code 30001 together with methodName + ":timeout".
                    failedCallback?.Invoke(30001, methodName + ":timeout");
                }
            }, INFINITY_TIME_OUT);
        }
    }
}
