/*
 * Connects the host's app lifecycle messages to the game. The singleton's constructor registers
 * three bridge handlers. The exit handler asks the game's optional before-exit callback whether to
 * exit, and if so calls ExitApp. The show handler turns the host's JSON into a scene, query
 * and referrer dictionary, and the hide handler forwards a bare hide notice. The before-exit
 * callback lives on the singleton and is kept only if the host confirms the registration
 * synchronously.
 */
using System;
using System.Linq;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTAppLifeCycleImpl : TTAppLifeCycle
    {
        private const string ON_BEFORE_EXIT_MINI_PROGRAM = "OnBeforeExitMiniProgram";
        private const string ON_APP_SHOW_EVENT = "OnAppShowEvent";
        private const string ON_APP_HIDE_EVENT = "OnAppHideEvent";
        internal const string TAG = "TTAppLifeCycleImpl";
        

        /// <summary>
        /// Created once with the class, so the three handlers are registered exactly once, and each
        /// of them holds this same instance.
        /// </summary>
        public static readonly TTAppLifeCycleImpl Instance = new TTAppLifeCycleImpl();
        
        /// <summary>
        /// Shared with the exit handler: returning true lets the game exit and false keeps it
        /// running. Null means exit without asking.
        /// </summary>
        internal Func<bool> _onBeforeExitApp;
        
        private TTAppLifeCycleImpl()
        {
            TTSDKLog.Debug(TAG, "Unity TTAppLifeCycleImpl init");
            UNBridge.RegisterAPI(ON_BEFORE_EXIT_MINI_PROGRAM, new OnBeforeExitMiniProgramListener(this));
            UNBridge.RegisterAPI(ON_APP_SHOW_EVENT, new OnAppShowEventListener(this));
            UNBridge.RegisterAPI(ON_APP_HIDE_EVENT, new OnAppHideEventListener(this));
        }
        
        public override void SetOnBeforeExitAppListener(Func<bool> onBeforeExitApp)
        {
            // Stored first; each failure path below resets it to null, so the exit handler then
            // exits without asking.
            _onBeforeExitApp = onBeforeExitApp;

            if (CanIUse.SetOnBeforeExitAppListener)
            {
                var result = UNBridge.CallSync("onBeforeExitMiniProgram", null);
                // Only a JSON boolean true counts as acceptance; a null result, any non-boolean
                // value or false all drop the listener.
                bool status = result != null && result.IsBoolean && (bool)result;

                if (!status)
                {
                    _onBeforeExitApp = null;
                    TTSDKLog.Warning(TAG, "before-exit listener registration was rejected by the host");
                }
            }
            else
            {
                _onBeforeExitApp = null;
                TTSDKLog.Warning(TAG, "before-exit listener is not supported by this host");
            }
        }
    }

    internal class OnBeforeExitMiniProgramListener : IBridgeAPI
    {
        private TTAppLifeCycleImpl _impl;

        public OnBeforeExitMiniProgramListener(TTAppLifeCycleImpl impl)
        {
            _impl = impl;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            TTSDKLog.Debug("TTAppLifeCycleImpl", "OnBeforeExitMiniProgram received");

            bool allowExit = true; // 默认允许退出

            if (_impl._onBeforeExitApp != null)
            {
                // The callback answers whether to go on with the exit: false skips ExitApp.
                allowExit = _impl._onBeforeExitApp.Invoke();
            }

            if (allowExit == true)
            {
                TTSDKInner.API.ExitApp();
            }
        }
    }

    internal class OnAppShowEventListener: IBridgeAPI
    {
        private TTAppLifeCycleImpl _impl;

        public OnAppShowEventListener(TTAppLifeCycleImpl impl)
        {
            _impl = impl;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            TTSDKLog.Debug(TTAppLifeCycleImpl.TAG, "OnAppShow received");
            // Messages with no data or without an onShow key are ignored, and no show callback
            // runs.
            if (jsonData != null && jsonData.ContainsKey("onShow"))
            {
                // Missing keys leave an empty scene and empty dictionaries, never null entries.
                string scene = "";
                System.Collections.Generic.Dictionary<string, string> query =
                    new System.Collections.Generic.Dictionary<string, string>();
                System.Collections.Generic.Dictionary<string, string> refererInfo =
                    new System.Collections.Generic.Dictionary<string, string>();

                if (jsonData.ContainsKey("scene"))
                {
                    scene = (string) jsonData["scene"];
                }

                if (jsonData.ContainsKey("query"))
                {
                    JsonData queryJson = jsonData["query"];
                    // Each value is flattened with ToString, so a numeric query value such as 1
                    // arrives as the string "1".
                    query = queryJson.Keys.ToDictionary(key => key, key => queryJson[key].ToString());
                }

                if (jsonData.ContainsKey("refererInfo"))
                {
                    JsonData refererInfoJson = jsonData["refererInfo"];
                    refererInfo = refererInfoJson.Keys.ToDictionary(key => key, key => refererInfoJson[key].ToString());
                }

                string launchFrom = jsonData.OptGetString("launch_from", "");
                string location = jsonData.OptGetString("location", "");

                System.Collections.Generic.Dictionary<string, object> info =
                    new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "scene", scene },
                        { "query", query },
                        { "refererInfo", refererInfo }
                    };
                // The two keys are only added together: if either launch_from or location is
                // empty, neither appears in info.
                if (!string.IsNullOrEmpty(launchFrom) && !string.IsNullOrEmpty(location))
                {
                    info["launchFrom"] = launchFrom;
                    info["location"] = location;
                }

                _impl.OnShowCall(info);
            }
        }
    }

    internal class OnAppHideEventListener : IBridgeAPI
    {
        private TTAppLifeCycleImpl _impl;

        public OnAppHideEventListener(TTAppLifeCycleImpl impl)
        {
            _impl = impl;
        }

        public void OnCall(UNBridgeContext context, JsonData jsonData)
        {
            TTSDKLog.Debug(TTAppLifeCycleImpl.TAG, "OnAppHide received");
            // The hide call carries no payload; only the presence of onHide is checked.
            if (jsonData != null && jsonData.ContainsKey("onHide"))
            {
                _impl.OnHideCall();
            }
        }
    }
}
