/*
 * Static helpers that reach the host through the bridge. They cover analytics reports,
 * config-center and settings lookups, app info, toasts, debug commands and periodic performance
 * reports. Most native calls reuse a shared TTNativeMethod, cleared with ClearAllParams before its
 * parameters are appended by index. Performance reporting keeps running extremes in
 * s_LastReportData and a history accumulator for averages. The settings lookup keeps a bounded
 * cache. Many entry points first call IsContainerRuntime, which may lazily trigger SDK
 * initialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;
using System.IO;
using TTSDK.UNBridgeLib;
using Debug = UnityEngine.Debug;
using System.Diagnostics;
using UnityEngine.Networking;

namespace TTSDK {
    public class TTUtils {
        const string TAG = "TTUtils";
        /// <summary>
        /// These descriptors are shared across calls, and each user clears them before appending,
        /// so parameters from a previous call don't carry over.
        /// </summary>
        private static readonly TTNativeMethod s_IsUCRuntimeMethod = new TTNativeMethod("isUCRuntime");
        private static readonly TTNativeMethod s_ShowToastMethod = new TTNativeMethod("showToast", "message", "duration");
        private static readonly TTNativeMethod s_ApplogReportMethod = new TTNativeMethod("applogReport", "event", "params");
        private static readonly TTNativeMethod s_MonitorReportMethod = new TTNativeMethod("monitorReport", "event", "params");
        private static readonly TTNativeMethod s_ApplogReportPerformance = new TTNativeMethod("applogReportPerformance", "event", "params");
        private static readonly TTNativeMethod s_CollectCpuInfo = new TTNativeMethod("collectCpuInfo");
        private static readonly TTNativeMethod s_GetUserdataDir = new TTNativeMethod("getUserdataDir");

        private const string EVENT_PERFORMANCE_REPORT = "mp_performance_report";
        /// <summary>
        /// Every sample passed to PerformanceReport is added here, and its Average feeds the avg_*
        /// fields.
        /// </summary>
        private static PerformanceAccumulator s_PerformanceHistory;
        /// <summary>
        /// Holds the lowest FPS and the highest memory figures seen across all reports so far.
        /// </summary>
        private static PeformanceInfo s_LastReportData;
        public static bool s_InBackground;
        private static TTNativeMethod s_GetUCConfigCenterMethod = new TTNativeMethod("getUCConfigCenterValueByKey", "key", "defaultValue");

        static TTUtils() {
            // Seeding FPS with Int32.MaxValue and the memory fields with Int32.MinValue makes the
            // first sample replace each extreme. For example, a first FPS of 55 is below MaxValue
            // and becomes the minimum.
            s_LastReportData = new PeformanceInfo() { CurrentFPS = Int32.MaxValue, TotalMemory = Int32.MinValue, TotalPss = Int32.MinValue, MemoryRatio = Int32.MinValue, DalvikPss = Int32.MinValue, NativePss = Int32.MinValue, MaxMemory = Int32.MinValue };
        }

        internal static void openInnerSchema(JsonData param) {
            // Modifies the caller's JsonData in place before nesting it under "params". Success is
            // ignored, while failure and timeout are only logged.
            param["isInner"] = true;
            UNBridge.Call("openSchema", new JsonData() { ["params"] = param }, new BridgeCallBack {
                OnSuccess = (data) => { },
                OnFail = (errorInfo) => {
                    TTSDKLog.Error(TAG, string.Format("CallHostMethod failed, code: {0}, msg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                },
                OnTimeout = () => {
                    TTSDKLog.Error(TAG, "CallHostMethod timeout");
                }
            });
        }

        internal static void PrintLongLog(string message) {
            var chunkSize = 1000;
            var loops = message.Length / chunkSize;
            for (var i = 0; i <= loops; i++) {
                var start = i * chunkSize;
                var end = Mathf.Min(start + chunkSize, message.Length);
                var sub = message.Substring(start, end - start);
            }
        }

        [TTVersion(MinTTContainerAndroidVersion = "1.0", IsSupportWebGL = true)]
        public static bool IsContainerRuntime() {
            // The in-progress check keeps a call made during initialization from starting Init
            // again. Once initialized, this only reads the stored flag.
            if (!TTSDKInner.ContainerInited && !TTSDKInner.InitializationInProgress) {
                TTSDKInner.Init();
            }
            return TTSDKInner.s_IsInContainer;
        }

        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "applogReport")]
        public static void StaticsReport<T>(string eventName, Dictionary<string, T> param) {
            if (!IsContainerRuntime()) {
                return;
            }
            var payload = new JsonData();
            // Each value is wrapped in its own JsonData, then the JsonData overload does the
            // sending.
            foreach (var pair in param) {
                payload[pair.Key] = new JsonData(pair.Value);
            }
            StaticsReport(eventName, payload);
        }

        [TTVersion(MinTTContainerAndroidVersion = "1.0", WebGLMethod = "applogReport")]
        public static void StaticsReport(string eventName, JsonData msg) {
            // Unlike the generic overload, this one performs no container check before calling the
            // bridge. Index 0 carries the event name and index 1 the payload.
            s_ApplogReportMethod.ClearAllParams();
            s_ApplogReportMethod.AppendParam<string>(0, eventName);
            s_ApplogReportMethod.AppendParam(1, msg);
            TTBridge.Call(s_ApplogReportMethod);
        }

        [TTVersion(MinTTContainerAndroidVersion = "3.7", WebGLMethod = "getUCConfigCenterValueByKey")]
        internal static T GetConfigCenterValueByKey<T>(string key, T defaultValue)
        {
            Type type = typeof(T);
            // Only bool, double, float, int, long and string are accepted. Any other T logs an
            // error and returns the default without touching the bridge.
            if (type != typeof(bool) && type != typeof(double) && type != typeof(float) && type != typeof(int)
                && type != typeof(long) && type != typeof(string))
            {
                TTSDKLog.Error(TAG, "Key: " + key + ", Type:" + typeof(T).Name + " is not support!");
                return defaultValue;
            }
            s_GetUCConfigCenterMethod.ClearAllParams();
            s_GetUCConfigCenterMethod.AppendParam<string>(0, key);
            JsonData defaultJson = new JsonData();
            // The default is sent wrapped in an object under a "defaultValue" key, not as a bare
            // value.
            defaultJson["defaultValue"] = new JsonData(defaultValue);
            s_GetUCConfigCenterMethod.AppendParam(1, defaultJson);
            T result = TTBridge.CallSync<T>(s_GetUCConfigCenterMethod);
            // For value-type T the comparison with null can never be true, so only a string result
            // can take this branch. The error is logged only when running inside the container.
            if (result == null)
            {
                if (IsContainerRuntime())
                {
                    TTSDKLog.Error(TAG, string.Format("Key: {0}, Type: {1}, result is null, so return default value: {2}",
                        key, typeof(T).Name, defaultValue));
                }
                return defaultValue;
            }
            return result;
        }

        internal static void StaticsReportPerformance<T>(string eventName, Dictionary<string, T> param) {
            if (!IsContainerRuntime()) {
                return;
            }
            var payload = new JsonData();
            foreach (var pair in param) {
                payload[pair.Key] = new JsonData(pair.Value);
            }
            // Same payload building as StaticsReport, but sent through the dedicated
            // applogReportPerformance method.
            s_ApplogReportPerformance.ClearAllParams();
            s_ApplogReportPerformance.AppendParam<string>(0, eventName);
            s_ApplogReportPerformance.AppendParam(1, payload);
            TTBridge.Call(s_ApplogReportPerformance);
        }

        internal static void CollectCPUInfo() {
            if (!IsContainerRuntime()) {
                return;
            }
            s_CollectCpuInfo.ClearAllParams();
            TTBridge.Call(s_CollectCpuInfo);
        }

        internal static void PerformanceReport(int currnetFPS) {
            // Only CurrentFPS comes from the argument; the memory fields keep their default
            // values.
            var info = new PeformanceInfo() { CurrentFPS = currnetFPS };
            UpdateLastReportInfo(ref info);
            s_PerformanceHistory.Add(info);
            var avgInfo = s_PerformanceHistory.Average;
            var data = new Dictionary<string, object>();
            //min 
            data.Add("min_fps", s_LastReportData.CurrentFPS);
            //max
            data.Add("max_total_pss", s_LastReportData.TotalPss);
            data.Add("max_native_pss", s_LastReportData.NativePss);
            data.Add("max_memory_ratio", s_LastReportData.MemoryRatio);
            data.Add("max_memory_occupation", s_LastReportData.TotalMemory);
            data.Add("max_memory_allocation", s_LastReportData.MaxMemory);
            data.Add("max_dalvik_pss", s_LastReportData.DalvikPss);
            //other
            data.Add("lib_version", TTVersions.AndroidSDKVersion.Major);
            data.Add("is_background", s_InBackground ? 1 : 0);
            
            //avg
            data.Add("avg_total_pss", avgInfo.TotalPss);
            data.Add("avg_native_pss", avgInfo.NativePss);
            data.Add("avg_memory_ratio", avgInfo.MemoryRatio);
            data.Add("avg_memory_occupation", avgInfo.TotalMemory);
            // Average FPS comes from Unity's frame count over elapsed time, not from the history.
            // For example, 3000 frames over 60 seconds gives 50.
            data.Add("avg_fps", (int)(UnityEngine.Time.frameCount / UnityEngine.Time.time));
            data.Add("avg_dalvik_pss", avgInfo.DalvikPss);
            // For an Android SDK version of 3.6 or later the report goes through the performance
            // method; older versions use the plain applog report.
            if (CurrentVersionGreaterOrEqual(3, 6)) {
                TTUtils.StaticsReportPerformance(EVENT_PERFORMANCE_REPORT, data);
            } else {
                TTUtils.StaticsReport(EVENT_PERFORMANCE_REPORT, data);
            }
        }

        /// <summary>
        /// Inside the container the toast goes straight through UNBridge.Call with the descriptor's
        /// method and data. Outside it, TTUIManager shows it and the duration is not passed on.
        /// </summary>
        internal static void ShowToast(string message, int duration = 3) {
            if (IsContainerRuntime()) {
                s_ShowToastMethod.ClearAllParams();
                s_ShowToastMethod.AppendParam<string>(0, message);
                s_ShowToastMethod.AppendParam(1, duration);
                UNBridge.Call(s_ShowToastMethod.Method, s_ShowToastMethod.Data);
            } else {
                TTUIManager.ShowToast(message);
            }
        }

        internal static HostEnum GetHost()
        {
            return TTSDKInner.s_ContainerEnv.m_HostEnum;
        }

        private static event Action<string, IList<string>> customCommandEvent;
        internal static void RegisterCustomOnCommandEvent(Action<string, IList<string>> onCommand) {
            // Removing before adding means registering the same delegate twice still leaves a
            // single subscription.
            customCommandEvent -= onCommand;
            customCommandEvent += onCommand;
        }
        internal static void RegisterDefaultOnCommandEvent() {
            // Only the success path is wired, so each onCommand message arrives in
            // OnCommandCallback.
            UNBridge.Listen("onCommand", new BridgeCallBack {
                OnSuccess = OnCommandCallback
            });
        }

        private static void OnCommandCallback(JsonData data) {
            if (data.ContainsKey("cmd")) {
                var command = (string)data["cmd"];
                if (!string.IsNullOrEmpty(command)) {
                    // The first space-separated token becomes the command and the rest become
                    // parameters. For example, "delprefs a b" yields command "delprefs" and
                    // parameters [a, b]. Split always returns at least one element, so the list
                    // capacity is never negative. Repeated spaces produce empty parameters.
                    var arguments = command.Split(' ');
                    if (arguments.Length > 0) {
                        command = arguments[0];
                    }
                    var paramLst = new List<string>(arguments.Length - 1);
                    for (var i = 1; i < arguments.Length; i++) {
                        paramLst.Add(arguments[i]);
                    }
                    // Custom handlers see the command before the built-in handling in OnCommand.
                    if (customCommandEvent != null) {
                        customCommandEvent(command, paramLst);
                    }
                    OnCommand(command, paramLst);
                } else {
                    TTSDKLog.Error("Command not valid " + command);
                }
            } else {
                TTSDKLog.Error("Command not existed!");
            }
        }

        private static void OnCommand(string cmd, IList<string> paramLst) {
            // Matching is case-insensitive. Only "delprefs" is acted on: it wipes all PlayerPrefs
            // and shows a toast. Other commands fall through silently.
            switch (cmd.ToLower()) {
                case "delprefs":
                    PlayerPrefs.DeleteAll();
                    ShowToast("PlayerPrefs cleared");
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// FPS keeps the minimum and every memory field keeps the maximum. For example, a stored
        /// minimum FPS of 40 and a new 35 leave 35, while a new 45 leaves 40.
        /// </summary>
        private static void UpdateLastReportInfo(ref PeformanceInfo info) {
            if (info.CurrentFPS < s_LastReportData.CurrentFPS) {
                s_LastReportData.CurrentFPS = info.CurrentFPS;
            }
            if (info.TotalPss > s_LastReportData.TotalPss) {
                s_LastReportData.TotalPss = info.TotalPss;
            }
            if (info.NativePss > s_LastReportData.NativePss) {
                s_LastReportData.NativePss = info.NativePss;
            }
            if (info.MemoryRatio > s_LastReportData.MemoryRatio) {
                s_LastReportData.MemoryRatio = info.MemoryRatio;
            }
            if (info.MaxMemory > s_LastReportData.MaxMemory) {
                s_LastReportData.MaxMemory = info.MaxMemory;
            }
            if (info.TotalMemory > s_LastReportData.TotalMemory) {
                s_LastReportData.TotalMemory = info.TotalMemory;
            }
            if (info.DalvikPss > s_LastReportData.DalvikPss) {
                s_LastReportData.DalvikPss = info.DalvikPss;
            }
        }

        [TTVersion(MinTTContainerAndroidVersion = "3.10", WebGLMethod = "getUserdataDir")]
        public static string GetUserdateDir() {
            // Builds the path locally from persistentDataPath plus "data"; the s_GetUserdataDir
            // native method is not called here.
            return Path.Combine(Application.persistentDataPath, "data");
        }

        /// <summary>
        /// Compares major first and then minor. With major 3 and middle 6: version 3.6 gives true,
        /// 4.0 gives true, 3.5 gives false.
        /// </summary>
        internal static bool CurrentVersionGreaterOrEqual(int major, int middle) {
            if (TTVersions.AndroidSDKVersion.Major > major || (TTVersions.AndroidSDKVersion.Major == major && TTVersions.AndroidSDKVersion.Minor >= middle)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keyed by the JSON text of the requested field list, so the same fields in a different
        /// order are cached separately.
        /// </summary>
        private static readonly Dictionary<string, JsonData> settingsCache = new Dictionary<string, JsonData>();
        // Maximum settings cache entries to prevent unbounded memory growth
        private const int MaxSettingsCacheEntries = 64;

        /// <summary>
        /// 获取AppSettings
        /// </summary>
        /// <returns>返回AppSettings中终端配置data字段，失败返回null</returns>
        internal static JsonData GetAppSettings(List<string> fields, bool useCache)
        {
            // Use string key instead of List<string> as Dictionary key for proper equality/hashing
            string fieldsKey = JsonMapper.ToJson(fields);

            // With useCache false the lookup is skipped, but a successful result below is still
            // written to the cache.
            if (useCache && settingsCache.TryGetValue(fieldsKey, out var cachedData))
            {
                return cachedData;
            }

            // A fresh descriptor per call with named parameters, so the shared static descriptors
            // are not involved.
            var nativeParam = new TTNativeMethod("getAppbrandSettingsSync", "fields", "priority");
            nativeParam.AppendParam("fields", fields);
            nativeParam.AppendParam("priority", "sdk");

            var result = TTBridge.CallSync<string>(nativeParam);
            // A null synchronous result returns null and caches nothing.
            if (result == null)
            {
                // 可能来源在Unity侧，暂不支持同步调用
                return null;
            }

            var jsonResult = JsonMapper.ToObject(result);
            if (jsonResult == null)
            {
                TTSDKLog.Error("TTUtils no message return ");
            }
            else
            {
                // Only a "success" response is cached and returned. Failures are logged and not
                // cached, so the next call asks the host again. When a new key would push the
                // cache past its limit, the whole cache is cleared first. Overwriting an existing
                // key never triggers the clear.
                if (jsonResult.ContainsKey("result") && (string)jsonResult["result"] == "success")
                {
                    // Prevent unbounded cache growth - clear the cache if at limit
                    if (!settingsCache.ContainsKey(fieldsKey) && settingsCache.Count >= MaxSettingsCacheEntries)
                    {
                        // Simple eviction: clear all cache when limit reached
                        // This is sufficient since cache entries are typically static per-session
                        settingsCache.Clear();
                    }
                    settingsCache[fieldsKey] = jsonResult["data"];
                    return jsonResult["data"];
                }
                else
                {
                    // Reads the error code and message by direct cast for the log line, then falls
                    // through to return null.
                    int errCode = (int)jsonResult["errCode"];
                    string errMsg = (string)jsonResult["errMsg"];
                    TTSDKLog.Error("TTUtils errCode " + errCode + " errMsg " + errMsg);
                }
            }

            return null;
        }

        /// <summary>
        /// 获取AppInfo
        /// </summary>
        /// <returns>返回AppInfo的data字段，失败返回null</returns>
        internal static JsonData GetAppInfoSync(bool needSession = true) {
            // Same request and response handling as GetAppSettings, without any caching.
            var nativeParam = new TTNativeMethod("getAppInfoSync", "needSession");
            nativeParam.AppendParam("needSession", needSession);

            var result = TTBridge.CallSync<string>(nativeParam);
            if (result == null) {
                // 可能来源在Unity侧，暂不支持同步调用
                return null;
            }

            var jsonResult = JsonMapper.ToObject(result);
            if (jsonResult == null) {
                TTSDKLog.Error("TTUtils no message return ");
            } else {
                if (jsonResult.ContainsKey("result") && (string)jsonResult["result"] == "success") {
                    return jsonResult["data"];
                } else {
                    int errCode = (int)jsonResult["errCode"];
                    string errMsg = (string)jsonResult["errMsg"];
                    TTSDKLog.Error("TTUtils errCode " + errCode + " errMsg " + errMsg);
                }
            }

            return null;
        }

        internal static JsonData ParseSchema(JsonData appInfo) {
            var result = new JsonData();
            if (appInfo.ContainsKey("schema")) {
                // Splits the schema on '&' and takes the first segment starting with "bdp_log=".
                // For example, "a=1&bdp_log=X&b=2" yields X, which is URL-unescaped and parsed as
                // JSON.
                var scheme_url_string = appInfo["schema"].ToString();
                var schemeArr = scheme_url_string.Split('&');
                var log_str = "";
                foreach (var str in schemeArr) {
                    if (str.StartsWith("bdp_log=")) {
                        log_str = str.Replace("bdp_log=", "");
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(log_str)) {
                    var jsonData = JsonMapper.ToObject(UnityWebRequest.UnEscapeURL(log_str));
                    var launch_from_in_schema = jsonData.OptGetString("launch_from", "");
                    var location_in_schema = jsonData.OptGetString("location", "");
                    // Both launch_from and location must be non-empty, or no whitelist lookup is
                    // done.
                    if (!string.IsNullOrEmpty(launch_from_in_schema) && !string.IsNullOrEmpty(location_in_schema)){
                        var hg_entrance_info = new List<string>();
                        hg_entrance_info.Add("hg_entrance_info");
                        // The whitelist comes from the cached hg_entrance_info settings. A null
                        // result or a missing whiteList array leaves the result empty.
                        var whiteListInSettings = GetAppSettings(hg_entrance_info, true);
                        if (whiteListInSettings?.OptGetJsonArray("whiteList") != null) {
                            var whiteList = whiteListInSettings["whiteList"];
                            for (var i = 0; i < whiteList.Count; i++) {
                                var launch_from = whiteList[i].OptGetString("launch_from", "");
                                var location = whiteList[i].OptGetString("location", "");
                                // A whitelist entry must match both values exactly for them to be
                                // copied into the result. If nothing matches, the method returns
                                // an empty JsonData.
                                if (launch_from_in_schema.Equals(launch_from) && location_in_schema.Equals(location)) {
                                    result["m_launchFrom"] = launch_from_in_schema;
                                    result["m_location"] = location_in_schema;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
