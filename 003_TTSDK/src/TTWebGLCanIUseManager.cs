/*
 * Answers whether the host supports a named function by calling the synchronous bridge method
 * "canIUseSync", and caches each answer under the trimmed name.
 */
namespace TTSDK
{
    using System;
    using System.Collections.Generic;
    using TTSDK.UNBridgeLib.LitJson;

    internal static class TTWebGLCanIUseManager
    {
        // <func, hasCapability>
        private static readonly Dictionary<string, bool> sCanIUseMap = new Dictionary<string, bool>();
        private const int MaxCanIUseCacheEntries = 256;
        private const string TAG = "WebGLCanIUse";

        internal static bool CanIUse(string funcName)
        {
            // Null, empty and whitespace-only names return false without calling the bridge or
            // touching the cache.
            if (string.IsNullOrEmpty(funcName))
            {
                return false;
            }

            funcName = funcName.Trim();
            if (funcName.Length == 0)
            {
                return false;
            }

            if (sCanIUseMap.TryGetValue(funcName, out var result))
            {
                return result;
            }

            try
            {
                var requestParam = new JsonData { ["func"] = funcName };
                var resultValue = global::UNBridge.CallSync("canIUseSync", requestParam);

                var hasCapability = false;
                // A null reply or one that is not a boolean counts as unsupported and is still
                // cached as false.
                if (resultValue != null && resultValue.IsBoolean)
                {
                    hasCapability = (bool)resultValue;
                }

                // When the cache holds 256 entries it is emptied all at once before adding, so the
                // 257th distinct name starts a new cache of one.
                if (sCanIUseMap.Count >= MaxCanIUseCacheEntries)
                {
                    sCanIUseMap.Clear();
                }

                sCanIUseMap[funcName] = hasCapability;
                
                return hasCapability;
            }
            catch (Exception e)
            {
                // Exceptions are logged and the name is not cached, so the next call asks the
                // bridge again.
                TTSDKLog.Exception(TAG, e);
            }

            return false;
        }
    }
}
