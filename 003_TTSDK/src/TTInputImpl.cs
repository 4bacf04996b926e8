/*
 * Delivers touch events from the JavaScript side to game callbacks. There are four event kinds:
 * start, move, end and cancel. Each kind has its own callback list in _touchHandlers, keyed by the
 * same name that is registered as a bridge API. When the bridge reports an event,
 * TouchEventHandler parses the payload into a TTTouchEvent, and InvokeTouchEvent dispatches it to
 * that kind's list. Every On and Off call runs SetHandlersDirty, which starts JS touch listening
 * when the first callback of any kind appears and stops it when the last one is removed.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class TTInputImpl : TTInput
    {
        internal class TouchEventHandler : IBridgeAPI
        {
            /// <summary>
            /// The event name is passed back with each event, so one shared callback can route by
            /// kind.
            /// </summary>
            public string _name;
            public Action<string, TTTouchEvent> _callback;

            public static TouchEventHandler Create(string name, Action<string, TTTouchEvent> callback)
            {
                return new TouchEventHandler
                {
                    _callback = callback,
                    _name = name
                };
            }
            public virtual void OnCall(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
            {
                // Coordinates are flipped using Screen.height at the moment the event arrives. The
                // timestamp is read as an int from the key "timeStamp".
                var touchEvent = new TTTouchEvent
                {
                    touches = ParseTouches(jsonData.OptGetJsonArray("touches"), Screen.height),
                    changedTouches = ParseTouches(jsonData.OptGetJsonArray("changedTouches"), Screen.height),
                    timestamp = jsonData.OptGetInt("timeStamp")
                };

                _callback(_name, touchEvent);
            }

            internal static TTTouch[] ParseTouches(JsonData json,float screenHeight)
            {
                // A missing, non-array or empty input yields an empty array, never null, so
                // callers can loop over the result without a check.
                if (json == null || !json.IsArray || json.Count == 0)
                {
                    return Array.Empty<TTTouch>();
                }
                TTTouch[] arr = new TTTouch[json.Count];
                for (int i = 0; i < json.Count; i++)
                {
                    JsonData jsonData = json[i];
                    // Each coordinate is read as a double, with the int read of the same key as
                    // the fallback. screenY is then flipped against screenHeight because Unity
                    // screen coordinates start at the bottom; for example, screenY 100 on a
                    // 1920-high screen becomes 1820.
                    arr[i] = new TTTouch
                    {
                        identifier = jsonData.OptGetInt("identifier"),
                        screenX = (float)jsonData.OptGetDouble("screenX", jsonData.OptGetInt("screenX")),
                        screenY = screenHeight - (float)jsonData.OptGetDouble("screenY", jsonData.OptGetInt("screenY"))
                    };
                }

                return arr;
            }
        }

        private const string ON_TOUCH_START = "OnTouchStart";
        private const string ON_TOUCH_MOVE = "OnTouchMove";
        private const string ON_TOUCH_END = "OnTouchEnd";
        private const string ON_TOUCH_CANCEL = "OnTouchCancel";

        /// <summary>
        /// Created on the first Instance read, and the constructor registers the four bridge
        /// handlers at that point.
        /// </summary>
        private static TTInput _instance;
        /// <summary>
        /// The keys are the four event constants, which are also the bridge API names, so
        /// InvokeTouchEvent can look up a list by the name it receives.
        /// </summary>
        private readonly Dictionary<string, CallbackList<TouchEventCallback, TTTouchEvent>> _touchHandlers;
        private static CallbackList<TouchEventCallback, TTTouchEvent> CreateTouchCallbackList()
        {
            return new CallbackList<TouchEventCallback, TTTouchEvent>(nameof(TTInputImpl),
                    (callback, touchEvent) => callback(touchEvent));
        }
        /// <summary>
        /// Records whether startTouchEventsListening was the last call sent, so SetHandlersDirty
        /// calls the bridge only when this state changes.
        /// </summary>
        private bool _isJSTouchEventListening = false;

        public static TTInput Instance
        {
            get
            {
                if (_instance == null) _instance = new TTInputImpl();
                return _instance;
            }
        }

        private TTInputImpl()
        {
            _touchHandlers = new Dictionary<string, CallbackList<TouchEventCallback, TTTouchEvent>>
            {
                { ON_TOUCH_START, CreateTouchCallbackList() },
                { ON_TOUCH_MOVE, CreateTouchCallbackList() },
                { ON_TOUCH_END, CreateTouchCallbackList() },
                { ON_TOUCH_CANCEL, CreateTouchCallbackList() },
            };
            //注册JS端回调
            UNBridge.RegisterAPI(ON_TOUCH_START, TouchEventHandler.Create(ON_TOUCH_START, InvokeTouchEvent));
            UNBridge.RegisterAPI(ON_TOUCH_MOVE, TouchEventHandler.Create(ON_TOUCH_MOVE, InvokeTouchEvent));
            UNBridge.RegisterAPI(ON_TOUCH_END, TouchEventHandler.Create(ON_TOUCH_END, InvokeTouchEvent));
            UNBridge.RegisterAPI(ON_TOUCH_CANCEL, TouchEventHandler.Create(ON_TOUCH_CANCEL, InvokeTouchEvent));
        }

        public override void OnTouchStart(TouchEventCallback callback)
        {
            _touchHandlers[ON_TOUCH_START].Add(callback);
            SetHandlersDirty();
        }

        public override void OnTouchMove(TouchEventCallback callback)
        {
            _touchHandlers[ON_TOUCH_MOVE].Add(callback);
            SetHandlersDirty();
        }

        public override void OnTouchEnd(TouchEventCallback callback)
        {
            _touchHandlers[ON_TOUCH_END].Add(callback);
            SetHandlersDirty();
        }

        public override void OnTouchCancel(TouchEventCallback callback)
        {
            _touchHandlers[ON_TOUCH_CANCEL].Add(callback);
            SetHandlersDirty();
        }

        /// <summary>
        /// A null callback clears every start listener; otherwise only the given callback is
        /// removed. The other Off methods follow the same rule for their own kind.
        /// </summary>
        public override void OffTouchStart(TouchEventCallback callback = null)
        {
            if (callback == null)
            {
                _touchHandlers[ON_TOUCH_START].Clear();
            }
            else
            {
                _touchHandlers[ON_TOUCH_START].Remove(callback);
            }

            SetHandlersDirty();
        }

        public override void OffTouchMove(TouchEventCallback callback = null)
        {
            if (callback == null)
            {
                _touchHandlers[ON_TOUCH_MOVE].Clear();
            }
            else
            {
                _touchHandlers[ON_TOUCH_MOVE].Remove(callback);
            }

            SetHandlersDirty();
        }

        public override void OffTouchEnd(TouchEventCallback callback = null)
        {
            if (callback == null)
            {
                _touchHandlers[ON_TOUCH_END].Clear();
            }
            else
            {
                _touchHandlers[ON_TOUCH_END].Remove(callback);
            }

            SetHandlersDirty();
        }

        public override void OffTouchCancel(TouchEventCallback callback = null)
        {
            if (callback == null)
            {
                _touchHandlers[ON_TOUCH_CANCEL].Clear();
            }
            else
            {
                _touchHandlers[ON_TOUCH_CANCEL].Remove(callback);
            }

            SetHandlersDirty();
        }

        private void SetHandlersDirty()
        {
            // Listening stays on while any of the four lists has a callback. For example, removing
            // the last move callback while an end callback remains sends nothing.
            var jsShouldListenTouchEvent = _touchHandlers[ON_TOUCH_START].Count > 0
                                           || _touchHandlers[ON_TOUCH_MOVE].Count > 0
                                           || _touchHandlers[ON_TOUCH_END].Count > 0
                                           || _touchHandlers[ON_TOUCH_CANCEL].Count > 0;
            if (jsShouldListenTouchEvent != _isJSTouchEventListening)
            {
                if (jsShouldListenTouchEvent)
                {
                    StartTouchEventsListening();
                }
                else
                {
                    StopTouchEventsListening();
                }
            }
        }

        private void StartTouchEventsListening()
        {
            _isJSTouchEventListening = true;
            UNBridge.CallSync("startTouchEventsListening", null);
        }

        private void StopTouchEventsListening()
        {
            _isJSTouchEventListening = false;
            UNBridge.CallSync("stopTouchEventsListening", null);
        }

        private void InvokeTouchEvent(string name, TTTouchEvent touchEvent)
        {
            // The dictionary is indexed directly, so a name that is not one of the four constants
            // would throw KeyNotFoundException; only the four registered handlers call this
            // method.
            _touchHandlers[name].Dispatch(touchEvent);
        }
    }
}
