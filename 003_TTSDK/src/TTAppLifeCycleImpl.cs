/*
 * Turns two kinds of bridge message into lifecycle calls on a TTAppLifeCycleImpl. The show
 * listener reads the scene, query, refererInfo and optional launch details from the JSON into a
 * dictionary and passes it to OnShowCall. The hide listener calls OnHideCall. Each listener acts
 * only when its marker key is present in the payload.
 */
using System.Collections.Generic;
using System.Linq;
using TTSDK.UNBridgeLib.LitJson;


namespace TTSDK
{
    internal class OnAppShowEventListener : UNBridgeLib.IBridgeAPI
    {
        private TTAppLifeCycleImpl _impl;

        public OnAppShowEventListener(TTAppLifeCycleImpl impl)
        {
            _impl = impl;
        }
        public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
        {
            // Payloads without an onShow key are ignored, so a hide message sent to this listener
            // does nothing.
            if (jsonData != null && jsonData.ContainsKey("onShow"))
            {
                string scene = "";
                // The empty defaults mean OnShowCall always receives all three keys, even when the
                // payload lacks them.
                Dictionary<string, string> query = new Dictionary<string, string>();
                Dictionary<string, string> refererInfo = new Dictionary<string, string>();

                if (jsonData.ContainsKey("scene"))
                {
                    scene = (string)jsonData["scene"];
                }

                if (jsonData.ContainsKey("query"))
                {
                    JsonData queryJson = jsonData["query"];
                    // Each value is flattened with ToString into a string stored under its
                    // original key.
                    query = queryJson.Keys.ToDictionary(key => key, key => queryJson[key].ToString());
                }

                if (jsonData.ContainsKey("refererInfo"))
                {
                    JsonData refererInfoJson = jsonData["refererInfo"];
                    refererInfo = refererInfoJson.Keys.ToDictionary(key => key, key => refererInfoJson[key].ToString());
                }

                string launchFrom = jsonData.OptGetString("launch_from", "");
                string location = jsonData.OptGetString("location", "");

                var args = new Dictionary<string, object>
                {
                    ["scene"] = scene,
                    ["query"] = query,
                    ["refererInfo"] = refererInfo
                };

                // Both launch fields must be non-empty to be added; for example, launch_from "x"
                // with an empty location adds neither key.
                if (!string.IsNullOrEmpty(launchFrom) && !string.IsNullOrEmpty(location))
                {
                    args["launchFrom"] = launchFrom;
                    args["location"] = location;
                }

                _impl.OnShowCall(args);
            }
        }
    }

    internal class OnAppHideEventListener : UNBridgeLib.IBridgeAPI
    {
        private TTAppLifeCycleImpl _impl;

        public OnAppHideEventListener(TTAppLifeCycleImpl impl)
        {
            _impl = impl;
        }
        public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
        {
            // Only the onHide key is checked; no other fields are read.
            if (jsonData != null && jsonData.ContainsKey("onHide"))
            {
                _impl.OnHideCall();
            }
        }
    }
}
