/*
 * Reads device, host and version details from the host container through a synchronous bridge call
 * and turns the returned JSON object into a TTSystemInfo. GetSystemInfo asks the host again on
 * every call. GetVersionSystemInfo keeps the first answer that carries any version value and
 * returns it on later calls until ResetCache clears it. Parse and its private readers never cache
 * and use empty strings, zeros or default values for missing or mistyped fields. Only a reply that
 * is not an object makes parsing fail, and GetSystemInfo turns that failure into a fresh
 * TTSystemInfo.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// Reads the shared system information snapshot and exposes the stable
    /// fields used by UC facades.
    /// </summary>
    internal static class TTSystemInfoManager
    {
        private const string TAG = nameof(TTSystemInfoManager);

        /// <summary>
        /// Guards every read and write of _versionSystemInfo; the host call itself runs outside
        /// this lock.
        /// </summary>
        private static readonly object VersionCacheLock = new object();
        /// <summary>
        /// Stays null until a result with at least one version value is stored, and becomes null
        /// again after ResetCache.
        /// </summary>
        private static TTSystemInfo _versionSystemInfo;

        /// <summary>
        /// Reads the current container system information. The forceReload flag
        /// is forwarded to the container.
        /// </summary>
        internal static TTSystemInfo GetSystemInfo(bool forceReload = false)
        {
            // Any failure, whether from the bridge call or from Parse rejecting a non-object
            // reply, is logged and replaced by a new TTSystemInfo, so callers never see an
            // exception.
            try
            {
                var option = new JsonData
                {
                    ["forceReload"] = forceReload
                };
                var result = UNBridge.CallSync("getSystemInfoSync", option);
                var info = Parse(result);
                TTSDKLog.Info(
                    TAG,
                    "GetSystemInfo platform={0}, sdkVersion={1}, hostVersion={2}, orientation={3}",
                    info.platform,
                    info.sdkVersion,
                    info.hostVersion,
                    info.deviceOrientation);
                return info;
            }
            catch (Exception ex)
            {
                TTSDKLog.Exception(TAG, ex);
                return new TTSystemInfo();
            }
        }

        /// <summary>
        /// Returns the cached version information. A result without any usable
        /// version field is returned but not cached.
        /// </summary>
        internal static TTSystemInfo GetVersionSystemInfo()
        {
            lock (VersionCacheLock)
            {
                if (_versionSystemInfo != null)
                {
                    return _versionSystemInfo;
                }
            }

            // The host is queried with the lock released, so two threads that both miss the cache
            // may each fetch; the second lock below keeps whichever result was stored first and
            // returns it to both.
            var latest = GetSystemInfo(forceReload: true);
            // When hostVersion, sdkVersion and ttVersion are all null or empty, the result is
            // returned without being stored, so the next call asks the host again.
            if (string.IsNullOrEmpty(latest.hostVersion)
                && string.IsNullOrEmpty(latest.sdkVersion)
                && string.IsNullOrEmpty(latest.ttVersion))
            {
                return latest;
            }

            lock (VersionCacheLock)
            {
                return _versionSystemInfo ?? (_versionSystemInfo = latest);
            }
        }

        /// <summary>
        /// Clears the version cache.
        /// </summary>
        internal static void ResetCache()
        {
            lock (VersionCacheLock)
            {
                _versionSystemInfo = null;
            }
        }

        /// <summary>
        /// Cache-free parser used by both stable orientation reads and version
        /// reads.
        /// </summary>
        internal static TTSystemInfo Parse(JsonData result)
        {
            if (result == null || !result.IsObject)
            {
                throw new ArgumentException("System information must be a JSON object.",
                    nameof(result));
            }

            // scVersion is the current container field. ttVersion remains a
            // compatibility fallback for older snapshots already present in the
            // field; a missing field leaves the value empty.
            var info = new TTSystemInfo
            {
                hostName = result.OptGetString("hostName", ""),
                hostVersion = result.OptGetString("hostVersion", ""),
                brand = result.OptGetString("brand", ""),
                model = result.OptGetString("model", ""),
                platform = result.OptGetString("platform", ""),
                system = result.OptGetString("system", ""),
                language = result.OptGetString("language", ""),
                sdkVersion = result.OptGetString("sdkVersion", ""),
                pixelRatio = ReadDouble(result, "pixelRatio"),
                screenHeight = result.OptGetInt("screenHeight", 0),
                screenWidth = result.OptGetInt("screenWidth", 0),
                statusBarHeight = result.OptGetInt("statusBarHeight", 0),
                safeArea = ReadSafeArea(result),
                deviceScore = ReadDeviceScore(result),
                deviceOrientation =
                    ParseOrientation(result.OptGetString("deviceOrientation", "")),
            };

            info.ttVersion = result.OptGetString("scVersion", result.OptGetString("ttVersion", ""));
            return info;
        }

        private static TTDeviceOrientation ParseOrientation(string orientation)
        {
            // Only the text landscape, in any letter case, gives Landscape; for example LANDSCAPE
            // gives Landscape, while portrait, an unknown value or a missing field (read as an
            // empty string) all give Portrait.
            return string.Equals(
                orientation,
                "landscape",
                StringComparison.OrdinalIgnoreCase)
                ? TTDeviceOrientation.Landscape
                : TTDeviceOrientation.Portrait;
        }

        private static SafeArea ReadSafeArea(JsonData result)
        {
            var value = ReadObject(result, "safeArea");
            // A missing, null or non-object safeArea yields the default SafeArea rather than an
            // error; inside an object, each missing edge or size reads as 0.
            return value == null
                ? default(SafeArea)
                : new SafeArea
                {
                    left = value.OptGetInt("left", 0),
                    right = value.OptGetInt("right", 0),
                    top = value.OptGetInt("top", 0),
                    bottom = value.OptGetInt("bottom", 0),
                    width = value.OptGetInt("width", 0),
                    height = value.OptGetInt("height", 0),
                };
        }

        private static DeviceScore ReadDeviceScore(JsonData result)
        {
            var value = ReadObject(result, "deviceScore");
            // Each score goes through ReadDouble, so integer scores are widened and non-numeric
            // ones become 0.
            return value == null
                ? default(DeviceScore)
                : new DeviceScore
                {
                    cpu = ReadDouble(value, "cpu"),
                    gpu = ReadDouble(value, "gpu"),
                    memory = ReadDouble(value, "memory"),
                    overall = ReadDouble(value, "overall"),
                };
        }

        private static JsonData ReadObject(JsonData parent, string name)
        {
            if (!parent.ContainsKey(name))
            {
                return null;
            }

            var value = parent[name];
            // A key that holds a number, string or array is treated like a missing one.
            return value != null && value.IsObject ? value : null;
        }

        private static double ReadDouble(JsonData parent, string name)
        {
            if (!parent.ContainsKey(name))
            {
                return 0;
            }

            var value = parent[name];
            if (value == null)
            {
                return 0;
            }
            // Integers and longs are widened to double, so pixelRatio 3 gives 3.0; any other type,
            // such as the string 2.5, gives 0.
            if (value.IsDouble)
            {
                return (double)value;
            }
            if (value.IsInt)
            {
                return (int)value;
            }
            return value.IsLong ? (long)value : 0;
        }
    }
}
