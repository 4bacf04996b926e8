/*
 * Reads device and host details from the bridge's synchronous "getSystemInfoSync" call and maps
 * the JSON onto a TTSystemInfo. Missing or mistyped fields become empty strings, zeros, default
 * structs or portrait orientation. GetSystemInfo does not throw: any error is logged and a default
 * TTSystemInfo is returned. GetVersionSystemInfo caches the first forced reload that has at least
 * one version string, under a lock. ResetCache clears that cache, so the next call asks the bridge
 * again.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal static class TTSystemInfoManager
    {
        private const string TAG = "TTSystemInfoManager";
        /// <summary>
        /// Guards only the cached field; the bridge call itself runs outside the lock.
        /// </summary>
        private static readonly object VersionCacheLock = new object();
        private static TTSystemInfo _versionSystemInfo;

        internal static TTSystemInfo GetSystemInfo(bool forceReload = false)
        {
            try
            {
                // forceReload is passed through to the bridge in this argument object.
                var error = new JsonData { ["forceReload"] = forceReload };
                JsonData result = UNBridge.CallSync("getSystemInfoSync", error);
                return Parse(result);
            }
            catch (Exception e)
            {
                TTSDKLog.Exception(TAG, e);
            }
            // Reached when the bridge call or Parse throws, for example on a reply that is not a
            // JSON object.
            return new TTSystemInfo();
        }

        internal static TTSystemInfo GetVersionSystemInfo()
        {
            lock (VersionCacheLock)
            {
                if (_versionSystemInfo != null)
                {
                    return _versionSystemInfo;
                }
            }

            // The lock is released before this call so other threads are not blocked on the
            // bridge; two threads may both query, and the store below keeps one result.
            TTSystemInfo info = GetSystemInfo(true);
            // A reply with hostVersion, sdkVersion and ttVersion all empty is returned but not
            // cached, so later calls try again.
            if (string.IsNullOrEmpty(info.hostVersion) && string.IsNullOrEmpty(info.sdkVersion) && string.IsNullOrEmpty(info.ttVersion))
            {
                return info;
            }

            lock (VersionCacheLock)
            {
                // If another thread cached first, its object is returned and this one is
                // discarded, so every caller after caching sees the same instance.
                return _versionSystemInfo ?? (_versionSystemInfo = info);
            }
        }

        internal static void ResetCache()
        {
            lock (VersionCacheLock)
            {
                _versionSystemInfo = null;
            }
        }

        /// <summary>
        /// Throws ArgumentException for null or non-object input; GetSystemInfo catches it and
        /// falls back to defaults.
        /// </summary>
        internal static TTSystemInfo Parse(JsonData result)
        {
            if (result is null || !result.IsObject)
            {
                throw new ArgumentException("System information must be a JSON object.", nameof(result));
            }

            // ttVersion takes "scVersion" first, then "ttVersion", then an empty string;
            // pixelRatio goes through ReadDouble because it may arrive as an integer.
            return new TTSystemInfo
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
                deviceOrientation = ParseOrientation(result.OptGetString("deviceOrientation", "")),
                ttVersion = result.OptGetString("scVersion", result.OptGetString("ttVersion", ""))
            };
        }

        /// <summary>
        /// Only "landscape", in any letter case, gives Landscape; empty, missing or other values
        /// give Portrait.
        /// </summary>
        private static TTDeviceOrientation ParseOrientation(string orientation)
        {
            if (!string.Equals(orientation, "landscape", StringComparison.OrdinalIgnoreCase))
            {
                return TTDeviceOrientation.Portrait;
            }

            return TTDeviceOrientation.Landscape;
        }

        private static SafeArea ReadSafeArea(JsonData result)
        {
            JsonData safeArea = ReadObject(result, "safeArea");
            if (safeArea != null)
            {
                return new SafeArea
                {
                    left = safeArea.OptGetInt("left", 0),
                    right = safeArea.OptGetInt("right", 0),
                    top = safeArea.OptGetInt("top", 0),
                    bottom = safeArea.OptGetInt("bottom", 0),
                    width = safeArea.OptGetInt("width", 0),
                    height = safeArea.OptGetInt("height", 0)
                };
            }
            return new SafeArea();
        }

        private static DeviceScore ReadDeviceScore(JsonData result)
        {
            JsonData deviceScore = ReadObject(result, "deviceScore");
            if (deviceScore != null)
            {
                return new DeviceScore
                {
                    cpu = ReadDouble(deviceScore, "cpu"),
                    gpu = ReadDouble(deviceScore, "gpu"),
                    memory = ReadDouble(deviceScore, "memory"),
                    overall = ReadDouble(deviceScore, "overall")
                };
            }
            return new DeviceScore();
        }

        /// <summary>
        /// Returns null when the key is absent, null or not an object, so callers use default
        /// structs; for example, "safeArea": [] yields a default SafeArea.
        /// </summary>
        private static JsonData ReadObject(JsonData parent, string name)
        {
            if (!parent.ContainsKey(name))
            {
                return null;
            }
            JsonData value = parent[name];
            if (value is null || !value.IsObject)
            {
                return null;
            }
            return value;
        }

        /// <summary>
        /// Accepts double, int or long JSON numbers, so a pixelRatio sent as 3 becomes 3.0; strings
        /// such as "2.5", booleans or missing keys give 0.
        /// </summary>
        private static double ReadDouble(JsonData parent, string name)
        {
            if (!parent.ContainsKey(name))
            {
                return 0;
            }
            JsonData value = parent[name];
            if (value is null)
            {
                return 0;
            }
            if (value.IsDouble)
            {
                return (double)value;
            }
            if (value.IsInt)
            {
                return (int)value;
            }
            if (value.IsLong)
            {
                return (long)value;
            }
            return 0;
        }
    }
}
