/*
 * Wraps calls to the host container behind static helpers: container detection, analytics and
 * performance reports, config, settings and app-info lookups, toasts, console commands and
 * launch-schema parsing. Most calls fill a shared TTNativeMethod and send it through TTBridge,
 * either fire-and-forget or synchronously. Nearly every entry point first calls
 * IsContainerRuntime, which starts TTSDKInner initialisation the first time it is needed.
 * PerformanceReport keeps running extremes in s_LastReportData and averages in
 * s_PerformanceHistory, then sends both in one event. GetAppSettings keeps a bounded
 * per-field-list cache that ParseSchema also relies on.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
 
namespace TTSDK
{
    public class TTUtils
    {
        private const string TAG = "TTUtils";
     
        /// <summary>
        /// Method descriptors are shared static instances reused on every call, so each caller
        /// clears their parameters before appending new ones.
        /// </summary>
        private static readonly TTNativeMethod s_IsUCRuntimeMethod = new TTNativeMethod("isUCRuntime");
        private static readonly TTNativeMethod s_ShowToastMethod = new TTNativeMethod("showToast", "message", "duration");
        private static readonly TTNativeMethod s_ApplogReportMethod = new TTNativeMethod("applogReport", "event", "params");
        private static readonly TTNativeMethod s_MonitorReportMethod = new TTNativeMethod("monitorReport", "event", "params");
        private static readonly TTNativeMethod s_ApplogReportPerformance = new TTNativeMethod("applogReportPerformance", "event", "params");
        private static readonly TTNativeMethod s_CollectCpuInfo = new TTNativeMethod("collectCpuInfo");
        private static readonly TTNativeMethod s_GetUserdataDir = new TTNativeMethod("getUserdataDir");
     
        internal static void openInnerSchema(JsonData param)
        {
            // This writes into the caller's JsonData, so the caller's object also carries
            // isInner=true afterwards.
            param["isInner"] = new JsonData(true);
            TTSDKLog.Debug("openInnerSchema dispatch");
            // The call is asynchronous and the host receives the parameters nested under a
            // "params" key; the success, failure and timeout callbacks only log and return nothing
            // to the caller.
            UNBridge.Call("openSchema", new JsonData { ["params"] = param }, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    TTSDKLog.Info(TAG, "CallHostMethod Success");
                },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, $"CallHostMethod failed, code: {errorInfo.ErrorCode}, msg: {errorInfo.ErrMsg}");
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, "CallHostMethod timeout");
                },
            });
        }
 
        internal static void PrintLongLog(string message)
        {
            // The text is logged in slices of at most 1000 characters; a 2500-character message is
            // logged as [0,1000), [1000,2000) and [2000,2500).
            int sectionSize = 1000;
            for (int i = 0; i <= message.Length / sectionSize; i++)
            {
                int startIdx = i * sectionSize;
                int endIdx = Mathf.Min(startIdx + sectionSize, message.Length);
                string log = message.Substring(startIdx, endIdx - startIdx);
                TTSDKLog.Debug("Print: " + log);
            }
        }
 
        /// <summary>
        /// 判断当前SDK是否运行在亲自小游戏容器环境中
        /// 仅支持Android和WebGL平台, 仅在小游戏环境可用
        /// </summary>
        [TTVersion(
            MinTTContainerAndroidVersion = "1.0", 
            IsSupportWebGL= true
        )]
        public static bool IsContainerRuntime()
        {
            // Init is triggered lazily, but not while it is already running, so a call made during
            // initialisation returns the current flag instead of starting Init again.
            if (!TTSDKInner.ContainerInited && !TTSDKInner.InitializationInProgress)
            {
                TTSDKInner.Init();
            }
 
            return TTSDKInner.s_IsInContainer;
        }
     
        /// <summary>
        /// 上传埋点
        /// 仅支持Android平台, 仅在小游戏环境可用
        /// </summary>
        [TTVersion(
            MinTTContainerAndroidVersion = "1.0",
            WebGLMethod = "applogReport"
        )]
        public static void StaticsReport<T>(string eventName, Dictionary<string, T> param)
        {
            TTSDKLog.Debug($"Call StaticsReport eventName={eventName}");
            // Outside the container the dictionary is dropped before any JSON is built; the
            // JsonData overload below has no such check of its own.
            if (!IsContainerRuntime()) return;
            JsonData jsonData = new JsonData();
            foreach (var pair in param)
            {
                // Each value is wrapped in JsonData one entry at a time, so the host receives a
                // flat object whose keys are the dictionary keys.
                jsonData[pair.Key] = (new JsonData(pair.Value));
            }
 
            StaticsReport(eventName, jsonData);
        }
     
        /// <summary>
        /// 上传埋点
        /// 仅支持Android平台, 仅在小游戏环境可用
        /// </summary>
        [TTVersion(
            MinTTContainerAndroidVersion = "1.0", 
            WebGLMethod = "applogReport"
        )]
        public static void StaticsReport(string eventName, JsonData msg)
        {
            // Parameters from the previous report are cleared so they do not leak into this one.
            s_ApplogReportMethod.ClearAllParams();
            s_ApplogReportMethod.AppendParam(0, eventName);
            s_ApplogReportMethod.AppendParam(1, msg);
            TTBridge.Call(s_ApplogReportMethod);
        }
     
        [TTVersion(
            MinTTContainerAndroidVersion = "3.7",
            WebGLMethod = "getUCConfigCenterValueByKey"
        )]
        internal static T GetConfigCenterValueByKey<T>(string key, T defaultValue)
        {
            var type = typeof(T);
            // Only these primitive types and string are forwarded to the host; any other T is
            // logged and the caller's default is returned.
            if (type != typeof(bool)
                && type != typeof(double)
                && type != typeof(float)
                && type != typeof(int)
                && type != typeof(long)
                && type != typeof(string))
            {
                TTSDKLog.Error(TAG, $"Key: {key}, Type:{typeof(T).Name} is not support!");
                return defaultValue;
            }
 
            s_GetUCConfigCenterMethod.ClearAllParams();
            s_GetUCConfigCenterMethod.AppendParam(0, key);
            JsonData jsonData = new JsonData();
            // The default goes to the host wrapped as {"defaultValue": value}, so the host can
            // answer with it when the key is absent.
            jsonData["defaultValue"] = new JsonData(defaultValue);
            s_GetUCConfigCenterMethod.AppendParam(1, jsonData);
            T result = TTBridge.CallSync<T>(s_GetUCConfigCenterMethod);
            // A null answer falls back to the default; the error is logged only inside the
            // container, because outside it a null result is expected.
            if (result == null)
            {
                if(IsContainerRuntime()) TTSDKLog.Error(TAG, $"Key: {key}, Type: {typeof(T).Name}, result is null, so return default value: {defaultValue}");
                return defaultValue;
            }
 
            return result;
        }
     
        /// <summary>
        /// Works like the generic StaticsReport but goes through the dedicated
        /// applogReportPerformance method; PerformanceReport chooses between the two.
        /// </summary>
        internal static void StaticsReportPerformance<T>(string eventName, Dictionary<string, T> param)
        {
            TTSDKLog.Debug(TAG, $"Call StaticsReportPerformance eventName={eventName}");
            if (!IsContainerRuntime()) return;
            JsonData jsonData = new JsonData();
            foreach (var pair in param)
            {
                jsonData[pair.Key] = (new JsonData(pair.Value));
            }
            s_ApplogReportPerformance.ClearAllParams();
            s_ApplogReportPerformance.AppendParam(0, eventName);
            s_ApplogReportPerformance.AppendParam(1, jsonData);
            TTBridge.Call(s_ApplogReportPerformance);
        }
     
        internal static void CollectCPUInfo()
        {
            TTSDKLog.Debug(TAG, $"Call CollectCPUInfo");
            if (!IsContainerRuntime()) return;
            s_CollectCpuInfo.ClearAllParams();
            TTBridge.Call(s_CollectCpuInfo);
        }
 
        private const string EVENT_PERFORMANCE_REPORT = "mp_performance_report";
        /// <summary>
        /// Holds earlier samples; its Average supplies the avg_* figures in each report.
        /// </summary>
        private static PerformanceAccumulator s_PerformanceHistory;
        /// <summary>
        /// Seeds the running extremes so the first sample always replaces them: FPS starts at
        /// int.MaxValue because the minimum is tracked, and the memory fields start at int.MinValue
        /// because maxima are tracked.
        /// </summary>
        private static PeformanceInfo s_LastReportData = new PeformanceInfo()
            {
                CurrentFPS = int.MaxValue,
                TotalMemory = int.MinValue,
                TotalPss = int.MinValue,
                MemoryRatio = int.MinValue,
                DalvikPss = int.MinValue,
                NativePss = int.MinValue,
                MaxMemory = int.MinValue,
            };
     
        internal static void PerformanceReport(int currnetFPS)
        {
                TTSDKLog.Debug(TAG, "PerformanceReport!");
                // Only CurrentFPS is set here; the memory fields keep whatever default
                // PeformanceInfo gives them.
                var curInfo = new PeformanceInfo()
                {
                    CurrentFPS = currnetFPS,
                };
     
                // This must run before the dictionary is built, because the min_/max_ entries
                // below read s_LastReportData after this sample has been folded in.
                UpdateLastReportInfo(ref curInfo);
     
                s_PerformanceHistory.Add(curInfo);
                var average = s_PerformanceHistory.Average;
                Dictionary<string, object> reportInfo = new Dictionary<string, object>();
                reportInfo.Add("min_fps", s_LastReportData.CurrentFPS);
                reportInfo.Add("max_total_pss", s_LastReportData.TotalPss);
                reportInfo.Add("max_native_pss", s_LastReportData.NativePss);
                reportInfo.Add("max_memory_ratio", s_LastReportData.MemoryRatio);
                reportInfo.Add("max_memory_occupation", s_LastReportData.TotalMemory);
                reportInfo.Add("max_memory_allocation", s_LastReportData.MaxMemory);
                reportInfo.Add("max_dalvik_pss", s_LastReportData.DalvikPss);
                reportInfo.Add("lib_version", TTVersions.AndroidSDKVersion.Major);
                reportInfo.Add("is_background", s_InBackground ? 1 : 0);
                reportInfo.Add("avg_total_pss", average.TotalPss);
                reportInfo.Add("avg_native_pss", average.NativePss);
                reportInfo.Add("avg_memory_ratio", average.MemoryRatio);
                reportInfo.Add("avg_memory_occupation", average.TotalMemory);
                // This is a lifetime average rather than one taken from the history: 3000 frames
                // over 60 seconds of Time.time gives 50.
                reportInfo.Add("avg_fps", (int)(Time.frameCount / Time.time));
                reportInfo.Add("avg_dalvik_pss", average.DalvikPss);
                // SDK 3.6 or later gets the dedicated performance channel; older versions send the
                // same payload through the general applog event.
                if (CurrentVersionGreaterOrEqual(3, 6))
                {
                    StaticsReportPerformance(EVENT_PERFORMANCE_REPORT, reportInfo);
                }
                else
                {
                    StaticsReport(EVENT_PERFORMANCE_REPORT, reportInfo);
                }
         
        }
 
        /// <summary>
        /// 显示Toast
        /// 仅支持Android平台, 仅在小游戏环境可用
        /// </summary>
        [TTVersion(
            MinTTContainerAndroidVersion = "1.0"
        )]
        internal static void ShowToast(string message, int duration = 3)
        {
            TTSDKLog.Debug(TAG, "ShowToast {0}", message);
            // Inside the container the host shows a native toast and receives the duration;
            // outside it the in-game TTUIManager toast is used and the duration is not passed on.
            if (IsContainerRuntime())
            {
                s_ShowToastMethod.ClearAllParams();
                s_ShowToastMethod.AppendParam(0, message);
                s_ShowToastMethod.AppendParam(1, duration);
                UNBridge.Call(s_ShowToastMethod.Method, s_ShowToastMethod.Data);
            }
            else
            {
                TTUIManager.ShowToast(message);
            }
        }
     
        /// <summary>
        /// 获取当前小游戏的宿主环境
        /// 仅在WebGL版本可用
        /// </summary>
        internal static HostEnum GetHost()
        {
            // Returns whatever host environment TTSDKInner has already stored; this method does
            // not initialise anything.
            return TTSDKInner.s_ContainerEnv.m_HostEnum;
        }
 
        /// <summary>
        /// Receives every console command before the built-in OnCommand switch runs.
        /// </summary>
        static event Action<string, IList<string>> customCommandEvent;
     
        /// <summary>
        /// 注册控制台输入的事件监听
        /// 仅在WebGL版本可用
        /// </summary>
        /// <param name="onCommand"></param>
        internal static void RegisterCustomOnCommandEvent(Action<string, IList<string>> onCommand)
        {
            TTSDKLog.Debug("RegisterCustomOnCommandEvent ");
            // Removing before adding keeps a delegate that is registered twice from firing twice.
            customCommandEvent -= onCommand;
            customCommandEvent += onCommand;
        }
     
        /// <summary>
        /// 有些控制台逻辑希望共享, 可以注册该内置的处理逻辑
        /// 仅在WebGL版本可用
        /// </summary>
        internal static void RegisterDefaultOnCommandEvent()
        {
            TTSDKLog.Debug("RegisterDefaultOnCommandEvent");
            string event_name = "onCommand";
            var callback = new BridgeCallBack();
            callback.OnSuccess = OnCommandCallback;
            // Once the listener is registered, every host "onCommand" event goes to
            // OnCommandCallback.
            UNBridge.Listen(event_name, callback);
        }
     
        private static void OnCommandCallback(JsonData data)
        {
            if (data.ContainsKey("cmd"))
            {
                string cmd = (string)data["cmd"];
                if (!string.IsNullOrEmpty(cmd))
                {
                    // The command line is split on single spaces: "delprefs a b" gives cmd
                    // "delprefs" and the parameter list ["a", "b"].
                    string[] cmdAndParam = cmd.Split(' ');
                    if (cmdAndParam.Length > 0)
                    {
                        cmd = cmdAndParam[0];
                    }
                    // Split always returns at least one element, so this capacity is never
                    // negative; a bare "delprefs" gives an empty list.
                    IList<string> paramLst = new List<string>(cmdAndParam.Length - 1);
                    for (int i = 1; i < cmdAndParam.Length; i++)
                    {
                        paramLst.Add(cmdAndParam[i]);
                    }
 
                    // Custom listeners run first, then the built-in handler gets the same command
                    // and parameters.
                    customCommandEvent?.Invoke(cmd, paramLst);
                    OnCommand(cmd, paramLst);
                }
                else
                {
                    TTSDKLog.Error("Command not valid " + cmd);
                }
            }
            else
            {
                TTSDKLog.Error("Command not existed!");
            }
        }
 
        private static void OnCommand(string cmd, IList<string> paramLst)
        {
            TTSDKLog.Debug("OnCommand " + cmd);
            // Matching ignores case, and commands with no case here are ignored without any
            // message.
            switch (cmd.ToLower())
            {
                case "delprefs":
                    {
                        PlayerPrefs.DeleteAll();
                        ShowToast("PlayerPrefs cleared");
                    }
                    break;
            }
        }
 
        /// <summary>
        /// Public flag that PerformanceReport sends as is_background, 1 when true and 0 when false.
        /// </summary>
        public static bool s_InBackground;
 
        private static void UpdateLastReportInfo(ref PeformanceInfo info)
        {
            // Folds one sample into the running extremes: FPS keeps the lowest value seen and the
            // memory fields keep the highest. With earlier samples of 45 and 50 FPS, a new 30
            // lowers min_fps, while a new 60 leaves it at 45.
            if (info.CurrentFPS < s_LastReportData.CurrentFPS)
            {
                s_LastReportData.CurrentFPS = info.CurrentFPS;
            }
 
            if (info.TotalPss > s_LastReportData.TotalPss)
            {
                s_LastReportData.TotalPss = info.TotalPss;
            }
 
            if (info.NativePss > s_LastReportData.NativePss)
            {
                s_LastReportData.NativePss = info.NativePss;
            }
 
            if (info.MemoryRatio > s_LastReportData.MemoryRatio)
            {
                s_LastReportData.MemoryRatio = info.MemoryRatio;
            }
 
            if (info.MaxMemory > s_LastReportData.MaxMemory)
            {
                s_LastReportData.MaxMemory = info.MaxMemory;
            }
 
            if (info.TotalMemory > s_LastReportData.TotalMemory)
            {
                s_LastReportData.TotalMemory = info.TotalMemory;
            }
 
            if (info.DalvikPss > s_LastReportData.DalvikPss)
            {
                s_LastReportData.DalvikPss = info.DalvikPss;
            }
        }
 
        /// <summary>
        /// 获取userdata持久化目录的绝对路径
        /// </summary>
        [TTVersion(
            MinTTContainerAndroidVersion = "3.10",
            WebGLMethod = "getUserdataDir"
        )]
        public static string GetUserdateDir()
        {
            // Synchronous bridge call; the path string comes straight back from the host.
            return TTBridge.CallSync<string>(s_GetUserdataDir);
        }
        /// <summary>
        /// 判断 当前SDK版本是否大于等于指定版本
        /// </summary>
        /// <param name="major">期望的主版本  版本的第一位 X.x</param>
        /// <param name="middle">期望的中本版本 版本的第二位 x.X</param>
        /// <returns>如果当前SDK版本大于等于指定版本 则 返回true 否则 返回false</returns>
        internal static bool CurrentVersionGreaterOrEqual( int major, int middle)
        {
            TTSDKLog.Debug(TAG, TTVersions.AndroidSDKVersion.Major.ToString() + ":" + TTVersions.AndroidSDKVersion.Minor.ToString());
 
            // Compares the major number first and the minor number only on a tie: with SDK 3.7,
            // (3,6) is true; with 4.0, (3,9) is true; with 3.5, (3,6) is false.
            if(TTVersions.AndroidSDKVersion.Major > major ||
               (TTVersions.AndroidSDKVersion.Major == major && TTVersions.AndroidSDKVersion.Minor >= middle))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the app settings.
        /// This api will get user settings from local cache first,then get settings by calling Host.
        /// </summary>
        /// <returns>The app settings.</returns>
        /// <param name="fields">Fields.</param>
        /// <param name="useCache">If set to <c>true</c> use cache.</param>
        internal static JsonData GetAppSettings(List<string> fields, bool useCache)
        {
            // The cache key is the JSON text of the field list, so ["a","b"] and ["b","a"] are
            // stored as separate entries.
            string strFields = JsonMapper.ToJson(fields);
            // With useCache false the host is always asked, but a successful answer is still
            // written into the cache below.
            if (useCache && settingsCache.TryGetValue(strFields, out var result))
            {
                TTSDKLog.Debug("TTUtils GetAppSettingFromCache");
                return result;
            }
            var method = new TTNativeMethod("getAppbrandSettingsSync", "fields", "priority");
            method.AppendParam<string>("fields", fields);
            method.AppendParam("priority", "sdk");
            var ret = TTBridge.CallSync<string>(method);
            TTSDKLog.Debug("TTUtils GetAppSettingFromHost response received");
            if (ret == null) return null;
            var data = JsonMapper.ToObject(ret);
            if (data != null)
            {
                // Only successful answers are cached; failures and empty responses return null and
                // leave the cache as it is.
                if (data.ContainsKey("result") && (string)data["result"] == "success")
                {
                    //API Caching
                    if (!settingsCache.ContainsKey(strFields) && settingsCache.Count >= MaxSettingsCacheEntries)
                    {
                        // When the cache is full and the key is new, the whole cache is emptied
                        // rather than a single entry being dropped, so it never holds more than 64
                        // entries.
                        settingsCache.Clear();
                    }
                    settingsCache[strFields] = data["data"];
                    TTSDKLog.Debug("TTUtils GetAppSettingFromUpdated");
                    return data["data"];
                }
                else
                {
                    int errCode = (int)data["errCode"];
                    string errMsg = (string)data["errMsg"];
                    TTSDKLog.Error("TTUtils errCode " + errCode + " errMsg " + errMsg);
                    return null;
                }
            }
            else
            {
                TTSDKLog.Error("TTUtils no message return ");
                return null;
            }
        }
        internal static JsonData GetAppInfoSync(bool needSession = true)
        {
            var method = new TTNativeMethod("getAppInfoSync", "needSession");
            // The needSession flag is passed to the host unchanged; the result is not cached, so
            // every call goes to the host.
            method.AppendParam("needSession",needSession);
            var ret = TTBridge.CallSync<string>(method);
            TTSDKLog.Debug("TTUtils getAppInfoSync response received");
            if (ret == null) return null;
            var data = JsonMapper.ToObject(ret);
            if (data != null)
            {
                if (data.ContainsKey("result") && (string)data["result"] == "success")
                {
                    TTSDKLog.Debug("TTUtils getAppInfoSync succeeded");
                    return data["data"];
                }
                else
                {
                    int errCode = (int)data["errCode"];
                    string errMsg = (string)data["errMsg"];
                    TTSDKLog.Error("TTUtils errCode " + errCode + " errMsg " + errMsg);
                    return null;
                }
            }
            else
            {
                TTSDKLog.Error("TTUtils no message return ");
                return null;
            }
        }
 
        /// <summary>
        /// 解析scheme接口的字段,额外增加一些解析逻辑
        /// </summary>
        internal static JsonData ParseSchema(JsonData appInfo)
        {
 
            JsonData customData = new JsonData();
            if (appInfo.ContainsKey("schema"))
            {
                // The schema text is split on '&', and the first segment starting with "bdp_log="
                // supplies a URL-escaped JSON object, for example "a=1&bdp_log=%7B...%7D".
                string schema = appInfo["schema"].ToString();
                string[] queryList = schema.Split(new char[] { '&' });
                string bdpLogStr = "";
                foreach(var row in queryList) {
                    TTSDKLog.Debug("queryList-->" + row);
                    if (row.StartsWith("bdp_log=")){
                        bdpLogStr = row.Replace("bdp_log=", "");
                        break;
                    }
                }
 
                TTSDKLog.Debug("bdpLogStr-->" + bdpLogStr);
                if (!string.IsNullOrEmpty(bdpLogStr)) {
                    string jsonStr = UnityWebRequest.UnEscapeURL(bdpLogStr);
                    JsonData curJsonData = JsonMapper.ToObject(jsonStr);
                    
                    string oriLaunchFrom = curJsonData.OptGetString("launch_from", "");
                    string oriLocation = curJsonData.OptGetString("location", "");
                    
                    TTSDKLog.Debug("oriLaunchFrom-->" + oriLaunchFrom);
                    TTSDKLog.Debug("oriLocation-->" + oriLocation);
                    
                    // The launch source is only checked when both launch_from and location are
                    // present in the decoded object.
                    if (!string.IsNullOrEmpty(oriLaunchFrom) && !string.IsNullOrEmpty(oriLocation)) {

                        var titleFields = new List<string>();
                        titleFields.Add("hg_entrance_info");
                        // Reads the hg_entrance_info settings through the cache, so repeated
                        // schema parsing does not ask the host each time.
                        var titleInfos = GetAppSettings(titleFields, true);
                        if (titleInfos?.OptGetJsonArray("whiteList", null) != null) {
                            var whiteList = titleInfos["whiteList"];
                            for (int i = 0; i < whiteList.Count; i++)
                            {
                                string launchFrom = whiteList[i].OptGetString("launch_from", "");
                                string location = whiteList[i].OptGetString("location", "");
                                // Only a whitelist entry whose launch_from and location both match
                                // exactly copies the values into the result; with no match the
                                // returned object stays empty.
                                if (!oriLaunchFrom.Equals(launchFrom) || !oriLocation.Equals(location))
                                {
                                    continue;
                                }
                                customData["m_launchFrom"] = oriLaunchFrom;
                                customData["m_location"] = oriLocation;
                            }
                        }
                    }
                }
            }
            return customData;
        }
        
        private static TTNativeMethod s_GetUCConfigCenterMethod = new TTNativeMethod("getUCConfigCenterValueByKey", "key", "defaultValue");
        //Settings API cache
        private const int MaxSettingsCacheEntries = 64;
        /// <summary>
        /// Keyed by the serialized field list and bounded by MaxSettingsCacheEntries;
        /// GetAppSettings is the only code that reads or writes it.
        /// </summary>
        private static readonly Dictionary<string, JsonData> settingsCache = new Dictionary<string, JsonData>();
    }
 
 
    /// <summary>
    /// The self-referencing constraint makes each subclass T its own singleton, created on the
    /// first Instance access through Lazy&lt;T&gt;, whose default mode runs the factory only once
    /// even across threads.
    /// </summary>
    abstract class SingletonBase<T> where T : SingletonBase<T>, new()
    {
        /// <summary>
        /// 单实例，使用静态方法创建实例
        /// </summary>
        static readonly Lazy<T> sInstance = new Lazy<T>(() => new T());
        public static T Instance => sInstance.Value;
     
        //non-public的构造函数，避免非法创建实例
        protected SingletonBase() { }
    }
}
