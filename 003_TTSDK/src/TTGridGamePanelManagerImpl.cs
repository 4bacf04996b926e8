/*
 * Creates and controls grid game panels through UNBridge calls. CreateGridGamePanel fills in a
 * default position and builds a TTGridGamePanelImpl, whose constructor sends createGridGamePanel.
 * Show, Hide and Destroy each send operateGridGamePanel with an operation name and the panel's
 * grid count. The manager is a singleton. In the container runtime it also registers a bridge
 * handler that turns OnGridGamePanelStateChanged events into a GridGamePanelState and passes it,
 * with errMsg and appName, to OnGridGamePanelStateChangeHandler.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTGridGamePanelManagerImpl : TTGridGamePanelManager
    {
        private class TTGridGamePanelImpl : TTGridGamePanel
        {
            /// <summary>
            /// This is the only identifier sent with show, hide and destroy; no other value tells
            /// one panel apart from another in these calls.
            /// </summary>
            private readonly string _gridCount;

            public TTGridGamePanelImpl(GridGamePanelCount gridCount, JsonData query, GridGamePanelSize size,
                JsonData position)
            {
                // Counts other than One, Four and Nine fall back to "one", and sizes other than
                // the three named ones fall back to "small", so the bridge always receives one of
                // these strings.
                _gridCount = gridCount switch
                {
                    GridGamePanelCount.One => "one",
                    GridGamePanelCount.Four => "four",
                    GridGamePanelCount.Nine => "nine",
                    _ => "one"
                };
                var sizeStr = size switch
                {
                    GridGamePanelSize.Small => "small",
                    GridGamePanelSize.Medium => "medium",
                    GridGamePanelSize.Large => "large",
                    _ => "small"
                };
                var createGridGamePanelData = new JsonData
                {
                    ["query"] = query,
                    ["gridCount"] = _gridCount,
                    ["size"] = sizeStr,
                    ["position"] = position,
                };
                // The create call is sent from the constructor without a callback, so the returned
                // object exists on the C# side whatever the outcome of creation.
                UNBridge.Call("createGridGamePanel", createGridGamePanelData);
            }

            public override void Show()
            {
                var data = new JsonData
                {
                    ["operation"] = "show",
                    ["gridCount"] = _gridCount
                };
                UNBridge.Call("operateGridGamePanel", data);
            }

            public override void Hide()
            {
                var data = new JsonData
                {
                    ["operation"] = "hide",
                    ["gridCount"] = _gridCount
                };
                UNBridge.Call("operateGridGamePanel", data);
            }

            public override void Destroy()
            {
                var data = new JsonData
                {
                    ["operation"] = "destroy",
                    ["gridCount"] = _gridCount
                };
                UNBridge.Call("operateGridGamePanel", data);
            }
        }

        private const string ON_GRID_GAME_PANEL_STATE_CHANGED = "OnGridGamePanelStateChanged";
        private const string TAG = nameof(TTGridGamePanelManagerImpl);

        public static TTGridGamePanelManagerImpl Instance
        {
            get { return InstanceHolder.Instance.TTGridGamePanelInstance; }
        }

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public readonly TTGridGamePanelManagerImpl TTGridGamePanelInstance = new TTGridGamePanelManagerImpl();
        }

        private TTGridGamePanelManagerImpl()
        {
            // Outside the container runtime no handler is registered, so state changes never reach
            // OnGridGamePanelStateChangeHandler from this class.
            if (TTUtils.IsContainerRuntime())
            {
                UNBridge.RegisterAPI(ON_GRID_GAME_PANEL_STATE_CHANGED,
                    new OnGridGamePanelStateChangedImpl(this));
            }
        }

        public override TTGridGamePanel CreateGridGamePanel(GridGamePanelCount gridCount, JsonData query,
            GridGamePanelSize size, JsonData position)
        {
            // A missing top or left is set to 0 on the caller's own JsonData, so the object passed
            // in is changed; for example, {"left":20} becomes {"left":20,"top":0}.
            if (!position.ContainsKey("top"))
            {
                position["top"] = 0;
            }

            if (!position.ContainsKey("left"))
            {
                position["left"] = 0;
            }

            return new TTGridGamePanelImpl(gridCount, query, size, position);
        }

        private class OnGridGamePanelStateChangedImpl : IBridgeAPI
        {
            private readonly TTGridGamePanelManagerImpl _impl;

            public OnGridGamePanelStateChangedImpl(TTGridGamePanelManagerImpl impl)
            {
                _impl = impl;
            }

            public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData param)
            {
                // Starts as Error, so an unknown state string, or a failure while reading state,
                // is reported as Error.
                GridGamePanelState state = GridGamePanelState.Error;
                string appName = null;
                try
                {
                    // Exceptions are swallowed below. A click whose appName read throws keeps
                    // Click, because state was already assigned, and passes appName as null.
                    switch ((string)param["state"])
                    {
                        case "show":
                            state = GridGamePanelState.Show;
                            break;
                        case "close":
                            state = GridGamePanelState.Close;
                            break;
                        case "error":
                            state = GridGamePanelState.Error;
                            break;
                        case "click":
                            state = GridGamePanelState.Click;
                            // appName is read only for click; every other state passes null.
                            appName = (string)param["appName"];
                            break;
                    }
                }
                catch (Exception)
                {
                    // ignored
                }

                // errMsg is read outside the try; a missing errMsg is passed as null, but a
                // non-string errMsg can still throw here.
                var errMsg = param.ContainsKey("errMsg") ? (string)param["errMsg"] : null;
                // Both the manager and the handler are null-checked, so an event with no
                // subscriber is dropped.
                _impl?.OnGridGamePanelStateChangeHandler?.Invoke(state, errMsg, appName);
            }
        }
    }
}
