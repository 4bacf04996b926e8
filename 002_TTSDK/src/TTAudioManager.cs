/*
 * Plays game sounds in one of two ways: through the host container's native audio context, driven
 * over the UNBridge bridge, or through Unity AudioSource components that play a downloaded clip.
 * Each InnerAudioContext picks its path once, at construction. Native contexts are registered in
 * _audioInstances under the id the host returns, so the bridge handler can route state events to
 * them. Fallback contexts register their AudioSource in _audioSources under an id from the shared
 * counter, and one AudioEndTicker on the SDK host object polls those sources each frame to raise
 * onEnded. Destroy must be the last call: it releases the host context or returns the source's
 * GameObject to a small pool, unloads the owned clip and drops every callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK
{
    // 小游戏音频的管理
    [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
    public class TTAudioManager
    {
        /// <summary>
        /// Native contexts keyed by the id the host returned on creation. The state-change handler
        /// looks instances up here, and Destroy removes the entry before telling the host to
        /// destroy the context.
        /// </summary>
        private static Dictionary<int, InnerAudioContext> _audioInstances = new Dictionary<int, InnerAudioContext>();
        // Unity 侧持有的音频对象，以 audioId 为 key。
        private static Dictionary<int, AudioSource> _audioSources = new Dictionary<int, AudioSource>();
        /// <summary>
        /// Pool of GameObjects from destroyed fallback contexts, each still carrying its
        /// AudioSource. New fallback contexts dequeue from here before creating a fresh object, and
        /// RemoveAudioSourceLocked caps the pool at MaxPooledAudioObjects.
        /// </summary>
        private static Queue<GameObject> _destroyedAudioObjects = new Queue<GameObject>();
        /// <summary>
        /// Shared counter behind GlobalAudioId. Only fallback contexts use it, because native ids
        /// come from the host.
        /// </summary>
        private static int _globalAudioId = 0;
        /// <summary>
        /// Filled from the config center the first time a relative src is fixed, and fetched again
        /// for later relative srcs while it stays empty.
        /// </summary>
        private static string _resourceCdnUrl = null;
        /// <summary>
        /// Second-choice base for relative srcs, used only when the CDN url left the src unchanged.
        /// It is read at construction, so a prefix set later affects only contexts created
        /// afterwards.
        /// </summary>
        private static string _audioUrlPrefix = null;
        private const string TAG = "TTAudioManager";
        private const string InnerAudioStateChangedEvent = "OnInnerAudioStateChanged";
        /// <summary>
        /// Once the pool holds this many objects, further released audio GameObjects are destroyed
        /// instead of kept.
        /// </summary>
        private const int MaxPooledAudioObjects = 8;
        /// <summary>
        /// Set once in RegisterAPI. While it is false, state events arriving from the bridge are
        /// dropped.
        /// </summary>
        private static bool InnerAudioStateChangedEventEnabled = false;

        /// <summary>
        /// MonoBehaviour that provides an ended event for the AudioSource path. Each frame it
        /// checks every tracked id against its source's clip position and playing state and fires
        /// the stored callback once.
        /// </summary>
        private sealed class AudioEndTicker : MonoBehaviour
        {
            private readonly Dictionary<int, Action> _callbacks = new Dictionary<int, Action>();
            private readonly List<int> _endedAudioIds = new List<int>();

            public void Track(int audioId, Action callback)
            {
                // Tracking an id again replaces its callback, so tracking again on every Play
                // still keeps one entry per id.
                _callbacks[audioId] = callback;
            }

            public void Untrack(int audioId)
            {
                _callbacks.Remove(audioId);
            }

            private void Update()
            {
                // Ended ids are gathered first and handled in a second loop, because removing from
                // _callbacks while enumerating it would throw.
                _endedAudioIds.Clear();
                foreach (var entry in _callbacks)
                {
                    AudioSource audio;
                    // A missing or Unity-destroyed source also counts as finished, so its entry is
                    // cleaned up below without calling back.
                    if (!_audioSources.TryGetValue(entry.Key, out audio) || audio == null)
                    {
                        _endedAudioIds.Add(entry.Key);
                        continue;
                    }

                    var clip = audio.clip;
                    // Sources without a clip are skipped and stay tracked. Example: a non-looping
                    // 3.0 s clip counts as ended once audio.time reaches 3.0 or it stops playing
                    // (Unity rewinds it to 0 at the end); Pause and Stop untrack it first. A
                    // looping clip never ends.
                    if (clip != null && (TTAudioManager.HasPlaybackEnded(audio.loop, clip.length, audio.time)
                        || (!audio.loop && !audio.isPlaying)))
                    {
                        _endedAudioIds.Add(entry.Key);
                    }
                }

                foreach (var audioId in _endedAudioIds)
                {
                    Action callback;
                    if (!_callbacks.TryGetValue(audioId, out callback))
                    {
                        continue;
                    }

                    // The callback is removed before it is invoked, so onEnded fires once per
                    // playback; Play tracks the id again to get the next event.
                    _callbacks.Remove(audioId);
                    AudioSource audio;
                    if (_audioSources.TryGetValue(audioId, out audio) && audio != null)
                    {
                        callback?.Invoke();
                    }
                    else
                    {
                        // The source is gone, so its stale map entry is dropped instead of calling
                        // back.
                        _audioSources.Remove(audioId);
                    }
                }
            }

            private void OnDestroy()
            {
                _callbacks.Clear();
                _endedAudioIds.Clear();
                // The static reference is cleared only while it still points at this instance, so
                // GetAudioEndTicker adds a fresh component next time instead of returning a
                // destroyed one.
                if (TTAudioManager._audioEndTicker == this)
                {
                    TTAudioManager._audioEndTicker = null;
                }
            }
        }

        private static AudioEndTicker _audioEndTicker;

        /// <summary>
        /// Receives OnInnerAudioStateChanged messages from the host and forwards each one to the
        /// native context with the matching id.
        /// </summary>
        private class InnerAudioStateChangedHandler : IBridgeAPI
        {
            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {
                if (!TTAudioManager.InnerAudioStateChangedEventEnabled)
                {
                    return;
                }

                TTSDKLog.Debug(TAG, "InnerAudioStateChangedHandler received");
                // The payload must carry an int id and a string state. The optional extra holds
                // the duration for canPlay or the message for error.
                int audioId = (int)jsonData["id"];
                string state = (string)jsonData["state"];
                JsonData extra = null;
                if (jsonData.ContainsKey("extra"))
                {
                    extra = jsonData["extra"];
                }
                HandleInnerAudioStateChanged(audioId, state, extra);
            }

            private void HandleInnerAudioStateChanged(int audioId, string state, JsonData extra)
            {
                // Events for ids that were never bound, or that Destroy already removed, end in a
                // warning here.
                if (TTAudioManager._audioInstances.ContainsKey(audioId))
                {
                    TTAudioManager._audioInstances[audioId]?.OnInnerAudioStateChanged(state, extra);
                    return;
                }

                TTSDKLog.Warning(TAG, string.Format("audio instance not found for id: {0}", audioId));
            }
        }

        /// <summary>
        /// The handler is always registered, but the flag follows CanUseNativeAudio. When native
        /// audio is unavailable, the handler stays registered and ignores every event.
        /// </summary>
        internal static void RegisterAPI()
        {
            TTSDKLog.Debug(TAG, "TTAudioManager - RegisterAPI: " + InnerAudioStateChangedEvent);
            UNBridge.RegisterAPI(InnerAudioStateChangedEvent, new InnerAudioStateChangedHandler());
            InnerAudioStateChangedEventEnabled = CanUseNativeAudio();
        }


        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static bool CanUseNativeAudio()
        {
            // Both checks must pass: the code runs inside the container and the host reports
            // support for createInnerAudioContext. Every context created through the public
            // constructor picks its playback path from this value.
            return TTUtils.IsContainerRuntime() && CanIUse.TTAudioManager.CreateInnerAudioContext;
        }

        private static void AddAudioSourceLocked(int audioId, AudioSource audio)
        {
            // Dictionary.Add throws on a duplicate id. Ids from GlobalAudioId only increase, so
            // each fallback context adds a new key.
            _audioSources.Add(audioId, audio);
        }

        private static void RemoveAudioSourceLocked(int audioId)
        {
            // Untracking comes first so the ticker does not keep a callback for an id whose source
            // is about to leave the map.
            _audioEndTicker?.Untrack(audioId);
            AudioSource audio;
            if (!_audioSources.TryGetValue(audioId, out audio))
                return;

            GameObject obj = audio.gameObject;
            _audioSources.Remove(audioId);
            // Unity's overloaded null check: an object that is already destroyed is neither pooled
            // nor destroyed again.
            if (obj == null)
                return;

            // Pooled objects keep their AudioSource component, which PlayAudioUsingAudioSource
            // reads back with GetComponent.
            if (_destroyedAudioObjects.Count < MaxPooledAudioObjects)
                _destroyedAudioObjects.Enqueue(obj);
            else
                UnityEngine.Object.Destroy(obj);
        }

        private static int GlobalAudioId
        {
            get
            {
                // Pre-increment, so the first id handed out is 1 and no id ever equals the -1 that
                // marks an unbound context.
                return ++_globalAudioId;
            }
        }

        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static void SetAudioUrlPrefix(string prefix)
        {
            _audioUrlPrefix = prefix;
        }

        private static AudioEndTicker GetAudioEndTicker()
        {
            // This uses Unity's null check, so a ticker cleared by OnDestroy or destroyed along
            // with its host is rebuilt below.
            if (_audioEndTicker != null)
            {
                return _audioEndTicker;
            }

            // A ticker already on the shared host object is reused before a new one is added,
            // which keeps a single ticker per host.
            GameObject host = UNBridge.AcquireHostGameObject("TTSDK");
            _audioEndTicker = host.GetComponent<AudioEndTicker>();
            if (_audioEndTicker == null)
            {
                _audioEndTicker = host.AddComponent<AudioEndTicker>();
            }
            return _audioEndTicker;
        }

        internal static bool HasPlaybackEnded(bool loop, float clipLength, float currentTime)
        {
            // True only for a non-looping clip with a positive length whose position has reached
            // its end. A zero-length clip never counts as ended.
            return !loop && clipLength > 0f && currentTime >= clipLength;
        }


        /// <summary>
        /// 创建内部 audio 上下文 InnerAudioContext 对象。
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static InnerAudioContext CreateInnerAudioContext(InnerAudioContextOptions options)
        {
            // A null options argument yields the defaults: empty src, no autoplay, no loop, and
            // volume and playback rate of 1.
            if (options == null) {
                options = new InnerAudioContextOptions();
            }
            return new InnerAudioContext(options);
        }

        /// <summary>
        /// Plain creation settings. Out-of-range values are clamped by the context constructor, not
        /// here.
        /// </summary>
        public class InnerAudioContextOptions
        {
            public string src = "";
            public double startTime = 0d;
            public bool autoPlay = false;
            public bool loop = false;
            public double volume = 1d;
            public double playbackRate = 1d;
            public bool needDownload = false;
        }

        /// <summary>
        /// One sound instance. Every public control returns at once after Destroy and otherwise
        /// branches on the playback path chosen at construction.
        /// </summary>
        public class InnerAudioContext
        {
            /// <summary>
            /// Callbacks the caller assigns. They are raised both from host state events and from
            /// the AudioSource path, and Destroy sets them all to null.
            /// </summary>
            public Action onCanPlay;
            public Action onPlay;
            public Action onPause;
            public Action onStop;
            public Action onEnded;
            public Action<string> onError;
            public Action onWaiting;
            public Action onSeeking;
            public Action onSeeked;

            /// <summary>
            /// Stays -1 until a host id is bound or a fallback id is assigned; every operation
            /// treats -1 as not ready.
            /// </summary>
            private int _audioId = -1;
            private bool _autoPlay;
            private bool _loop;

            private string _src;
            private double _startTime;
            private double _volume = 1d;
            /// <summary>
            /// The last volume set explicitly, which is restored when Mute is switched off.
            /// </summary>
            private double _oldVolume = 1d;
            /// <summary>
            /// Zero means unknown. The value is filled by canPlay or by ReadDuration.
            /// </summary>
            private double _duration;
            /// <summary>
            /// The last buffered value read from the host, cached so GetBuffered can stop asking
            /// once the audio is fully loaded.
            /// </summary>
            private double _buffered;
            private double _playbackRate = 1d;
            private bool _needDownload;
            /// <summary>
            /// Fixed at construction, so a context never switches between native and AudioSource
            /// playback.
            /// </summary>
            private readonly bool _useNativeAudio;
            private bool _destroyed;
            private bool _pendingNativeSettings;
            /// <summary>
            /// The clip downloaded for this context. Only this context unloads and destroys it, in
            /// Destroy.
            /// </summary>
            private AudioClip _ownedAudioClip;

            public int AudioId => _audioId;

            public double Duration
            {
                get
                {
                    // On the native path ReadDuration only starts an asynchronous bridge read, so
                    // this call still returns 0 and a later call returns the updated value. On the
                    // AudioSource path the clip length is read at once when the source exists.
                    if (_duration == 0)
                    {
                        ReadDuration();
                    }

                    return _duration;
                }
            }

            internal bool IsDestroyed
            {
                get { return _destroyed; }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public InnerAudioContext(InnerAudioContextOptions options)
                : this(options, TTAudioManager.CanUseNativeAudio())
            {
            }

            /// <summary>
            /// With startCreation false, the context only stores and clamps its options and creates
            /// nothing. TryBindNativeAudioId and TryOwnDownloadedClip can then attach an id or a
            /// clip directly.
            /// </summary>
            internal InnerAudioContext(InnerAudioContextOptions options, bool useNativeAudio, bool startCreation = true)
            {
                if (options == null) options = new InnerAudioContextOptions();
                _src = options.src;
                _autoPlay = options.autoPlay;
                _startTime = options.startTime;
                _volume = options.volume;
                _loop = options.loop;
                _playbackRate = options.playbackRate;
                _needDownload = options.needDownload;
                _useNativeAudio = useNativeAudio;
                // Clamping runs before _oldVolume is copied, so switching Mute off restores the
                // clamped volume.
                FixValueIfNecessary();
                _oldVolume = _volume;
                if (!startCreation)
                {
                    return;
                }

                // Creation is asynchronous on both paths; the context stays not ready (id -1)
                // until the host answers or the download completes.
                if (_useNativeAudio)
                {
                    PlayAudioUsingNative();
                }
                else
                {
                    PlayAudioUsingAudioSource();
                }
            }

            /// <summary>
            /// Native path: sends the clamped options and the fixed-up src to the host, then binds
            /// the id the host returns.
            /// </summary>
            private void PlayAudioUsingNative()
            {
                var data = new JsonData
                {
                    ["src"] = _src,
                    ["autoPlay"] = _autoPlay,
                    ["startTime"] = _startTime,
                    ["volume"] = _volume,
                    ["loop"] = _loop,
                    ["playbackRate"] = _playbackRate,
                    ["needDownload"] = _needDownload,
                };
                UNBridge.Call("createInnerAudioContext", data, new BridgeCallBack
                {
                    OnSuccess = (JsonData data) => {
                        TTSDKLog.Debug(TAG, "createInnerAudioContext success");
                        int audioId = (int)data["id"];
                        // If Destroy ran while the host was still creating the context, binding is
                        // refused and the new host context is destroyed at once so it is not left
                        // behind.
                        if (!TryBindNativeAudioId(audioId)) {
                            OperateNativeAudioContext(audioId, "destroy");
                        }
                    },
                    OnFail = (ErrorInfo errorInfo) => {
                        // Failure and timeout are only logged. The id stays -1, so later
                        // operations log "not ready" and onError is never raised for them.
                        TTSDKLog.Error(TAG, string.Format("createInnerAudioContext failed, errCode: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg));
                    },
                    OnTimeout = () => {
                        TTSDKLog.Error(TAG, "createInnerAudioContext timeout");
                    }
                });
            }

            /// <summary>
            /// Fallback path: downloads the clip, takes a pooled or new GameObject, configures its
            /// AudioSource, then registers the source and tracks it for the ended event.
            /// </summary>
            private void PlayAudioUsingAudioSource()
            {
                // onWaiting fires immediately, before the download starts.
                OnWaiting();
                CreateAudioSourceFromUrl((AudioClip audioClip) => {
                    // A null clip, or a context destroyed during the download, stops here; in the
                    // destroyed case the clip has already been released.
                    if (!TryOwnDownloadedClip(audioClip)) {
                        return;
                    }

                    // The id is assigned only after the clip arrives, so operations called before
                    // then see -1 and do nothing.
                    _audioId = TTAudioManager.GlobalAudioId;

                    AudioSource audio;
                    GameObject audioObj = null;
                    // Pooled objects that Unity has since destroyed compare equal to null, so
                    // dequeuing continues until a live object is found or the pool is empty.
                    while (TTAudioManager._destroyedAudioObjects.Count > 0 && audioObj == null) {
                        audioObj = TTAudioManager._destroyedAudioObjects.Dequeue();
                    }
                    if (audioObj != null) {
                        audio = audioObj.GetComponent<AudioSource>();
                    }
                    else {
                        audioObj = CreateAudioGameObject();
                        audio = audioObj.AddComponent<AudioSource>();
                    }

                    // Every setting is reset because a pooled source still carries the previous
                    // owner's clip, loop and volume.
                    SetAudioSource(audio, audioClip);
                    TTAudioManager.AddAudioSourceLocked(_audioId, audio);

                    if (_autoPlay) {
                        // Tracking starts with playback; a source that is not playing counts as
                        // ended.
                        TTAudioManager.GetAudioEndTicker().Track(_audioId, OnEnded);
                        audio.Play();
                        // The clip length is passed on so that _duration is filled. With autoplay,
                        // playback starts first and onCanPlay is raised before onPlay.
                        OnCanPlay(audioClip.length);
                        OnPlay();
                    } else {
                        OnCanPlay(audioClip.length);
                    }
                }, delegate (string errMsg) {
                    // Download errors that arrive after Destroy are dropped, because the callbacks
                    // have already been cleared.
                    if (!_destroyed)
                    {
                        OnError(errMsg);
                    }
                });
            }

            internal bool TryBindNativeAudioId(int audioId)
            {
                if (_destroyed)
                {
                    return false;
                }

                _audioId = audioId;
                // Registration lets the state-change handler route host events for this id to this
                // context.
                TTAudioManager._audioInstances[audioId] = this;
                if (_pendingNativeSettings)
                {
                    _pendingNativeSettings = false;
                    OperateNativeAudioContext(audioId, "loop", _loop);
                    OperateNativeAudioContext(audioId, "volume", _volume);
                }
                return true;
            }

            internal bool TryOwnDownloadedClip(AudioClip audioClip)
            {
                if (audioClip == null)
                {
                    return false;
                }

                if (_destroyed)
                {
                    // The clip is released here because no context will own it.
                    DestroyAudioClip(audioClip);
                    return false;
                }

                _ownedAudioClip = audioClip;
                return true;
            }

            private void SetAudioSource(AudioSource audio, AudioClip clip)
            {
                audio.clip = clip;
                audio.loop = _loop;
                audio.mute = false;
                // Playback starts from startTime, in seconds, on the first Play.
                audio.time = (float)_startTime;
                audio.volume = (float)_volume;
                // playOnAwake is cleared so that enabling a pooled source never starts sound
                // before Play.
                audio.playOnAwake = false;
                audio.enabled = true;
            }

            private GameObject CreateAudioGameObject()
            {
                GameObject audioObj = new GameObject();
                // The object is named after the id of the context that first created it; a pooled
                // object keeps that name when it is reused.
                audioObj.name = string.Format("TTAudio{0}", _audioId);
                // The object survives scene loads, so sounds continue across scene changes and
                // pooled objects stay valid.
                UnityEngine.Object.DontDestroyOnLoad(audioObj);
                return audioObj;
            }

            private static string GetAudioOutputDir() {
                // Cache files live under the persistent data path and are only read or written in
                // the editor.
                return Path.Combine(Application.persistentDataPath, "TTAudios");
            }

            private int GetUrlHash()
            {
                if (string.IsNullOrEmpty(_src))
                {
                    return 0;
                }

                int hash = 0;
                for (var i = 0; i < _src.Length; i++)
                {
                    // Multiplies by 31 and adds each char code, in 32-bit arithmetic that wraps on
                    // overflow. Example: for src "ab", 0*31+97 = 97, then 97*31+98 = 3105.
                    hash = ((hash << 5) - hash) + _src[i];
                    hash |= 0;
                }
                return hash;
            }

            private string GetAudioOutputName()
            {
                string extension = Path.GetExtension(_src);
                // The cache name is the hash followed by the src's extension. Example: a hash of
                // 3105 with a src ending in ".mp3" gives "3105.mp3"; a src without an extension
                // gives a bare number.
                return GetUrlHash().ToString() + extension;
            }

            private bool NeedCacheAudioFile()
            {
                // Caching to disk applies only in the editor, and only when needDownload was
                // requested.
                return _needDownload && Application.isEditor;
            }

            private void CreateAudioSourceFromUrl(Action<AudioClip> onSuccess, Action<string> onError)
            {
                // This method does not await the task; the clip or the error reaches the caller
                // later through onSuccess or onError.
                AsyncCallbackContract.Observe(
                    () => CreateAudioSourceFromUrlAsync(onSuccess, onError),
                    TAG,
                    "CreateAudioSourceFromUrl");
            }

            private async Task CreateAudioSourceFromUrlAsync(Action<AudioClip> onSuccess, Action<string> onError)
            {
                AudioClip audioClip = null;
                string errorMessage = null;
                try
                {
                    string outputDir = GetAudioOutputDir();
                    string localAudioPath = Path.Combine(outputDir, GetAudioOutputName());
                    string url = _src;
                    bool needCache = _needDownload;
                    // A cached file, when present, replaces the remote url and turns caching off,
                    // so nothing is downloaded or written again.
                    if (NeedCacheAudioFile() && File.Exists(localAudioPath))
                    {
                        TTSDKLog.Debug("local audio from " + localAudioPath);
                        url = "file://" + localAudioPath;
                        needCache = false;
                    }

                    // True only in the editor when needDownload is set and no cached file was
                    // found. Outside the editor, needCache still passes needDownload through to
                    // the download.
                    bool cacheDownloadedBytes = NeedCacheAudioFile() && needCache;
                    TTNetwork.AudioResult result = await TTNetwork.HttpGetAudioClip(url, needCache, cacheDownloadedBytes);
                    // Success requires both a zero error code and a clip; a zero code with no clip
                    // is treated as a failure.
                    if (result.errCode == TTNetwork.ErrorCode.OK && result.audioClip != null)
                    {
                        TTSDKLog.Debug(TAG, "download " + _src + " success, data length: " + string.Format("{0}", result.data?.Length ?? 0));
                        if (cacheDownloadedBytes && result.data != null)
                        {
                            if (!Directory.Exists(outputDir))
                            {
                                Directory.CreateDirectory(outputDir);
                            }
                            // The directory is created on first use, and the raw bytes returned
                            // with the clip are what gets written.
                            File.WriteAllBytes(localAudioPath, result.data);
                            TTAPIMock.ResetUserDataSize();
                        }
                        audioClip = result.audioClip;
                    }
                    else
                    {
                        errorMessage = result.errMsg ?? "audio download returned no clip";
                    }
                }
                catch (Exception e)
                {
                    TTSDKLog.Exception(TAG, e);
                    // Any exception, including a failed file write, becomes the error message, and
                    // no clip is delivered.
                    errorMessage = e.Message;
                }

                // Callbacks run outside the try block, so an exception thrown by a caller's
                // handler is neither caught here nor reported as a download error.
                if (audioClip != null)
                {
                    onSuccess?.Invoke(audioClip);
                }
                else
                {
                    TTSDKLog.Error(TAG, "unable to download file from " + _src);
                    onError?.Invoke(errorMessage ?? "audio download failed");
                }
            }

            /// <summary>
            /// 获取音频播放。
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetCurrentTime(Action<double> callback)
            {
                // Native reads are asynchronous, and a failed or timed-out read reports 0. When
                // the context is not ready yet, no callback runs at all.
                if (_useNativeAudio)
                {
                    ReadInnerAudioContextProperty("currentTime", (object o) => {
                        callback?.Invoke(Convert.ToDouble(o));
                    }, (string s) => {
                        callback?.Invoke(0);
                    });
                }
                else
                {
                     // The AudioSource path answers synchronously, with 0 before the clip has
                     // loaded or after Destroy.
                     if (TTAudioManager._audioSources.ContainsKey(_audioId)) {
                       callback?.Invoke(TTAudioManager._audioSources[_audioId].time);
                     } else {
                       callback?.Invoke(.0);
                     }
                }
            }

            /// <summary>
            /// 获取播放状态。
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetPausedState(Action<bool> callback)
            {
                if (_useNativeAudio)
                {
                    // A failed read reports the sound as paused (true).
                    ReadInnerAudioContextProperty("paused", (object o) => {
                        callback?.Invoke(Convert.ToBoolean(o));
                    }, (string s) => {
                        callback?.Invoke(true);
                    });
                }
                else
                {
                    if (TTAudioManager._audioSources.ContainsKey(_audioId)) {
                        // Paused means not currently playing, so a stopped or finished source also
                        // reports true.
                        callback?.Invoke(!TTAudioManager._audioSources[_audioId].isPlaying);
                    } else {
                        callback?.Invoke(true);
                    }
                }
            }

            /// <summary>
            /// 获取音频加载进度。
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetBuffered(Action<double> callback)
            {
                if (_useNativeAudio)
                {
                    // Once the host has reported the full duration as buffered, the cached value
                    // is returned without another bridge call.
                    if (_duration > 0 && _buffered >= _duration)
                    {
                        callback?.Invoke(_buffered);
                        return;
                    }

                    ReadInnerAudioContextProperty("buffered", (object o) => {
                        _buffered = Convert.ToDouble(o);
                        callback?.Invoke(_buffered);
                    }, (string s) => {
                        callback?.Invoke(0);
                    });
                }
                else
                {
                     // A downloaded clip is fully loaded, so buffered equals its length.
                     if (TTAudioManager._audioSources.ContainsKey(_audioId)) {
                       callback?.Invoke(TTAudioManager._audioSources[_audioId].clip.length);
                     } else {
                       callback?.Invoke(.0);
                     }
                }
            }

            private void FixValueIfNecessary()
            {
                // Clamping examples: startTime -3 becomes 0, volume 1.4 becomes 1, and
                // playbackRate 0.2 becomes 0.5 while 3 becomes 2.
                FixSrc();
                if (_startTime < 0) {
                    _startTime = 0;
                }
                if (_volume < 0) {
                    _volume = 0;
                } else if (_volume > 1) {
                    _volume = 1;
                }
                if (_playbackRate < 0.5) {
                    _playbackRate = 0.5;
                } else if (_playbackRate > 2) {
                    _playbackRate = 2;
                }
            }

            private void FixSrc()
            {
                // 如果传入的 src 路径为相对路径，则会在该相对路径前拼接项目域名 url 或者 configcenter 中的 ressourceCdnUrl
                if (!string.IsNullOrEmpty(_src) && !_src.StartsWith("http://") && !_src.StartsWith("https://")) {
                    // The CDN url is fetched from the config center only while the shared cache is
                    // empty, so one successful lookup serves every later context.
                    if (string.IsNullOrEmpty(TTAudioManager._resourceCdnUrl))
                    {
                        TTAudioManager._resourceCdnUrl = TTUtils.GetConfigCenterValueByKey<string>("resourceCdnUrl", "");
                    }
                    
                    string fixedSrc = ConcatUrlIfNeed(TTAudioManager._resourceCdnUrl, _src);
                    // An unchanged result means the CDN url was empty or not an http(s) url, so
                    // the prefix from SetAudioUrlPrefix is tried next. If that also fails, the
                    // relative src is kept as it is.
                    if (_src.Equals(fixedSrc)) {
                        fixedSrc = ConcatUrlIfNeed(TTAudioManager._audioUrlPrefix, _src);   
                    }
                    _src = fixedSrc;
                }
            }

            private string ConcatUrlIfNeed(string urlPrefix, string src) {
                if (!string.IsNullOrEmpty(urlPrefix) && !urlPrefix.Equals("http://") && !urlPrefix.Equals("https://") && (urlPrefix.StartsWith("http://") || urlPrefix.StartsWith("https://"))) {
                    if (!urlPrefix.EndsWith("/")) {
                        // A missing slash is added, so a prefix without a trailing slash and the
                        // src "sfx/a.mp3" join as prefix + "/" + "sfx/a.mp3".
                        urlPrefix += "/";
                    }
                    string fixedSrc = urlPrefix + src;
                    TTSDKLog.Debug("audio src url " + src + " is relative path, change to " + fixedSrc);
                    return fixedSrc;
                }
                return src;
            }
             
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void OnInnerAudioStateChanged(string state, JsonData extra = null)
            {
                // Events that arrive after Destroy are ignored.
                if (_destroyed) {
                    return;
                }
                switch (state) {
                     case "canPlay":
                         // For canPlay, extra carries the duration used to fill _duration.
                         OnCanPlay(extra);
                         break;   
                     case "play":
                         OnPlay();
                         break;
                     case "pause":
                         OnPause();
                         break;
                     case "stop":
                         OnStop();
                         break;
                     case "ended":
                         OnEnded();
                         break;
                     case "waiting":
                         OnWaiting();
                         break;
                     case "seeking":
                         OnSeeking();
                         break;
                     case "seeked":
                         OnSeeked();
                         break;
                     case "error":
                         // For error, extra is passed on as text.
                         OnError(extra?.ToString() ?? string.Empty);
                         break;
                     default:
                         TTSDKLog.Warning(TAG, "OnInnerAudioStateChanged unknown state: " + state);
                         break;
                }
            }

            private void OnCanPlay(JsonData duration)
            {
                if (duration != null)
                {
                    // Only double, int and long JSON values are read. Any other payload leaves
                    // _duration unchanged, but onCanPlay is still raised.
                    if (duration.IsDouble) 
                    {
                        _duration = (double)duration;
                    }
                    else if (duration.IsInt) 
                    {
                        _duration = (int)duration;
                    }
                    else if (duration.IsLong) 
                    {
                        _duration = (long)duration;
                    }
                }

                onCanPlay?.Invoke();
            }

            private void OnPlay()
            {
                onPlay?.Invoke();
            }

            private void OnPause()
            {
                onPause?.Invoke();
            }

            private void OnStop()
            {
                onStop?.Invoke();
            }

            private void OnEnded() 
            {
                onEnded?.Invoke();
            }

            private void OnWaiting()
            {
                onWaiting?.Invoke();
            }

            private void OnSeeking()
            {
                onSeeking?.Invoke();
            }

            private void OnSeeked()
            {
                onSeeked?.Invoke();
            }

            private void OnError(string errMsg)
            {
                onError?.Invoke(errMsg);
            }

            private bool IsAudioReady()
            {
                // The -1 sentinel means not ready; any bound or assigned id counts as ready.
                return ((_audioId == -1) ? false : true);
            }

            private void OperateInnerAudioContext(string type, object value = null)
            {
                // Used only on the native path. Operations on a destroyed or unbound context are
                // logged and dropped instead of sent; loop and volume are sent on bind instead.
                if (_destroyed)
                {
                    TTSDKLog.Warning(TAG, "can not operate destroyed audio " + type);
                    return;
                }
                if (IsAudioReady())
                {
                    OperateNativeAudioContext(_audioId, type, value);
                }
                else if (type == "loop" || type == "volume")
                {
                    _pendingNativeSettings = true;
                }
                else
                {
                    TTSDKLog.Warning(TAG, "can not operate audio " + type + ", audio is not ready");
                }
            }

            private static void OperateNativeAudioContext(int audioId, string type, object value = null)
            {
                // Negative ids, including the -1 sentinel, are never sent to the host.
                if (audioId < 0) {
                    return;
                }
                var data = new JsonData
                {
                    ["id"] = audioId,
                    ["type"] = type
                };
                // Doubles, ints and bools keep their JSON type; any other value is sent as its
                // string form.
                if (value != null) {
                    if (value is double) {
                        double d = (double)value;
                        data["value"] = d;
                    } else if (value is int) {
                        int i = (int)value;
                        data["value"] = i;
                    } else if (value is bool) {
                        bool b = (bool)value;
                        data["value"] = b;
                    } else {
                        data["value"] = value.ToString();
                    }
                }

                UNBridge.Call("operateInnerAudioContext", data, new BridgeCallBack
                {
                    OnSuccess = (JsonData result) => {
                        // The host echoes the id in its result, and the id is only logged.
                        int id = (int)result["id"];
                        TTSDKLog.Debug(TAG, string.Format("operate audio {0} success, audio id: {1}", type, id));
                    },
                    OnFail = (ErrorInfo errorInfo) => {
                        TTSDKLog.Error(TAG, "operate audio failed, error: " + errorInfo.ErrMsg);
                    },
                    OnTimeout = () => {
                        TTSDKLog.Error(TAG, type + " audio timeout");
                    }
                });
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Play()
            {
                if (_destroyed) {
                    return;
                }
                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("play");
                }
                else
                {
                    // Only a loaded source that is not already playing is started. The id is
                    // tracked again because the ticker untracks it after each ended event, and
                    // Pause and Stop untrack it.
                    if (TTAudioManager._audioSources.ContainsKey(_audioId) && !TTAudioManager._audioSources[_audioId].isPlaying)
                    {
                        TTAudioManager.GetAudioEndTicker().Track(_audioId, OnEnded);
                        TTAudioManager._audioSources[_audioId].Play();
                        OnPlay();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Pause()
            {
                if (_destroyed) {
                    return;
                }
                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("pause");
                }
                else
                {
                    // Pause applies only to a playing source, so onPause fires only when the state
                    // actually changes.
                    if (TTAudioManager._audioSources.ContainsKey(_audioId) && TTAudioManager._audioSources[_audioId].isPlaying)
                    {
                        TTAudioManager._audioEndTicker?.Untrack(_audioId);
                        TTAudioManager._audioSources[_audioId].Pause();
                        OnPause();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Stop()
            {
                if (_destroyed) {
                    return;
                }
                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("stop");
                }
                else
                {
                    // Stop applies to any loaded source, playing or not, and raises onStop each
                    // time.
                    if (TTAudioManager._audioSources.ContainsKey(_audioId))
                    {
                        TTAudioManager._audioEndTicker?.Untrack(_audioId);
                        TTAudioManager._audioSources[_audioId].Stop();
                        OnStop();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Destroy()
            {
                if (_destroyed)
                {
                    return;
                }

                // The context is marked destroyed first so that creation, download and read
                // callbacks still in flight see the flag and back out.
                _destroyed = true;
                int destroyedAudioId = _audioId;
                // Resetting the id makes every later operation see a context that is not ready.
                _audioId = -1;
                if (_useNativeAudio)
                {
                    // An unbound native context, whose creation is still pending, has nothing to
                    // remove here; the pending success callback then destroys the host context.
                    if (destroyedAudioId >= 0)
                    {
                        TTAudioManager._audioInstances.Remove(destroyedAudioId);
                        OperateNativeAudioContext(destroyedAudioId, "destroy");
                    }
                }
                else
                {
                    AudioSource audio;
                    if (TTAudioManager._audioSources.TryGetValue(destroyedAudioId, out audio))
                    {
                        // The source is stopped and emptied before it goes to the pool, so a
                        // reused object holds no clip from this context.
                        audio.Stop();
                        audio.clip = null;
                        audio.enabled = false;
                        TTAudioManager.RemoveAudioSourceLocked(destroyedAudioId);
                    }
                }
                // The clip and the callbacks are released on both paths, after the source has
                // stopped referencing the clip.
                DestroyOwnedAudioClip();
                ClearCallbacks();
            }

            private void DestroyOwnedAudioClip()
            {
                AudioClip audioClip = _ownedAudioClip;
                _ownedAudioClip = null;
                DestroyAudioClip(audioClip);
            }

            private static void DestroyAudioClip(AudioClip audioClip)
            {
                if (audioClip == null)
                {
                    return;
                }

                // Audio data is unloaded first. Destroy is used in play mode and DestroyImmediate
                // outside it, because Unity does not allow Destroy in edit mode.
                audioClip.UnloadAudioData();
                if (Application.isPlaying)
                {
                    UnityEngine.Object.Destroy(audioClip);
                    return;
                }
                UnityEngine.Object.DestroyImmediate(audioClip);
            }

            private void ClearCallbacks()
            {
                onCanPlay = null;
                onPlay = null;
                onPause = null;
                onStop = null;
                onEnded = null;
                onError = null;
                onWaiting = null;
                onSeeking = null;
                onSeeked = null;
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Seek(double position)
            {
                if (_destroyed) {
                    return;
                }
                if (_useNativeAudio)
                {
                    // Native seeks are passed to the host without a range check.
                    OperateInnerAudioContext("seek", position);
                }
                else
                {
                    // On the AudioSource path, only positions above 0 and up to the clip length
                    // are applied, with onSeeking and onSeeked raised around the change; other
                    // positions are ignored.
                    if (TTAudioManager._audioSources.ContainsKey(_audioId) && position > 0 && position <= TTAudioManager._audioSources[_audioId].clip.length)
                    {
                        OnSeeking();
                        TTAudioManager._audioSources[_audioId].time = (float)position;
                        OnSeeked();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public double Volume
            {
                get { return _volume; }
                set
                {
                    // Values outside 0..1 are ignored rather than clamped, unlike in the
                    // constructor. A valid value also becomes the volume that Mute restores.
                    if (value >= 0 && value <= 1)
                    {
                        _oldVolume = value;
                        _volume = value;
                        if (_useNativeAudio)
                        {
                            OperateInnerAudioContext("volume", _volume);
                        }
                        else
                        {
                            if (TTAudioManager._audioSources.ContainsKey(_audioId))
                            {
                                TTAudioManager._audioSources[_audioId].volume = (float)_volume;
                            }
                        }
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public bool Mute
            {
                // Any zero volume reads as muted, whether it was set through Mute or through
                // Volume.
                get { return (_volume == 0 ? true : false); }
                set
                {
                    // Example: with Volume 0.6, Mute = true sets the volume to 0 and keeps 0.6 as
                    // the old volume; Mute = false then restores 0.6. Muting twice or unmuting
                    // twice changes nothing.
                    if (value)
                    {
                        if (_volume != 0)
                        {
                            _volume = 0;
                            if (_useNativeAudio)
                            {
                                OperateInnerAudioContext("volume", _volume);
                            }
                            else
                            {
                                if (TTAudioManager._audioSources.ContainsKey(_audioId))
                                {
                                    TTAudioManager._audioSources[_audioId].volume = (float)_volume;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (_volume == 0)
                        {
                            _volume = _oldVolume;
                            if (_useNativeAudio)
                            {
                                OperateInnerAudioContext("volume", _volume);
                            }
                            else
                            {
                                if (TTAudioManager._audioSources.ContainsKey(_audioId))
                                {
                                    TTAudioManager._audioSources[_audioId].volume = (float)_volume;
                                }
                            }
                        }
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public bool Loop
            {
                get { return _loop; }
                set
                {
                    // Setting the current value does nothing, so no bridge call is made.
                    if (value != _loop)
                    {
                        _loop = value;
                        if (_useNativeAudio)
                        {
                            OperateInnerAudioContext("loop", _loop);
                        }
                        else
                        {
                            if (TTAudioManager._audioSources.ContainsKey(_audioId))
                            {
                                TTAudioManager._audioSources[_audioId].loop = _loop;
                            }
                        }
                    }
                }
            }

            private void ReadDuration()
            {
                if (_useNativeAudio)
                {
                    // Only a success callback is passed, so a failed read leaves _duration at its
                    // previous value.
                    ReadInnerAudioContextProperty("duration", (object value) =>
                    {
                        _duration = Convert.ToDouble(value);
                    });
                }
                else
                {
                    if (TTAudioManager._audioSources.ContainsKey(_audioId))
                    {
                        _duration = TTAudioManager._audioSources[_audioId].clip.length;
                    }
                }
            }

            private void ReadInnerAudioContextProperty(string property, Action<object> onSuccess, Action<string> onError = null)
            {
                // When the context is not ready, only a warning is logged and neither callback
                // runs, so callers waiting on a result receive nothing.
                if (IsAudioReady())
                {
                    var data = new JsonData();
                    data["id"] = _audioId;
                    data["property"] = property;

                    UNBridge.Call("readInnerAudioContextProperty", data, new BridgeCallBack
                    {
                        OnSuccess = (JsonData result) => {
                            // Results that arrive after Destroy are ignored.
                            if (_destroyed) {
                                return;
                            }
                            // _audioId is set from the id the host echoes back, before the value
                            // is read.
                            _audioId = (int)result["id"];
                            JsonData value = result["value"];
                            TTSDKLog.Debug(TAG, string.Format("read audio {0} success, audio id: {1}, value: {2}", property, _audioId, value));
                            if (value.IsDouble)
                            {
                                onSuccess((double)value);
                            }
                            else if (value.IsBoolean) 
                            {
                                onSuccess((bool)value);
                            }
                            else if (value.IsInt)
                            {
                                onSuccess((int)value);
                            }
                            else if (value.IsLong) 
                            {
                                onSuccess((long)value);
                            }
                            else
                            {
                                onSuccess(value.ToString());
                            }
                        },
                        OnFail = (ErrorInfo errorInfo) => {
                            TTSDKLog.Error(TAG, "read audio " + property + " failed, error: " + errorInfo.ErrMsg);
                            onError?.Invoke(errorInfo.ErrMsg);
                        },
                        OnTimeout = () => {
                            TTSDKLog.Error(TAG, "read audio " + property + " timeout");
                            // A timeout reports the fixed message "call timeout." to onError.
                            onError?.Invoke("call timeout.");
                        }
                    });
                }
                else
                {
                    TTSDKLog.Warning(TAG, "audio is not ready");
                }
            }
        }
    }
}
