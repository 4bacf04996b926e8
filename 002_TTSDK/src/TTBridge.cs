/*
 * Layers checks and reply conversion over UNBridge for calls into the host. IsBridgeAvailable
 * probes the host once and caches the answer, and reports false in the editor without probing.
 * ValidateNativeMethod gates most calls: inside the container runtime each method name is probed
 * once and remembered in a supported or unsupported list, so a missing method is logged only on
 * first use and its later calls are skipped. Asynchronous overloads forward name, data, callback
 * and optional timeout; synchronous ones read a JsonData reply and convert it to a scalar T, or
 * parse a bracketed string reply into a list or map. All caches are static fields shared by every
 * caller.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using System.Collections.Generic;
using System.Linq;
using TTSDK.UNBridgeLib.JSEnvProvider;
using UnityEngine;

namespace TTSDK
{
    internal class TTBridge : UNBridge
    {
        private static readonly string TAG = "TTBridge";
        /// <summary>
        /// Starts true but is only read after the checked flag is set; its starting value matters
        /// only to InvalidateAvailabilityCache, which restores it.
        /// </summary>
        private static bool s_IsBridgeAvailable = true;
        private static bool s_IsBridgeAvailableChecked = false;

        /// <summary>
        /// The editor check comes first, so forceRefresh cannot trigger a probe there; otherwise
        /// the flag is cleared and the single probe below reruns, its result cached until the next
        /// refresh or invalidation.
        /// </summary>
        public static bool IsBridgeAvailable(bool forceRefresh = false)
        {
            if (Application.isEditor)
            {
                return false;
            }

            if (forceRefresh)
            {
                // It's necessary to refresh the state of the platform
                s_IsBridgeAvailableChecked = false;
            }

            if (!s_IsBridgeAvailableChecked)
            {
                s_IsBridgeAvailable =
                    HasNativeAPI("isInStarkContainer");
                s_IsBridgeAvailableChecked = true;
                TTSDKLog.Info(TAG, "s_IsBridgeAvailable: {0}", s_IsBridgeAvailable);
            }
            return s_IsBridgeAvailable;
        }

        /// <summary>
        /// Restores both fields to their starting values so the next IsBridgeAvailable call probes
        /// again; unlike forceRefresh it also drops the cached answer at once.
        /// </summary>
        internal static void InvalidateAvailabilityCache()
        {
            s_IsBridgeAvailable = true;
            s_IsBridgeAvailableChecked = false;
        }
        ///将所有支持的接口暂时存储起来，以防每次调用都要重新检查一遍
        private static readonly List<string> s_SupportMethed = new List<string>();

        /// <summary>
        /// Names the host reported as missing; both lists are searched before probing and only the
        /// probe adds to them, so a name is probed once.
        /// </summary>
        private static readonly List<string> s_NotSupportMethed = new List<string>();

        /// <summary>
        /// Returns false for a null or known-missing method and true otherwise. Outside the
        /// container runtime every non-null method passes without probing, so the caches fill only
        /// inside it. Example: the first call with an unknown name probes, adds it to the
        /// unsupported list, logs (and in debug builds toasts) once and returns false; a second
        /// call returns false from the list with no log.
        /// </summary>
        protected static bool ValidateNativeMethod(TTNativeMethod nativeMethod)
        {
            if (nativeMethod == null)
            {
                TTSDKLog.Error(TAG, "Calling a native method with null nativeMethod object");
                return false;
            }

            if (!TTUtils.IsContainerRuntime())
            {
                return true;
            }

            if (s_SupportMethed.Contains(nativeMethod.Method))
            {
                return true;
            }

            if (s_NotSupportMethed.Contains(nativeMethod.Method))
            {
                return false;
            }

            if (!HasNativeAPI(nativeMethod.Method))
            {
                //打印日志，添加到黑名单，避免重复调用
                s_NotSupportMethed.Add(nativeMethod.Method);

                var logInfo = $"Native method {nativeMethod.Method} not existed, check if your SDK version matches.";
                if (Debug.isDebugBuild)
                {
                    TTUtils.ShowToast(logInfo,3);
                }

                TTSDKLog.Error(TAG, logInfo);

                return false;
            }
            else
            {
                s_SupportMethed.Add(nativeMethod.Method);
                return true;
            }
        }

        /// <summary>
        /// Unlike the callback overloads, this one skips ValidateNativeMethod, so unknown names
        /// reach the bridge unchecked, and a null nativeMethod forwards a null name and data.
        /// </summary>
        public static void Call(TTNativeMethod nativeMethod)
        {
            Call(nativeMethod?.Method, nativeMethod?.Data);
        }

        public static void Call(TTNativeMethod nativeMethod, BridgeCallBack callback)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                Call(nativeMethod?.Method, nativeMethod?.Data, callback);
            }
        }
        
        /// <summary>
        /// Goes straight to WebGlUtils.CallNative with call type 0 and an empty callback id after
        /// UNBridge.InitBridge, instead of through UNBridge.Call.
        /// </summary>
        public static void CallDontUseLoom(string target, JsonData param)
        {
            UNBridge.InitBridge();
            WebGlUtils.CallNative(0, target, param, "");

        }
        /// <summary>
        /// Same direct path, but the caller picks type and callback id, and UNBridge.InitBridge is
        /// not called first.
        /// </summary>
        public static void CallNativeDontUseLoom(int type, string target, JsonData param, string callbackId)
        {
            WebGlUtils.CallNative(type, target, param, callbackId);

        }

        /// <summary>
        /// Fire-and-forget: the outcome only reaches the logs, plus a debug toast on failure or
        /// timeout; nothing comes back to the caller. A null method is rejected here before
        /// validation sees it.
        /// </summary>
        public static void CallWithDefaultCallback(TTNativeMethod nativeMethod)
        {
            if (nativeMethod == null)
            {
                TTSDKLog.Error(TAG, "Calling a native method with null nativeMethod object");
                return;
            }
    
            TTSDKLog.Debug(TAG, "BridgeCall: {0}", nativeMethod.Method);
            Call(nativeMethod, new BridgeCallBack
            {
                OnSuccess = (jsonData) =>
                {
                    TTSDKLog.Debug(TAG, nativeMethod.Method + " BridgeCallBack.OnSuccess");
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, nativeMethod.Method + " BridgeCallBack.OnFailed, code: {0}, errMsg: {1}",
                        errorInfo.ErrorCode, errorInfo.ErrMsg);
                    TTSDKLog.ShowDebugToast(nativeMethod.Method + " Invoke Error. errcode : " +
                                            errorInfo.ErrorCode.ToString() + "  errmsg : " +
                                            errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, nativeMethod.Method + " BridgeCallBack.OnTimeout");
                    TTSDKLog.ShowDebugToast(nativeMethod.Method + " Invoke timeout");
                }
            });
        }

        /// <summary>
        /// When validation fails, neither the call nor any callback happens.
        /// </summary>
        public static void Call(TTNativeMethod nativeMethod, BridgeCallBack callback, long timeout)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                Call(nativeMethod?.Method, nativeMethod?.Data, callback, timeout);
            }
        }

        /// <summary>
        /// Skips validation's caches and logging: it asks HasNativeAPI on every call and reports
        /// true only for a JSON boolean true. A null reply, a string "true" or a number 1 all yield
        /// false.
        /// </summary>
        internal static bool CallBootstrapBoolean(TTNativeMethod nativeMethod)
        {
            if (nativeMethod == null || !HasNativeAPI(nativeMethod.Method))
            {
                return false;
            }

            var result = CallSync(nativeMethod.Method, nativeMethod.Data);
            return result != null && result.IsBoolean && (bool) result;
        }

        /// <summary>
        /// The reply's JSON kind must match T: boolean for bool, double for double or float,
        /// integer for long or int, string for string. Any other pairing leaves result null and
        /// returns default(T); e.g. an integer reply 3 requested as double gives 0.0, since
        /// IsDouble is false.
        /// </summary>
        public static T CallSync<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                var jsonData = CallSync(nativeMethod?.Method, nativeMethod?.Data);
                if (jsonData == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSync returns null when calling " + nativeMethod.Method);
                    }

                    // A null reply yields -1 for int, so it can be told from a real 0, but plain
                    // default for every other T (0 for long, false for bool, null for string).
                    return typeof(T) == typeof(int) ? ((T) (object) (-1)) : default(T);
                }

                object result = null;
                if (jsonData.IsBoolean)
                {
                    if (typeof(T) == typeof(bool))
                    {
                        result = (bool) jsonData;
                    }
                }
                else if (jsonData.IsDouble)
                {
                    if (typeof(T) == typeof(double))
                    {
                        result = (double) jsonData;
                    }
                    else if (typeof(T) == typeof(float))
                    {
                        result = Convert.ToSingle((double) jsonData);
                    }
                }
                else if (jsonData.IsLong || jsonData.IsInt)
                {
                    if (typeof(T) == typeof(long))
                    {
                        result = (long) jsonData;
                    }
                    else if (typeof(T) == typeof(int))
                    {
                        result = (int) jsonData;
                    }
                }
                else if (jsonData.IsString)
                {
                    if (typeof(T) == typeof(string))
                    {
                        result = (string) jsonData;
                    }
                }
                else if (jsonData.IsArray || jsonData.IsObject)
                {
                    // Arrays and objects are never converted here, whatever T is.
                    TTSDKLog.Error("CallSync", "Return type {0}, use CallSyncList or CallSyncMap instead when calling {1}",
                        jsonData.GetJsonType(), nativeMethod.Method);
                    return default(T);
                }

                return result == null ? default(T) : (T) result;
            }

            // Reached only when validation fails; here an int T gets 0, not the -1 used for a null
            // reply.
            TTSDKLog.Error("CallSync", "Invalid nativeMethod: " + nativeMethod?.Method);
            return default(T);
        }

        /// <summary>
        /// Expects a string reply shaped like "[a,b,c]", not a JSON array. Example with T=int:
        /// "[1,2,3]" loses its brackets, splits on commas into "1", "2", "3", and
        /// Convert.ChangeType turns each into an int, giving {1,2,3}. Items are not trimmed, so
        /// with T=string "[a, b]" gives "a" and " b", and a comma inside an item splits it. "[]",
        /// any non-string reply and any unbracketed string all reach the error log and return null,
        /// never an empty list; an item that fails to convert throws out of this method.
        /// </summary>
        public static IList<T> CallSyncList<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                var resultJsonData = CallSync(nativeMethod?.Method, nativeMethod?.Data);
                if (resultJsonData == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSyncList returns null when calling " + nativeMethod.Method);
                    }

                    return null;
                }

                if (resultJsonData.IsString)
                {
                    var resultString = (string) resultJsonData;
                    if (resultString.StartsWith("[") && resultString.EndsWith("]"))
                    {
                        var substring = resultString.Substring(1, resultString.Length - 2);
                        if (!string.IsNullOrEmpty(substring))
                        {
                            var strings = substring.Split(new[] {','});
                            IList<T> result = new List<T>(strings.Length);
                            for (int index = 0; index < strings.Length; index++)
                            {
                                T item = (T) Convert.ChangeType(strings[index], typeof(T));
                                result.Add(item);
                            }

                            return result;
                        }
                    }
                }
            }

            TTSDKLog.Error("CallSync", "CallSyncList failed when calling " + nativeMethod?.Method);
            return null;
        }

        /// <summary>
        /// Expects a string reply shaped like "{k=v, k=v}". Example with T=int: "{hp=10, mp=5}"
        /// splits on commas, each pair is trimmed and split on '=', keys are trimmed again, giving
        /// {hp:10, mp:5}.
        /// </summary>
        public static IDictionary<string, T> CallSyncMap<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                var resultJsonData = CallSync(nativeMethod?.Method, nativeMethod?.Data);
                if (resultJsonData == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSyncList returns null when calling " + nativeMethod.Method);
                    }

                    return null;
                }

                TTSDKLog.Debug(TAG, "TTBridge map response jsonType {0}", resultJsonData.GetJsonType());
                if (resultJsonData.IsString)
                {
                    var resultString = (string) resultJsonData;
                    if (resultString.StartsWith("{") && resultString.EndsWith("}"))
                    {
                        var substring = resultString.Substring(1, resultString.Length - 2);
                        // An empty "{}" falls through to the failure log and returns null rather
                        // than an empty map.
                        if (!string.IsNullOrEmpty(substring))
                        {
                            var keyValues = substring.Split(new[] {','});
                            IDictionary<string, T> result = new Dictionary<string, T>(keyValues.Length);
                            for (int index = 0; index < keyValues.Length; index++)
                            {
                                var keyValue = keyValues[index].Trim();
                                var kvs = keyValue.Split(new[] {'='});
                                // Pairs without exactly one '=' are skipped silently, so a value
                                // containing '=' or ',' is lost or broken up.
                                if (kvs != null && kvs.Length == 2)
                                {
                                    // Values are not trimmed, so with T=string "a = x" maps "a" to
                                    // " x"; a repeated key makes Dictionary throw, as does a value
                                    // Convert.ChangeType cannot convert.
                                    result.Add(new KeyValuePair<string, T>(kvs[0].Trim(),
                                        (T) Convert.ChangeType(kvs[1], typeof(T))));
                                }
                            }

                            return result;
                        }
                    }
                }
            }

            TTSDKLog.Error("CallSync", "CallSyncMap failed when calling " + nativeMethod?.Method);
            return null;
        }

        /// <summary>
        /// Adapts a bare delegate to the object-based UNBridge.RegisterAPI by wrapping it in a
        /// BridgeAPI.
        /// </summary>
        public static void RegisterAPI(string mehodID, OnCallBridgeAPI method)
        {
            RegisterAPI(mehodID, new BridgeAPI{OnCallBridgeAPI = method});
        }
    }
}
