/*
 * Wraps UNBridge calls to the container, adding method checks and result conversion. The two- and
 * three-argument Call overloads and the CallSync family first pass the method through
 * ValidateNativeMethod. Inside the container it probes each name once with HasNativeAPI and caches
 * the outcome in two static lists; outside the container every name passes. CallSync converts a
 * scalar JSON result to T, while CallSyncList and CallSyncMap parse a result that arrives as one
 * bracketed string. IsBridgeAvailable caches a separate isInStarkContainer probe, and the
 * DontUseLoom methods go straight to WebGlUtils.CallNative.
 */
using System; 
using System.Collections; 
using System.Collections.Generic; 
using TTSDK.UNBridgeLib;  
using TTSDK.UNBridgeLib.LitJson;  
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// Unity Bridge 核心类，用于与运行期小游戏容器/平台进行交互
    /// </summary>
    internal class TTBridge : UNBridge
    {
        
        private static readonly string TAG = "TTBridge";
        
        /// <summary>
        /// Cached result of the isInStarkContainer probe. It is only read once
        /// s_IsBridgeAvailableChecked is true.
        /// </summary>
        private static bool s_IsBridgeAvailable = true;
        private static bool s_IsBridgeAvailableChecked = false;
        /// <summary>
        /// 判断 Bridge 是不是可用的
        /// </summary>
        /// <param name="forceRefresh"> 强制刷新可用状态，判断 Bridge 是否准备好了 </param>
        public static bool IsBridgeAvailable(bool forceRefresh = false) 
        {
            // In the Unity editor the answer is always false, and the cache is neither read nor
            // filled.
            if (Application.isEditor) 
            {
                return false;
            }
            if (forceRefresh)
            {
                s_IsBridgeAvailableChecked = false;
            }

            // The probe runs once. Later calls return the cached value until forceRefresh or
            // InvalidateAvailabilityCache clears the flag.
            if (!s_IsBridgeAvailableChecked)
            {
                s_IsBridgeAvailable = HasNativeAPI("isInStarkContainer");
                s_IsBridgeAvailableChecked = true;
            }
            return s_IsBridgeAvailable;
        }

        /// <summary>
        /// Clears the cache so the next IsBridgeAvailable call outside the editor probes again. The
        /// true written here is overwritten by that probe before any call can return it.
        /// </summary>
        internal static void InvalidateAvailabilityCache()
        {
            s_IsBridgeAvailable = true;
            s_IsBridgeAvailableChecked = false;
        }
     
        
        /// <summary>
        /// Names that HasNativeAPI found present or absent. Each name lands in at most one of the
        /// two lists, so each method is probed at most once.
        /// </summary>
        private static readonly List<string> s_SupportMethed = new List<string>();
        
        private static readonly List<string> s_NotSupportMethed = new List<string>();

        /// <summary>
        /// 验证 native method 是可用 的，顺便缓存一下检查结果
        /// </summary>
        /// <param name="nativeMethod">要检查的 native method 名称</param>
        /// <returns>check result</returns>
        protected static bool ValidateNativeMethod(TTNativeMethod nativeMethod)
        {
            if (nativeMethod == null)
            {
                TTSDKLog.Error(TAG, "Calling a native method with null nativeMethod object");
                return false;
            }

            // Outside the container no probe runs and nothing is cached, so every non-null method
            // is accepted.
            if (!TTUtils.IsContainerRuntime()) 
            {
                // not in tt container, maybe calling browser api.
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
            
            // A missing method is added to the absent list before the message is built. So the
            // toast, shown in debug builds only, and the error log appear once per method name.
            if (!HasNativeAPI(nativeMethod.Method))
            {
                s_NotSupportMethed.Add(nativeMethod.Method);
                string notExistedMethodErrorMessage = string.Format("Native method {0} not existed, check if your SDK version matches.", nativeMethod.Method);
                if (Debug.isDebugBuild)
                {
                    TTUtils.ShowToast(notExistedMethodErrorMessage, 3);               
                }
                TTSDKLog.Error(TAG, notExistedMethodErrorMessage);
                return false;
            }
            s_SupportMethed.Add(nativeMethod.Method);
            return true;
        }

        /// <summary>
        /// 以异步方式调用原生方法，监听结果
        /// </summary>
        /// <param name="nativeMethod"> 原生方法 </param>
        public static void Call(TTNativeMethod nativeMethod)
        {
            // Unlike the other overloads, this one skips ValidateNativeMethod and passes no
            // callback. A null nativeMethod sends a null method name and null data.
            UNBridge.Call(nativeMethod?.Method, nativeMethod?.Data);
        }

        /// <summary>
        /// 以异步方式调用原生方法，监听结果
        /// </summary>
        /// <param name="nativeMethod"> 原生方法 </param>
        /// <param name="callback"> 结果回调 </param>
        public static void Call(TTNativeMethod nativeMethod, BridgeCallBack callback)
        {
            // When validation fails the callback is never invoked, so the caller gets neither a
            // fail nor a timeout notice.
            if (ValidateNativeMethod(nativeMethod))
            {
                UNBridge.Call(nativeMethod?.Method, nativeMethod?.Data, callback);
            }
        }

        /// <summary>
        /// 发送消息到KcMiniSDK.onBridgeMessage(String target, JSONObject param, String callbackId)
        /// 等同于 TTPlagform.sendMessage(target, param) 
        /// </summary>
        /// <param name="target"> 目标名 </param>
        /// <param name="param"> in Json format,可以直接穿 new JsonData("{}") 或 new JsonData()，
        /// 或者使用 LitJson.JsonMapper.ToJson(this) 把一个 C# 类转化成 json，然后 new JsonData(jsonStr) 直接调用 .</param>
        public static void CallDontUseLoom(string target, JsonData param)
        {
            // InitBridge runs before sending. Type 0 means no callback, so the callback id is left
            // empty.
            InitBridge();
            WebGlUtils.CallNative(0, target, param, "");
        }

        /// <summary>
        /// 调用KcMiniSDK.onBridgeMessageinternal(int type, String target, String param, String callbackId) 方法
        /// 主要用于开发者进行测试，及解决WebGL不支持Bridge事件回调问题
        /// 一般平台方提供的接口参数中含有 success/error/complete 回调的，需要使用此方法进行交互
        /// </summary>
        /// <param name="type">0: NO_CALLBACK, 1: WITH_CALLBACK </param>
        /// <param name="target"> 目标名 </param>
        /// <param name="param"> in Json format,可以直接穿 new JsonData("{}") 或 new JsonData()，
        /// 或者使用 LitJson.JsonMapper.ToJson(this) 把一个 C# 类转化成 json，然后 new JsonData(jsonStr) 直接调用 .</param>
        /// <param name="callbackId"> 回调id </param>
        public static void CallNativeDontUseLoom(int type, string target, JsonData param, string callbackId)
        {
            // Unlike CallDontUseLoom, this does not call InitBridge first, and it passes the
            // caller's type and callback id through unchanged.
            WebGlUtils.CallNative(type, target, param, callbackId);
        }

        /// <summary>
        /// 以异步方式调用原生方法，但不监听结果
        /// </summary>
        /// <param name="nativeMethod"> 原生方法 </param>
        public static void CallWithDefaultCallback(TTNativeMethod nativeMethod)
        {
            // The null check is needed here, not only in Call, because the fail and timeout
            // lambdas read nativeMethod.Method.
            if (nativeMethod == null)
            {
                TTSDKLog.Error(TAG, "Calling a native method with null nativeMethod object");
                return;
            }
            // Success is ignored; failure and timeout are only logged.
            Call(nativeMethod, new BridgeCallBack
            {
                OnSuccess = (JsonData jsonData) =>
                {
                    
                },
                OnFail = (ErrorInfo errorInfo) =>
                {
                    TTSDKLog.Error(TAG, nativeMethod.Method + " BridgeCallBack.OnFailed, code: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, nativeMethod.Method + " BridgeCallBack.OnTimeout");
                }
            });
        }

        /// <summary>
        /// 以异步方式调用原生方法，监听结果
        /// </summary>
        /// <param name="nativeMethod"> 原生方法 </param>
        /// <param name="callback"> 结果回调 </param>
        /// <param name="timeout"> 调用原生方法超时时间 </param>
        public static void Call(TTNativeMethod nativeMethod, BridgeCallBack callback, long timeout)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                UNBridge.Call(nativeMethod?.Method, nativeMethod?.Data, callback, timeout);
            }
        }

        /// <summary>
        /// Probes with HasNativeAPI directly instead of ValidateNativeMethod. So nothing is cached
        /// or toasted, and the probe decides even outside the container.
        /// </summary>
        internal static bool CallBootstrapBoolean(TTNativeMethod nativeMethod)
        {
            if (nativeMethod == null || !HasNativeAPI(nativeMethod.Method))
            {
                return false;
            }

            JsonData result = UNBridge.CallSync(nativeMethod.Method, nativeMethod.Data);
            // Only a JSON boolean true gives true. A null result, any non-boolean result such as
            // the string "true", or false all give false.
            return result != null && result.IsBoolean && (bool)result;
        }

        /// <summary>
        /// 以同步方式调用原生方法，并监听结果 注1
        /// </summary>
        /// <param name="nativeMethod"> 原生方法 </param>
        /// <typeparam name="T"> 同步方式调用返回结果类型 支持通过_result_传回的类型: int, long, double, string, boolean </typeparam>
        /// <returns> 结果，如果调用方法在 Android 和  iOS 平台无返回值，则可以传入 object 类型来支持 </returns>
        /// <remarks>
        /// 注1:
        /// 1. 必须是原生方法（不能是在 JS 中添加的自定义方法）；
        /// 2. Android 上：1）不支持操作容器的界面 API；2）可能导致界面卡顿（注2）；
        /// </remarks>
        /// 注2: 调用该方法的过程中程运行期会阻塞J线程，当 C# 的执行时长超过 Android WebView 要求的执行时长时，就会报错，最差情况下导致 WebView 无响应；
        ///      所以要求该方法被调用后不能执行耗时的 native 操作，推荐业务约定单个方法的调用耗时不超过 50ms；
        public static T CallSync<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                JsonData result = UNBridge.CallSync(nativeMethod?.Method, nativeMethod?.Data);
                
                // A null result gives -1 when T is int and default(T) for any other T. The error
                // is logged only inside the container.
                if (result == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSync returns null when calling " + nativeMethod.Method);    
                    }
                    
                    if (typeof(T) == typeof(int))
                    {
                        return (T)(object)(-1);
                    }
                    
                    return default;
                }

                // The result kind and T must match. A boolean needs bool; a double needs double or
                // float; an int or long needs long or int; a string needs string. Any other
                // pairing leaves tmp null and returns default. For example, a double 3.5 read as
                // int gives 0, while read as float it gives 3.5f.
                object tmp = null;
                if (result.IsBoolean)
                {
                    if (typeof(T) == typeof(bool))
                    {
                        tmp = (bool)result;
                    }
                }
                else if (result.IsDouble)
                {
                    if (typeof(T) == typeof(double))
                    {
                        tmp = (double)result;
                    }
                    else if (typeof(T) == typeof(float))
                    {
                        tmp = Convert.ToSingle((double)result);
                    }
                }
                else if (result.IsLong || result.IsInt)
                {
                    if (typeof(T) == typeof(long))
                    {
                        tmp = (long)result;
                    }
                    else if (typeof(T) == typeof(int))
                    {
                        tmp = (int)result;
                    }
                }
                else if (result.IsString)
                {
                    if (typeof(T) == typeof(string))
                    {
                        tmp = (string)result;
                    }
                }
                else if (result.IsArray || result.IsObject)
                {
                    // Arrays and objects are not converted here; the log message points to
                    // CallSyncList and CallSyncMap.
                    TTSDKLog.Error("CallSync",
                        "Return type {0}, use CallSyncList or CallSyncMap instead when calling {1}",
                        result.GetJsonType(), nativeMethod.Method);

                    return default;
                }

                if (tmp == null)
                {
                    return default;
                }

                return (T)tmp;
            }

            // nativeMethod may be null here, so the method name is read with a null-conditional.
            TTSDKLog.Error("CallSync", "Invalid nativeMethod: " + nativeMethod?.Method);
            return default;
        }

        /// <summary>
        /// Reads a list that the native side returns as one string such as "[1,2,3]". The brackets
        /// are cut, the rest is split on commas, and each piece goes through Convert.ChangeType,
        /// giving 1, 2, 3 for T int. A comma inside an element would split that element.
        /// </summary>
        public static IList<T> CallSyncList<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                JsonData result = UNBridge.CallSync(nativeMethod?.Method, nativeMethod?.Data);

                if (result == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSyncList returns null when calling " + nativeMethod.Method);
                    }
                    return null;
                }

                if (result.IsString)
                {
                    string str = (string) result;
                    if (str.StartsWith("[") && str.EndsWith("]"))
                    {
                        string tmp = str.Substring(1, str.Length - 2);
                        // "[]" leaves an empty inner string, so it falls through to the error log
                        // and returns null rather than an empty list.
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            string[] arr = tmp.Split(',');
                            IList<T> list = new List<T>(arr.Length);
                            for (int i = 0; i < arr.Length; i++)
                            {
                                // A piece that ChangeType cannot convert throws out of this
                                // method, since nothing here catches it.
                                T v = (T)Convert.ChangeType(arr[i], typeof(T));
                                list.Add(v);
                            }

                            return list;
                        }
                    }
                }
            }
            TTSDKLog.Error("CallSync", "CallSyncList failed when calling " + nativeMethod?.Method);
            return null;
        }

        /// <summary>
        /// Uses the same scheme for maps. "{a=1, b=2}" loses its braces and splits on commas into
        /// "a=1" and " b=2". Each piece is trimmed and split on '=', giving keys a and b with
        /// values converted to T.
        /// </summary>
        public static IDictionary<string, T> CallSyncMap<T>(TTNativeMethod nativeMethod)
        {
            if (ValidateNativeMethod(nativeMethod))
            {
                JsonData result = UNBridge.CallSync(nativeMethod?.Method, nativeMethod?.Data);

                if (result == null)
                {
                    if (TTUtils.IsContainerRuntime())
                    {
                        TTSDKLog.Error("CallSync", "CallSyncList returns null when calling " + nativeMethod.Method);
                    }
                    return null;
                }
                
                if (result.IsString)
                {
                    string str = (string) result;
                    if (str.StartsWith("{") && str.EndsWith("}"))
                    {
                        string tmp = str.Substring(1, str.Length - 2);
                        if (!string.IsNullOrEmpty(tmp))
                        {
                            string[] arr = tmp.Split(',');
                            IDictionary<string, T> dict = new Dictionary<string, T>(arr.Length);
                            for (int i = 0; i < arr.Length; i++)
                            {
                                string[] pair = arr[i].Trim().Split('=');
                                // A piece without exactly one '=' is skipped without a log, for
                                // example "c" or "d=e=f".
                                if (pair != null && pair.Length == 2)
                                {
                                    // Adding through the KeyValuePair collection interface throws
                                    // on a repeated key, so a duplicate key ends the call with an
                                    // exception.
                                    dict.Add(new KeyValuePair<string, T>(pair[0].Trim(), (T) Convert.ChangeType(pair[1], typeof(T))));
                                }
                            }

                            return dict;
                        }
                    }
                }
            }
            TTSDKLog.Error("CallSync", "CallSyncMap failed when calling " + nativeMethod?.Method);
            return null;
        }
        
        /// <summary>
        /// 注册 JS 端自定义 API
        /// </summary>
        /// <param name="mehodID"> 注册的 C# API 名称 </param>
        /// <param name="method"> 注册的 C# API </param>
        public static void RegisterAPI(string mehodID, OnCallBridgeAPI method)
        {
            // Wraps the delegate in a BridgeAPI so that UNBridge can dispatch calls for mehodID to
            // it.
            UNBridge.RegisterAPI(mehodID, new BridgeAPI { OnCallBridgeAPI = method });
        }
    }
}
