/*
 * Emulates touch callbacks from Unity input. TTInputMock is a lazily created singleton whose On
 * and Off methods attach a TTInputMockHandler to the GameObject of the first EventSystem found
 * under the active scene's root objects, then add or remove callbacks in the handler's four
 * per-event lists. Each frame the handler turns the first real touch, or else the left mouse
 * button, into begin, move and end phases, tracks positions per finger id, and queues a coroutine
 * that invokes the matching callback list at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTInputMockHandler : MonoBehaviour
    {
        /// <summary>
        /// Touches currently down, matched by identifier; an entry is added the first time a finger
        /// is seen and removed after its end or cancel callbacks run.
        /// </summary>
        private List<TTTouch> _touches = new List<TTTouch>();
        /// <summary>
        /// One list per event name, and the dictionary is only indexed with these four keys; adding
        /// the same callback twice makes it run twice per event.
        /// </summary>
        public readonly Dictionary<string, List<TTInput.TouchEventCallback>> TouchHandlers = new Dictionary<string, List<TTInput.TouchEventCallback>> {
        { TTInputMock.ON_TOUCH_START, new List<TTInput.TouchEventCallback>()},
        { TTInputMock.ON_TOUCH_MOVE, new List<TTInput.TouchEventCallback>() },
        { TTInputMock.ON_TOUCH_END, new List<TTInput.TouchEventCallback>() },
        { TTInputMock.ON_TOUCH_CANCEL, new List<TTInput.TouchEventCallback>() }
        };

        void Update()
        {
            // A real touch takes priority: only touch index 0 is reported and the mouse is ignored
            // for that frame.
            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                HandleTouch(t.fingerId, t.position, t.phase);
                return;
            }

            // On the press frame both Began and Moved are sent to HandleTouch, but the Moved call
            // is dropped there because its position equals the one Began just stored.
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(0, Input.mousePosition, TouchPhase.Ended);
            }
        }

        private void HandleTouch(int fingerId, Vector2 touchPosition, UnityEngine.TouchPhase phase)
        {
            TTTouch touch = GetOrCreateTouch(fingerId);
            // Move events are only sent when the position changed, so holding the mouse still
            // emits nothing; a brand-new touch starts at (0, 0), so a first Moved at exactly that
            // point is also skipped.
            if (phase == TouchPhase.Moved &&
                Mathf.Approximately(touch.screenX, touchPosition.x) &&
                Mathf.Approximately(touch.screenY, touchPosition.y))
            {
                return;
            }
            touch.screenX = touchPosition.x;
            touch.screenY = touchPosition.y;
            // Writes the updated value back into the list so the new coordinates are kept even if
            // TTTouch is a value type.
            int index = _touches.FindIndex(x => x.identifier == fingerId);
            if (index >= 0)
            {
                _touches[index] = touch;
            }
            // touches is the shared live list rather than a copy, so handlers see its contents at
            // dispatch time, while timestamp is taken now in Unix milliseconds.
            TTTouchEvent tTTouchEvent = new TTTouchEvent()
            {
                touches = this._touches,
                changedTouches = new List<TTTouch> { touch },
                timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
            };

            StartCoroutine(ScheduleDispatchEventNextFrame(fingerId, phase, tTTouchEvent));
        }

        private TTTouch GetOrCreateTouch(int fingerId)
        {

            foreach (TTTouch point in _touches)
            {
                if (point.identifier == fingerId)
                {
                    return point;
                }
            }

            // A finger seen for the first time is appended at (0, 0); HandleTouch then overwrites
            // the coordinates.
            TTTouch tTTouch = new TTTouch()
            {
                identifier = fingerId,
                screenX = 0,
                screenY = 0,
            };
            _touches.Add(tTTouch);
            return tTTouch;
        }

        private void RemoveTouch(int fingerId)
        {
            _touches.RemoveAll((x) => x.identifier == fingerId);
        }

        IEnumerator ScheduleDispatchEventNextFrame(int fingerId, UnityEngine.TouchPhase phase, TTTouchEvent touchEvent)
        {
            yield return new WaitForEndOfFrame();
            switch (phase)
            {
                case TouchPhase.Began:
                    // Each callback list is copied before iterating so a callback may register or
                    // remove callbacks without changing the list being enumerated; null entries
                    // are skipped.
                    new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_START]).ForEach(x =>
                    {
                        x?.Invoke(touchEvent);
                    });
                    break;
                case TouchPhase.Moved:
                    new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_MOVE]).ForEach(x =>
                    {
                        x?.Invoke(touchEvent);
                    });
                    break;
                case TouchPhase.Ended:
                    new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_END]).ForEach(x =>
                    {
                        x?.Invoke(touchEvent);
                    });
                    // The touch is dropped only after the end callbacks ran, so a later press with
                    // the same id starts fresh at (0, 0).
                    RemoveTouch(fingerId);
                    break;
                case TouchPhase.Canceled:
                    new List<TTInput.TouchEventCallback>(TouchHandlers[TTInputMock.ON_TOUCH_CANCEL]).ForEach(x =>
                    {
                        x?.Invoke(touchEvent);
                    });
                    RemoveTouch(fingerId);
                    break;
            }
        }
    }

    public class TTInputMock : TTInput
    {
        internal const string ON_TOUCH_START = "OnTouchStart";
        internal const string ON_TOUCH_MOVE = "OnTouchMove";
        internal const string ON_TOUCH_END = "OnTouchEnd";
        internal const string ON_TOUCH_CANCEL = "OnTouchCancel";
        private const string TAG = "TTInputMock";
        private static TTInput _instance;

        public static TTInput Instance
        {
            get
            {
                if (_instance == null) _instance = new TTInputMock();
                return _instance;
            }
        }

        private TTInputMockHandler _handler;

        /// <summary>
        /// Runs on every On and Off call until a handler exists, so the search is retried later,
        /// but any callback passed while no EventSystem is found is not stored.
        /// </summary>
        private void InitInputMock()
        {
            if (_handler != null) return;
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] rootObjecs = scene.GetRootGameObjects();
            EventSystem exist = null;
            foreach (var go in rootObjecs)
            {
                // Inactive EventSystems are not found, since GetComponentInChildren is called
                // without includeInactive.
                exist = go.GetComponentInChildren<EventSystem>();
                if (exist != null)
                {
                    break;
                }
            }
            // With no EventSystem, _handler stays null and the On/Off calls below do nothing.
            if (exist == null) return;
            // The handler lives on the EventSystem's GameObject, so its update loop and the stored
            // callbacks go with that object.
            _handler = exist.gameObject.AddComponent<TTInputMockHandler>();
        }

        public override void OnTouchStart(TouchEventCallback callback)
        {
            InitInputMock();
            if (_handler == null) return;
            _handler.TouchHandlers[ON_TOUCH_START].Add(callback);
        }

        public override void OnTouchMove(TouchEventCallback callback)
        {
            InitInputMock();
            if (_handler == null) return;
            _handler.TouchHandlers[ON_TOUCH_MOVE].Add(callback);
        }

        public override void OnTouchEnd(TouchEventCallback callback)
        {
            InitInputMock();
            if (_handler == null) return;
            _handler.TouchHandlers[ON_TOUCH_END].Add(callback);
        }

        public override void OnTouchCancel(TouchEventCallback callback)
        {
            InitInputMock();
            if (_handler == null) return;
            _handler.TouchHandlers[ON_TOUCH_CANCEL].Add(callback);
        }

        /// <summary>
        /// A null callback clears every start callback; otherwise List.Remove drops only the first
        /// matching registration. The other three Off methods follow the same rule.
        /// </summary>
        public override void OffTouchStart(TouchEventCallback callback = null)
        {
            InitInputMock();
            if (_handler == null) return;
            if (callback == null)
            {
                _handler.TouchHandlers[ON_TOUCH_START].Clear();
            }
            else
            {
                _handler.TouchHandlers[ON_TOUCH_START].Remove(callback);
            }
        }

        public override void OffTouchMove(TouchEventCallback callback = null)
        {
            InitInputMock();
            if (_handler == null) return;
            if (callback == null)
            {
                _handler.TouchHandlers[ON_TOUCH_MOVE].Clear();
            }
            else
            {
                _handler.TouchHandlers[ON_TOUCH_MOVE].Remove(callback);
            }
        }

        public override void OffTouchEnd(TouchEventCallback callback = null)
        {
            InitInputMock();
            if (_handler == null) return;
            if (callback == null)
            {
                _handler.TouchHandlers[ON_TOUCH_END].Clear();
            }
            else
            {
                _handler.TouchHandlers[ON_TOUCH_END].Remove(callback);
            }
        }

        public override void OffTouchCancel(TouchEventCallback callback = null)
        {
            InitInputMock();
            if (_handler == null) return;
            if (callback == null)
            {

                _handler.TouchHandlers[ON_TOUCH_CANCEL].Clear();
            }
            else
            {
                _handler.TouchHandlers[ON_TOUCH_CANCEL].Remove(callback);
            }
        }
    }
}
