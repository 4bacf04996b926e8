/*
 * Holds the launch parameters (path, query map, scene and referer map). Setters are internal, so
 * only the SDK fills them in.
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
        public Dictionary<string, string> RefererInfo { get; internal set; }

        /// <summary>
        /// Defaults are empty strings and empty dictionaries, so a new instance never has null
        /// members.
        /// </summary>
        public LaunchOption()
        {
            Path = "";
            Query = new Dictionary<string, string>();
            Scene = "";
            RefererInfo = new Dictionary<string, string>();
        }

        /// <summary>
        /// The dictionaries are copied into new instances, so a caller who changes the clone's
        /// Query or RefererInfo leaves the stored one unchanged; the two strings are shared, which is
        /// harmless since strings are immutable.
        /// </summary>
        internal LaunchOption GetClone() => new LaunchOption
        {
            Path = Path,
            Scene = Scene,
            Query = Query == null ? null : new Dictionary<string, string>(Query),
            RefererInfo = RefererInfo == null ? null : new Dictionary<string, string>(RefererInfo)
        };
    }
}
