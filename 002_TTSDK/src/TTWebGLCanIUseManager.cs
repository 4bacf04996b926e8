/*
 * Answers whether a named platform function is available through a synchronous canIUseSync bridge
 * call, caching each answer by trimmed name in a static dictionary.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal static class TTWebGLCanIUseManager
    {
        private const int MaxCanIUseCacheEntries = 256;

        private static readonly Dictionary<string, bool> sCanIUseMap =
            new Dictionary<string, bool>();

        private const string TAG = "WebGLCanIUse";

        internal static bool CanIUse(string funcName)
        {
            // Null, empty or whitespace-only names return false without calling the bridge or
            // caching.
            if (string.IsNullOrEmpty(funcName)) return false;
            funcName = funcName.Trim();
            if (funcName.Length == 0) return false;

            if (sCanIUseMap.TryGetValue(funcName, out var cached))
            {
                return cached;
            }

            try
            {
                var request = new JsonData
                {
                    ["func"] = funcName
                };
                var result = UNBridge.CallSync("canIUseSync", request);
                bool value = false;
                // A null or non-boolean reply counts as false and is cached as false.
                if (result != null && result.IsBoolean)
                {
                    value = (bool)result;
                }
                // Once 256 entries are stored the whole cache is dropped before adding, so it
                // never holds more than 256.
                if (sCanIUseMap.Count >= MaxCanIUseCacheEntries)
                {
                    sCanIUseMap.Clear();
                }
                sCanIUseMap[funcName] = value;
                return value;
            }
            catch (System.Exception e)
            {
                // Exceptions are logged and return false without caching, so the next call asks
                // the bridge again.
                TTSDKLog.Exception(TAG, e);
            }

            return false;
        }
    }
}
