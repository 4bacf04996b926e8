/*
 * Holds the launch parameters (path, query map and scene). Setters are internal, so only the SDK
 * fills them in.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    [Serializable]
    public class LaunchOption
    {
        public string Path { get; internal set; }
        public Dictionary<string, string> Query { get; internal set; }
        public string Scene { get; internal set; }

        /// <summary>
        /// Defaults are empty strings and an empty dictionary, so a new instance never has null
        /// members.
        /// </summary>
        public LaunchOption()
        {
            Path = "";
            Query = new Dictionary<string, string>();
            Scene = "";
        }

        /// <summary>
        /// The query dictionary is copied into a new instance, so a caller who changes the clone's
        /// Query leaves the stored one unchanged; the two strings are shared, which is harmless
        /// since strings are immutable.
        /// </summary>
        internal LaunchOption GetClone() => new LaunchOption
        {
            Path = Path,
            Scene = Scene,
            Query = Query == null ? null : new Dictionary<string, string>(Query)
        };
    }
}
