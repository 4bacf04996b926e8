/*
 * Exposes the recorder manager by forwarding start, stop, pause and resume commands over UNBridge,
 * and passes native state events on to lists of C# callbacks. The single instance lives in a
 * SingletonBase holder. Its constructor registers an OnRecorderManagerStateEvent handler under
 * "onRecorderStateEvent". Each incoming event carries an "eventName" that selects one of six
 * callback lists. Events with a payload first turn their "res" object into a typed result before
 * dispatch. Callers subscribe and unsubscribe through the On/Off pairs, and ClearCallbacks empties
 * all six lists in one step.
 */
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;
using UObject = UnityEngine.Object;

namespace TTSDK
{
    internal sealed class TTRecorderManagerImpl : TTRecorderManager
    {
        private const string TAG = "TTRecorderManagerImpl";

        public static TTRecorderManagerImpl Instance
        {
            // The instance is read from the holder's field, so the private constructor and its
            // bridge registration run when the holder instance is created.
            get { return InstanceHolder.Instance.s_Instance; }
        }

        /// <summary>
        /// Builds a list for events that carry no payload; the bool type argument is only a filler
        /// that the dispatch lambda ignores, which is why OnCall dispatches these lists with false.
        /// </summary>
        private static CallbackList<Action, bool> NewSignalList()
        {
            return new CallbackList<Action, bool>(TAG, (callback, _) => callback());
        }

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTRecorderManagerImpl s_Instance = new TTRecorderManagerImpl();
        }

        /// <summary>
        /// One list per recorder event; OnCall picks the list to dispatch by matching the event
        /// name string.
        /// </summary>
        private readonly CallbackList<Action, bool> _onRecordStart = NewSignalList();
        private readonly CallbackList<Action<OnStopCallbackResult>, OnStopCallbackResult> _onRecordStop = new CallbackList<Action<OnStopCallbackResult>, OnStopCallbackResult>(TAG, (callback, result) => callback(result));
        private readonly CallbackList<Action<OnErrorCallbackResult>, OnErrorCallbackResult> _onRecordError = new CallbackList<Action<OnErrorCallbackResult>, OnErrorCallbackResult>(TAG, (callback, result) => callback(result));
        private readonly CallbackList<Action, bool> _onRecordPause = NewSignalList();
        private readonly CallbackList<Action, bool> _onRecordResume = NewSignalList();
        private readonly CallbackList<Action<OnFrameRecordedCallbackResult>, OnFrameRecordedCallbackResult> _onFrameRecorded = new CallbackList<Action<OnFrameRecordedCallbackResult>, OnFrameRecordedCallbackResult>(TAG, (callback, result) => callback(result));

        /// <summary>
        /// Private so instances come only through InstanceHolder; the registered handler keeps a
        /// reference back to this object so events reach its lists.
        /// </summary>
        private TTRecorderManagerImpl()
        {
            UNBridge.RegisterAPI(recorderStateEvent, new OnRecorderManagerStateEvent(this));
        }

        public override void OnStart(Action onStart)
        {
            _onRecordStart.Add(onStart);
        }

        public override void OffStart(Action onStart)
        {
            _onRecordStart.Remove(onStart);
        }

        public override void OnStop(Action<OnStopCallbackResult> onStop)
        {
            _onRecordStop.Add(onStop);
        }

        public override void OffStop(Action<OnStopCallbackResult> onStop)
        {
            _onRecordStop.Remove(onStop);
        }

        public override void OnError(Action<OnErrorCallbackResult> onError)
        {
            _onRecordError.Add(onError);
        }

        public override void OffError(Action<OnErrorCallbackResult> onError)
        {
            _onRecordError.Remove(onError);
        }

        public override void OnPause(Action onPause)
        {
            _onRecordPause.Add(onPause);
        }

        public override void OffPause(Action onPause)
        {
            _onRecordPause.Remove(onPause);
        }

        public override void OnResume(Action onResume)
        {
            _onRecordResume.Add(onResume);
        }

        public override void OffResume(Action onResume)
        {
            _onRecordResume.Remove(onResume);
        }

        public override void OnFrameRecorded(Action<OnFrameRecordedCallbackResult> onFrameRecorded)
        {
            _onFrameRecorded.Add(onFrameRecorded);
        }

        public override void OffFrameRecorded(Action<OnFrameRecordedCallbackResult> onFrameRecorded)
        {
            _onFrameRecorded.Remove(onFrameRecorded);
        }

        /// <summary>
        /// Empties the subscriber lists only; the bridge handler registered in the constructor
        /// stays in place and keeps receiving events.
        /// </summary>
        public override void ClearCallbacks()
        {
            _onRecordStart.Clear();
            _onRecordStop.Clear();
            _onRecordError.Clear();
            _onRecordPause.Clear();
            _onRecordResume.Clear();
            _onFrameRecorded.Clear();
        }

        /// <summary>
        /// Each optional setting becomes its value when set and null when not; for example,
        /// duration 60000 with no sampleRate gives duration 60000 and sampleRate null.
        /// </summary>
        public override void Start(TTStartRecordParam param)
        {
            var paramData = new JsonData
            {
                ["duration"] = param.duration.HasValue ? (JsonData)param.duration.Value : null,
                ["sampleRate"] = param.sampleRate.HasValue ? (JsonData)param.sampleRate.Value : null,
                ["numberOfChannels"] = param.numberOfChannels.HasValue ? (JsonData)param.numberOfChannels.Value : null,
                ["encodeBitRate"] = param.encodeBitRate.HasValue ? (JsonData)param.encodeBitRate.Value : null,
                ["frameSize"] = param.frameSize.HasValue ? (JsonData)param.frameSize.Value : null,
            };

            // No callback is passed, so this class hears back only through the state events
            // delivered to OnRecorderManagerStateEvent.
            UNBridge.Call("recorderManagerStart", paramData);
        }

        public override void Stop()
        {
            UNBridge.Call("recorderManagerStop");
        }

        public override void Pause()
        {
            UNBridge.Call("recorderManagerPause");
        }

        public override void Resume()
        {
            UNBridge.Call("recorderManagerResume");
        }

        private static readonly string recorderStateEvent = "onRecorderStateEvent";

        private class OnRecorderManagerStateEvent : UNBridgeLib.IBridgeAPI
        {
            private TTRecorderManagerImpl _impl;

            public OnRecorderManagerStateEvent(TTRecorderManagerImpl impl)
            {
                _impl = impl;
            }

            /// <summary>
            /// Invoked by the bridge for each recorder state event; a null payload is ignored
            /// before any parsing.
            /// </summary>
            public void OnCall(UNBridgeLib.UNBridgeContext context, JsonData jsonData)
            {
                if (jsonData is null)
                {
                    return;
                }

                try
                {
                    // An event name that matches no branch, or a missing one, falls through every
                    // test and is dropped without a log.
                    string eventName = jsonData.OptGetString("eventName");
                    if (eventName == "onStart")
                    {
                        // Payload-free events dispatch false, which the NewSignalList lambda
                        // discards before calling each Action.
                        _impl._onRecordStart.Dispatch(false);
                    }
                    else if (eventName == "onStop")
                    {
                        // "res" is serialized back to JSON text and mapped onto the result type; a
                        // missing "res" or a mismatched shape throws into the catch below, so no
                        // stop callbacks run for that event.
                        var result = JsonMapper.ToObject<OnStopCallbackResult>(jsonData["res"].ToJson());

                        _impl._onRecordStop.Dispatch(result);
                    }
                    else if (eventName == "onError")
                    {
                        var result = JsonMapper.ToObject<OnErrorCallbackResult>(jsonData["res"].ToJson());

                        _impl._onRecordError.Dispatch(result);
                    }
                    else if (eventName == "onPause")
                    {
                        _impl._onRecordPause.Dispatch(false);
                    }
                    else if (eventName == "onResume")
                    {
                        _impl._onRecordResume.Dispatch(false);
                    }
                    else if (eventName == "onFrameRecorded")
                    {
                        var result = JsonMapper.ToObject<OnFrameRecordedCallbackResult>(jsonData["res"].ToJson());

                        _impl._onFrameRecorded.Dispatch(result);
                    }
                }
                catch(Exception e)
                {
                    // Exceptions from parsing, and any that escape Dispatch, are logged here and
                    // not passed back to the bridge.
                    TTSDKLog.Error(TAG, $"OnRecorderStateEvent Json Exception: {e}");
                }
            }
        }
    }
}
