/*
 * Feeds touches delivered by the host container into Unity's UI event system in place of Unity's
 * own touch input. When enabled inside a supported container, or in the editor with mocking on, it
 * installs itself as the StandaloneInputModule's input override and, once the SDK has initialized,
 * subscribes to container touch start, move, end and cancel events. Those handlers keep a list of
 * Touch records keyed by finger identifier, which the module reads through touchCount and
 * GetTouch. LateUpdate turns Began into Stationary and drops ended or canceled touches after the
 * frame has seen them. Each touch end also invokes the selected button's onClick directly.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TTSDK
{
    // Unity 输入系统过滤 touch 事件，不触发 Unity Button 输入事件
    // Fix: 使用 TTInput touch events 替换实现 Unity Button 系统的输入
    // Issue Tracker: Container 特有的  Unity UI element button onClick event 失效。
    // 本过滤器通过监听 Container 的底层 touch 事件，替换 Unity Button 系统的触发输入
    // 可通过 Inspector 面板控制调试时是否输出多余的调试信息
    [RequireComponent(typeof(StandaloneInputModule))]
    [DefaultExecutionOrder(1000)]
    [DllMonoBehaviourAttribute]
    public abstract class TTInputOverrideBypass : BaseInput
    {
        private const string TAG = nameof(TTInputOverrideBypass);

        [Tooltip("开启时，在 Touch 事件触发时会输出调试日志")]
        public bool DebugTraceEnabled = false;

        [Tooltip("开启时，允许在 Unity Editor 环境下使用 Mock 实现调试，Mock 效果不代表真机情况")] 
        public bool EditorMockEnabled = false;

        /// <summary>
        /// GetTouch indexes into this list, so touch indices follow the order in which each
        /// identifier first appeared, and they shift when earlier touches are removed.
        /// </summary>
        private readonly List<BypassTouchData> _activeTouches = new List<BypassTouchData> ();
        /// <summary>
        /// Set by a successful OnEnable and cleared by OnDisable; it switches every overridden
        /// property between container touches and base input.
        /// </summary>
        private bool _isInputOverride;
        /// <summary>
        /// Keeps the handlers from being registered twice when the component is enabled more than
        /// once.
        /// </summary>
        private bool _touchEventRegisted;
        private StandaloneInputModule _standaloneInputModule = null;
        public bool IsInputOverrideActive => _isInputOverride;

        /// <summary>
        /// Reporting touch support and no mouse while the override is active makes the input module
        /// take its touch path.
        /// </summary>
        public override bool touchSupported => _isInputOverride;

        public override bool mousePresent => !_isInputOverride;

        /// <summary>
        /// Falls back to Unity's own input when the override is off.
        /// </summary>
        public override int touchCount => !_isInputOverride ? base.touchCount : _activeTouches.Count;

        public override Touch GetTouch(int index)
        {
            // The index must be below touchCount; with the override on, a larger index throws from
            // the list.
            return _isInputOverride ? _activeTouches[index].touch : base.GetTouch(index);
        }

        protected override void Awake()
        {
            base.Awake();
            _standaloneInputModule = GetComponent<StandaloneInputModule>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The container and version checks are skipped only when EditorMockEnabled is set and
            // the game is also running in the editor.
            if (!EditorMockEnabled || !Application.isEditor)
            {
                if (!TTUtils.IsContainerRuntime())
                {
                    TTSDKLog.Info(TAG, "not enabled without container runtime.");
                    return;
                }

                if (!CanIUse.OnTouchStart)
                {
                    TTSDKLog.Info(TAG, "not enabled on this container version.");
                    return;
                }
            }

            // Awake fetched this component; the check keeps the override from being installed when
            // it is absent.
            if (_standaloneInputModule == null)
            {
                TTSDKLog.Info(TAG, "not enabled without StandaloneInputModule.");
                return;
            }

            // Handlers are registered in the InitSDK callback while the override is installed
            // right away, so until initialization finishes the module sees zero touches. The
            // result code passed to the callback is not checked.
            _standaloneInputModule.inputOverride = this;
            _isInputOverride = true;
            TT.InitSDK((code, env) =>
            {
                if (_isInputOverride) RegisterTTTouchEvents();
            });
            
            if (DebugTraceEnabled) TTSDKLog.Debug("TTInputOverrideBypass, enabled.");
        }


        protected override void OnDisable()
        {
            base.OnDisable();
            // Runs even if OnEnable returned early; the registration flag turns that case into a
            // no-op.
            UnregisterTTTouchEvents();
            _activeTouches.Clear();
            // The override is cleared only when the module exists, matching the check in OnEnable.
            if (_standaloneInputModule != null)
            {
                _standaloneInputModule.inputOverride = null;
                _isInputOverride = false;
                if (DebugTraceEnabled) TTSDKLog.Debug("TTInputOverrideBypass, disabled.");
            }
        }

        private void RegisterTTTouchEvents()
        {
            if (_touchEventRegisted) return;
            _touchEventRegisted = true;
            TTInput input = TTSDKInner.API.GetTTInput();
            input.OnTouchStart(OnTTTouchStart);
            input.OnTouchEnd(OnTTTouchEnd);
            input.OnTouchCancel(OnTTTouchCancel);
            input.OnTouchMove(OnTTTouchMove);
        }

        private void UnregisterTTTouchEvents()
        {
            if (!_touchEventRegisted) return;
            _touchEventRegisted = false;
            TTInput input = TTSDKInner.API.GetTTInput();
            input.OffTouchStart(OnTTTouchStart);
            input.OffTouchEnd(OnTTTouchEnd);
            input.OffTouchCancel(OnTTTouchCancel);
            input.OffTouchMove(OnTTTouchMove);
        }

        private void OnTTTouchStart(TTTouchEvent touchEvent)
        {
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, OnTTTouchStart {touchEvent}");
            foreach (TTTouch t in touchEvent.changedTouches)
            {
                // A start for an identifier already in the list reuses its record, so a repeated
                // start resets phase and position instead of adding a second touch.
                BypassTouchData td = GetOrCreateTouchData(t.identifier);
                td.touch.phase = TouchPhase.Began;
                td.touch.position = new Vector2(t.screenX, t.screenY);
                // Set directly rather than through UpdateTouchData, so deltaPosition and deltaTime
                // keep their earlier values, which are zero for a new record.
                td.touch.rawPosition = td.touch.position;
                // Stored so the next move, end or cancel can compute deltaTime.
                td.timestamp = touchEvent.timestamp;
            }
        }

        private void OnTTTouchMove(TTTouchEvent touchEvent)
        {
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, OnTTTouchMove {touchEvent}");
            foreach (TTTouch t in touchEvent.changedTouches)
            {
                // A move for an unknown identifier creates a record, so its first delta is
                // measured from position (0,0) and timestamp 0.
                BypassTouchData td = GetOrCreateTouchData(t.identifier);
                UpdateTouchData(td, new Vector2(t.screenX, t.screenY), touchEvent.timestamp, TouchPhase.Moved);
            }
        }

        private void OnTTTouchEnd(TTTouchEvent touchEvent)
        {
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, OnTTTouchEnd {touchEvent}");
            foreach (TTTouch t in touchEvent.changedTouches)
            {
                // Ends look up the record without creating one.
                BypassTouchData td = GetTouchData(t.identifier);
                if (td == null)
                {
                    TTSDKLog.Error(TAG, $"OnTTTouchEnd: unknown identifier {t.identifier}");
                    // Only this changed touch is skipped; the rest and the button invocation below
                    // still run.
                    continue;
                }

                // A second end after an end or cancel is only logged; the update below still
                // applies.
                if (td.touch.phase == TouchPhase.Ended || td.touch.phase == TouchPhase.Canceled)
                {
                    TTSDKLog.Warning(TAG, $"OnTTTouchEnd: identifier {t.identifier} with invalid phase {td.touch.phase}.");
                }
                UpdateTouchData(td, new Vector2(t.screenX, t.screenY), touchEvent.timestamp, TouchPhase.Ended);
            }
            // What: 模拟触发 Unity 按钮事件的调用
            // Why: 事件监听 BaseInput 的事件系统失效，手动触发事件
            // When: touch 事件 touchEnded 事件触发
            // How: 尝试获取 EventSystem 选择的当前 gameobject 进行调用
            GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
            // Only the object the EventSystem has selected can receive the click.
            if (currentSelected != null)
            {
                // Unity 按钮事件
                Button btnUI = currentSelected.GetComponent<Button>();
                if (btnUI != null)
                {

                    // Only buttons with at least one persistent, Inspector-assigned listener are
                    // invoked; a button whose listeners were all added from code gets no click
                    // here.
                    int count = btnUI.onClick.GetPersistentEventCount();
                    if (count > 0)
                    {
                        // Persistent listener 0 is turned on for this call and put back in its
                        // earlier state afterwards. Invoke also runs any listeners added from
                        // code.
                        UnityEventCallState state = btnUI.onClick.GetPersistentListenerState(0);
                        btnUI.onClick.SetPersistentListenerState(0, UnityEventCallState.RuntimeOnly);
                        btnUI.onClick.Invoke();
                        btnUI.onClick.SetPersistentListenerState(0, state);
                    }
                }
            }
        }

        private void OnTTTouchCancel(TTTouchEvent touchEvent)
        {
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, OnTTTouchCancel {touchEvent}");
            foreach (TTTouch t in touchEvent.changedTouches)
            {
                BypassTouchData td = GetTouchData(t.identifier);
                if (td == null)
                {
                    TTSDKLog.Error(TAG, $"OnTTTouchCancel: unknown identifier {t.identifier}");
                    continue;
                }
                if (td.touch.phase == TouchPhase.Ended  || td.touch.phase == TouchPhase.Canceled)
                {
                    TTSDKLog.Warning(TAG, $"OnTTTouchCancel: identifier {t.identifier} with invalid phase {td.touch.phase}.");
                }
                UpdateTouchData(td, new Vector2(t.screenX, t.screenY), touchEvent.timestamp, TouchPhase.Canceled);
            }
        }

        /// <summary>
        /// Runs after the module's Update in the same frame, so a touch is seen as Began for one
        /// frame, and an Ended or Canceled touch is seen once before removal. A touch that starts
        /// and ends between two frames is only ever seen as Ended.
        /// </summary>
        private void LateUpdate()
        {
            for (int i = 0; i < _activeTouches.Count; i++)
            {
                BypassTouchData td = _activeTouches[i];
                if (td.touch.phase == TouchPhase.Began)
                {
                    td.touch.phase = TouchPhase.Stationary;
                }
            }

            RemoveEndedOrCanceledTouches();
        }

        /// Get active touch data by identifier, null if data not exist.
        private BypassTouchData GetTouchData(int identifier)
        {
            foreach (BypassTouchData touchData in _activeTouches)
            {
                Touch touch = touchData.touch;
                if (touch.fingerId == identifier)
                {
                    return touchData;
                }
            }

            return null;
        }

        /// Active a touch data.
        private BypassTouchData CreateTouchData(int identifier)
        {
            // Fields that the touch events never update keep these fixed values; the caller fills
            // in phase and position.
            var baseTouch = new Touch
            {
                // 2D 游戏只处理这些输入属性
                pressure = 1,
                // default touched pressure
                maximumPossiblePressure = 1,
                // default maximum pressure
                type = TouchType.Direct,
                // touch type： [Indirect (trackpad), Direct (touch), Indirect Relative (mouse)]
                tapCount = 1,
                // touched count
                fingerId = identifier,
                radius = 0.0f,
                radiusVariance = 0.0f,
                altitudeAngle = 0.0f,
                azimuthAngle = 0.0f,
                deltaTime = 0
            };
            var data = new BypassTouchData()
            {
                touch = baseTouch
            };
            _activeTouches.Add(data);
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, CreateTouchData: {identifier}");
            return data;
        }
        private BypassTouchData GetOrCreateTouchData(int identifier)
        {
            return GetTouchData(identifier) ?? CreateTouchData(identifier);
        }
        /// <summary>
        /// Timestamps are treated as milliseconds: 1000 followed by 1016 gives a deltaTime of 16 /
        /// 1000 = 0.016 seconds. Both deltas are measured against the previous event, not the
        /// previous frame.
        /// </summary>
        private void UpdateTouchData(BypassTouchData data, Vector2 pos, long timestamp, TouchPhase phase)
        {
            data.touch.phase = phase;
            data.touch.deltaPosition = pos - data.touch.position;
            data.touch.position = pos;
            data.touch.deltaTime = (timestamp - data.timestamp) / 1000f;
            data.timestamp = timestamp;
            if (DebugTraceEnabled) TTSDKLog.Debug($"{TAG}, UpdateTouchData: {data.touch.fingerId}, phase: {phase}, pos: {pos}, deltaPosition: {data.touch.deltaPosition}, deltaTime: {data.touch.deltaTime}, timestamp: {timestamp}");
        }

        private void RemoveEndedOrCanceledTouches()
        {
            // The count check only skips the RemoveAll call on an empty list.
            if (_activeTouches.Count > 0)
            {
                _activeTouches.RemoveAll((BypassTouchData touchData) =>
                {
                    Touch touch = touchData.touch;
                    return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                });
            }
        }

        /// <summary>
        /// A class rather than a struct, so records fetched from the list can be changed in place;
        /// timestamp holds the time of the last event for deltaTime.
        /// </summary>
        private class BypassTouchData
        {
            public Touch touch;
            public long timestamp;
        }
    }
}
