/*
 * Plays audio through one of two backends chosen per context by CanUseNativeAudio. On the native
 * path, each context asks the host over UNBridge to create, operate and read an inner audio
 * context, and it waits for a host-assigned id. State events come back through a registered bridge
 * handler, which routes them by that id through _audioInstances. On the other path, the context
 * downloads a clip with TTNetwork, puts it on a pooled or new AudioSource GameObject and files it
 * in _audioSources under a locally counted id. A per-frame AudioEndTicker then raises onEnded.
 * RegisterAPI has to run before native state events can reach any context, and Destroy releases
 * the id, the source, the owned clip and the handlers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK
{
    /// <summary>
    /// Static registries, the pool, the URL prefixes and the ticker are shared by every context, so
    /// ids from both backends meet only in these maps and never in one instance.
    /// </summary>
    [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
    public class TTAudioManager
    {
        /// <summary>
        /// Registered under the event name by RegisterAPI. It receives the host's JSON with "id",
        /// "state" and an optional "extra", and it hands them to the context bound to that id.
        /// </summary>
        private class InnerAudioStateChangedHandler : IBridgeAPI
        {
            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {
                // The flag is true only after RegisterAPI found native audio usable, so in
                // AudioSource mode any bridge event is dropped here.
                if (!InnerAudioStateChangedEventEnabled)
                {
                    return;
                }

                int audioId = (int)jsonData["id"];
                string state = (string)jsonData["state"];
                // For "canPlay" the extra carries the duration and for "error" the message text,
                // as OnInnerAudioStateChanged reads it.
                JsonData extra = null;
                if (jsonData.ContainsKey("extra"))
                {
                    extra = jsonData["extra"];
                }

                HandleInnerAudioStateChanged(audioId, state, extra);
            }

            void HandleInnerAudioStateChanged(int audioId, string state, JsonData extra)
            {
                // Ids that are not bound yet, or that Destroy has already removed, are dropped
                // without notice, and the null-conditional also skips a null entry.
                if (_audioInstances.ContainsKey(audioId))
                {
                    _audioInstances[audioId]?.OnInnerAudioStateChanged(state, extra);
                }
            }
        }

        /// <summary>
        /// Plain option bag with defaults. Out-of-range values are not rejected but clamped later
        /// by FixValueIfNecessary.
        /// </summary>
        public class InnerAudioContextOptions
        {
            public string src = "";

            public double volume = 1;

            public double playbackRate = 1.0;

            public double startTime = 0;

            public bool autoPlay = false;

            public bool loop = false;

            /// <summary>
            /// Passed to the host or to TTNetwork. In the editor it also turns on the file cache
            /// under persistentDataPath.
            /// </summary>
            public bool needDownload = false;
        }

        /// <summary>
        /// One sound. The backend is fixed at construction, and the id stays -1 until the host
        /// binds one or the clip has loaded, so most operations before that are no-ops.
        /// </summary>
        public class InnerAudioContext
        {
            private bool _autoPlay;
            private bool _loop;
            private string _src;
            private double _startTime;
            /// <summary>
            /// Zero means the length is not known yet, which makes the Duration getter try a fresh
            /// read.
            /// </summary>
            private double _duration = 0;
            /// <summary>
            /// Last buffered value read from the host, cached so GetBuffered can skip the bridge
            /// once the whole clip is buffered.
            /// </summary>
            private double _buffered;
            private bool _needDownload;
            private double _volume = 1;
            /// <summary>
            /// Volume restored by Mute = false. It is updated by the constructor and the Volume
            /// setter but not by muting.
            /// </summary>
            private double _oldVolume = 1;
            private double _playbackRate = 1.0;

            /// <summary>
            /// -1 marks "not ready": on the native path before the create reply, on the AudioSource
            /// path before the download, and after Destroy.
            /// </summary>
            private int _audioId = -1;
            public int AudioId => _audioId;
            private readonly bool _useNativeAudio;
            private bool _destroyed;
            /// <summary>
            /// Set when loop or volume change before a native id exists. TryBindNativeAudioId then
            /// sends the current values once.
            /// </summary>
            private bool _pendingNativeSettings;
            /// <summary>
            /// Clip downloaded for this context. Destroy unloads it.
            /// </summary>
            private AudioClip _ownedAudioClip;

            /// <summary>
            /// On the native path the read is asynchronous, so the first call after an unknown
            /// duration still returns 0 and a later call sees the host's value. On the AudioSource
            /// path the clip length is read at once.
            /// </summary>
            public double Duration
            {
                get
                {
                    if (_duration == 0)
                    {
                        ReadDuration();
                    }
                    return _duration;
                }
            }

            internal bool IsDestroyed => _destroyed;

            /// <summary>
            /// Picks the backend from CanUseNativeAudio and starts creation immediately, so handler
            /// fields assigned after construction miss anything raised synchronously here.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public InnerAudioContext(InnerAudioContextOptions options)
                : this(options, CanUseNativeAudio(), true)
            {
            }

            /// <summary>
            /// Lets the backend and the start of creation be chosen. With startCreation false, no
            /// bridge call or download happens and the id stays -1.
            /// </summary>
            internal InnerAudioContext(
                InnerAudioContextOptions options,
                bool useNativeAudio,
                bool startCreation)
            {
                if (options == null)
                {
                    options = new InnerAudioContextOptions();
                }

                _src = options.src;
                _autoPlay = options.autoPlay;
                _startTime = options.startTime;
                _volume = options.volume;
                _loop = options.loop;
                _playbackRate = options.playbackRate;
                _needDownload = options.needDownload;
                _useNativeAudio = useNativeAudio;

                // Clamping runs before _oldVolume is captured, so unmuting restores the clamped
                // value: options.volume 1.5 becomes 1, and 1 is what comes back.
                FixValueIfNecessary();
                _oldVolume = _volume;

                if (!startCreation)
                {
                    return;
                }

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
            /// Sends all clamped options in one bridge call. The host's id arrives later in
            /// OnSuccess, and until then the context is not ready.
            /// </summary>
            void PlayAudioUsingNative()
            {
                JsonData data = new JsonData
                {
                    ["src"] = _src,
                    ["autoPlay"] = _autoPlay,
                    ["startTime"] = _startTime,
                    ["volume"] = _volume,
                    ["loop"] = _loop,
                    ["playbackRate"] = _playbackRate,
                    ["needDownload"] = _needDownload
                };

                global::UNBridge.Call("createInnerAudioContext", data, new BridgeCallBack
                {
                    OnSuccess = delegate (JsonData result)
                    {
                        int audioId = (int)result["id"];
                        // If Destroy ran before the reply arrived, binding is refused, and the
                        // host-side context that was just created is destroyed by its id.
                        if (!TryBindNativeAudioId(audioId))
                        {
                            OperateNativeAudioContext(audioId, "destroy");
                        }
                    },
                    OnFail = delegate (ErrorInfo errorInfo)
                    {
                        // Failure and timeout are only logged. The id stays -1, so later play,
                        // pause, stop and seek calls are dropped, and onError is not raised.
                        TTSDKLog.Error(TAG, $"createInnerAudioContext failed, errCode: {errorInfo.ErrorCode}, errMsg: {errorInfo.ErrMsg}");
                    },
                    OnTimeout = delegate
                    {
                        TTSDKLog.Error(TAG, "createInnerAudioContext timeout");
                    }
                });
            }

            /// <summary>
            /// Raises onWaiting, then starts the download. Everything that needs the clip runs in
            /// the success callback.
            /// </summary>
            void PlayAudioUsingAudioSource()
            {
                OnWaiting();
                CreateAudioSourceFromUrl(delegate (AudioClip audioClip) {
                    // Stops when no clip came back or when the context was destroyed during the
                    // download; in the latter case the clip has already been unloaded.
                    if (!TryOwnDownloadedClip(audioClip))
                    {
                        return;
                    }

                    // The id is taken only once a clip exists, so before this point the getters
                    // report their defaults of 0 and paused.
                    _audioId = GlobalAudioId;

                    AudioSource audio;
                    GameObject reusableAudioObject = null;
                    // Pooled GameObjects may have been destroyed since pooling, and Unity then
                    // compares them equal to null. The loop discards such entries until it finds a
                    // live one or the queue is empty.
                    while (_destroyedAudioObjects.Count > 0 && reusableAudioObject == null)
                    {
                        reusableAudioObject = _destroyedAudioObjects.Dequeue();
                    }

                    if (reusableAudioObject != null)
                    {
                        audio = reusableAudioObject.GetComponent<AudioSource>();
                    }
                    else
                    {
                        audio = CreateAudioGameObject().AddComponent<AudioSource>();
                    }
                    // Time, loop and volume are set before Play, so autoPlay starts at startTime
                    // with the right volume.
                    SetAudioSource(audio, audioClip);
                    AddAudioSourceLocked(_audioId, audio);
                    // Tracking starts with playback and after registering the source, because the
                    // ticker treats an id with no source as ended on its next Update.
                    if (_autoPlay)
                    {
                        // Tracking starts only when playback starts, so a source that was never
                        // played is not reported as ended.
                        GetAudioEndTicker().Track(_audioId, OnEnded);
                        audio.Play();
                        // The float clip length converts to a JsonData double, so OnCanPlay
                        // records it as _duration.
                        OnCanPlay(audioClip.length);
                        OnPlay();
                    }
                    else
                    {
                        OnCanPlay(audioClip.length);
                    }
                }, delegate (string errMsg) {
                    // After Destroy the handlers are cleared, so errors from a download that
                    // finishes late are not passed on.
                    if (!_destroyed)
                    {
                        OnError(errMsg);
                    }
                });
            }

            /// <summary>
            /// Returns false when the context was already destroyed, and the caller then destroys
            /// the host context. Otherwise it registers the context for state events and replays
            /// loop and volume if either changed before binding.
            /// </summary>
            internal bool TryBindNativeAudioId(int audioId)
            {
                if (_destroyed)
                {
                    return false;
                }

                _audioId = audioId;
                _audioInstances[audioId] = this;
                if (_pendingNativeSettings)
                {
                    _pendingNativeSettings = false;
                    // Only the latest loop and volume values are sent, not every intermediate
                    // change.
                    OperateNativeAudioContext(audioId, "loop", _loop);
                    OperateNativeAudioContext(audioId, "volume", _volume);
                }
                return true;
            }

            /// <summary>
            /// Takes ownership of a freshly downloaded clip, or unloads it right away when the
            /// context was destroyed meanwhile, so a late clip ends up neither on a source nor in
            /// memory.
            /// </summary>
            internal bool TryOwnDownloadedClip(AudioClip audioClip)
            {
                if (audioClip == null)
                {
                    return false;
                }

                if (_destroyed)
                {
                    DestroyAudioClip(audioClip);
                    return false;
                }

                _ownedAudioClip = audioClip;
                return true;
            }

            void SetAudioSource(AudioSource audio, AudioClip clip)
            {
                audio.clip = clip;
                audio.loop = _loop;
                audio.mute = false;
                audio.time = (float)_startTime;
                audio.volume = (float)_volume;
                audio.playOnAwake = false;
                audio.enabled = true;
            }

            private GameObject CreateAudioGameObject()
            {
                GameObject go = new GameObject();
                // Reused GameObjects keep the name of the id they were first created for.
                go.name = $"TTAudio{_audioId}";
                // The object survives scene loads, so playback and pooling are not cut off by a
                // scene change.
                GameObject.DontDestroyOnLoad(go);
                return go;
            }

            static string GetAudioOutputDir()
            {
                return Path.Combine(Application.persistentDataPath, "TTAudios");
            }

            /// <summary>
            /// A 32-bit string hash, h = h * 31 + c, which wraps on overflow in C#'s default
            /// unchecked context. For "ab": 'a' gives 97, then 97 * 31 + 98 = 3105. Null or empty
            /// src gives 0, the result can be negative, and different URLs can share a hash and
            /// thus a cache file.
            /// </summary>
            int GetUrlHash()
            {
                if (string.IsNullOrEmpty(_src))
                {
                    return 0;
                }

                int hash = 0;
                for (int i = 0; i < _src.Length; i++)
                {
                    hash = (hash << 5) - hash + _src[i];
                    hash |= 0;
                }
                return hash;
            }

            /// <summary>
            /// The cache file name is the URL hash followed by the extension that Path.GetExtension
            /// takes from src, dot included.
            /// </summary>
            string GetAudioOutputName()
            {
                string ext = Path.GetExtension(_src);
                return GetUrlHash().ToString() + ext;
            }

            /// <summary>
            /// Caching happens only in the editor and only when needDownload was requested.
            /// </summary>
            bool NeedCacheAudioFile()
            {
                return _needDownload && Application.isEditor;
            }

            void CreateAudioSourceFromUrl(Action<AudioClip> onSuccess, Action<string> onError)
            {
                AsyncCallbackContract.Observe(
                    () => CreateAudioSourceFromUrlAsync(onSuccess, onError),
                    TAG,
                    nameof(CreateAudioSourceFromUrl));
            }

            async Task CreateAudioSourceFromUrlAsync(Action<AudioClip> onSuccess, Action<string> onError)
            {
                AudioClip audioClip = null;
                string errorMessage = null;

                try
                {
                    string outputDir = GetAudioOutputDir();
                    string localAudioPath = Path.Combine(outputDir, GetAudioOutputName());
                    string sourceUrl = _src;
                    bool requestNeedDownload = _needDownload;
                    if (NeedCacheAudioFile() && File.Exists(localAudioPath))
                    {
                        sourceUrl = "file://" + localAudioPath;
                        requestNeedDownload = false;
                    }

                    bool cacheDownloadedBytes = NeedCacheAudioFile() && requestNeedDownload;
                    TTNetwork.AudioResult result = await TTNetwork.HttpGetAudioClip(
                        sourceUrl,
                        requestNeedDownload,
                        cacheDownloadedBytes);

                    if (result.errCode == TTNetwork.FailureCode.Success && result.audioClip != null)
                    {
                        // audioClip is assigned only after the write, so an exception while
                        // writing the cache file reports an error instead of success.
                        if (cacheDownloadedBytes && result.data != null)
                        {
                            if (!Directory.Exists(outputDir))
                            {
                                Directory.CreateDirectory(outputDir);
                            }
                            File.WriteAllBytes(localAudioPath, result.data);
                        }

                        audioClip = result.audioClip;
                    }
                    else
                    {
                        // A failed result without its own message still yields a non-null message
                        // for onError.
                        errorMessage = result.errMsg ?? "audio download returned no clip";
                    }
                }
                catch (Exception e)
                {
                    TTSDKLog.Exception(TAG, e);
                    errorMessage = e.Message;
                }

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
            /// The native value arrives asynchronously and falls back to 0 on failure or timeout.
            /// While the context is not ready, ReadInnerAudioContextProperty returns early, and the
            /// callback is never invoked.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetCurrentTime(Action<double> callback)
            {
                if (_useNativeAudio)
                {
                    ReadInnerAudioContextProperty(
                        "currentTime",
                        value => callback?.Invoke(Convert.ToDouble(value)),
                        errMsg => callback?.Invoke(0));
                }
                else
                {
                    // The AudioSource path answers synchronously, with 0 when no source is
                    // registered yet or any more.
                    if (_audioSources.ContainsKey(_audioId))
                    {
                        callback?.Invoke(_audioSources[_audioId].time);
                    }
                    else
                    {
                        callback?.Invoke(0);
                    }
                }
            }

            /// <summary>
            /// Reports paused (true) when the host read fails or when no AudioSource exists. On the
            /// native path before binding, the callback never runs.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetPausedState(Action<bool> callback)
            {
                if (_useNativeAudio)
                {
                    ReadInnerAudioContextProperty(
                        "paused",
                        value => callback?.Invoke(Convert.ToBoolean(value)),
                        errMsg => callback?.Invoke(true));
                }
                else
                {
                    if (_audioSources.ContainsKey(_audioId))
                    {
                        callback?.Invoke(!_audioSources[_audioId].isPlaying);
                    }
                    else
                    {
                        callback?.Invoke(true);
                    }
                }
            }

            /// <summary>
            /// On the AudioSource path the whole clip is in memory, so its full length is reported
            /// as buffered.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void GetBuffered(Action<double> callback)
            {
                if (_useNativeAudio)
                {
                    // With duration 30 and a cached buffered value of 30, the cached 30 is
                    // returned without a bridge call. While the duration is unknown (0), every
                    // call reads from the host.
                    if (_duration > 0 && _buffered >= _duration)
                    {
                        callback?.Invoke(_buffered);
                        return;
                    }

                    ReadInnerAudioContextProperty(
                        "buffered",
                        value =>
                        {
                            _buffered = Convert.ToDouble(value);
                            callback?.Invoke(_buffered);
                        },
                        errMsg => callback?.Invoke(0));
                }
                else
                {
                    if (_audioSources.ContainsKey(_audioId))
                    {
                        callback?.Invoke(_audioSources[_audioId].clip.length);
                    }
                    else
                    {
                        callback?.Invoke(0);
                    }
                }
            }

            /// <summary>
            /// Clamps instead of rejecting. startTime -1 becomes 0, volume -0.2 becomes 0,
            /// playbackRate 3 becomes 2.0 and 0.25 becomes 0.5.
            /// </summary>
            void FixValueIfNecessary()
            {
                FixSrc();

                if (_startTime < 0)
                {
                    _startTime = 0;
                }

                if (_volume < 0)
                {
                    _volume = 0;
                }
                else if (_volume > 1)
                {
                    _volume = 1;
                }

                if (_playbackRate < 0.5)
                {
                    _playbackRate = 0.5;
                }
                else if (_playbackRate > 2.0)
                {
                    _playbackRate = 2.0;
                }
            }

            /// <summary>
            /// Only non-empty src without an http(s) scheme is changed. The config-center
            /// resourceCdnUrl is tried first, and the static cache is refetched while it is still
            /// empty. When that prefix leaves src unchanged, _audioUrlPrefix is tried. If both
            /// fail, src stays relative.
            /// </summary>
            void FixSrc()
            {
                if (!string.IsNullOrEmpty(_src) && !_src.StartsWith("http://") && !_src.StartsWith("https://"))
                {
                    if (string.IsNullOrEmpty(_resourceCdnUrl))
                    {
                        _resourceCdnUrl = TTUtils.GetConfigCenterValueByKey("resourceCdnUrl", "");
                    }
                    string result = ConcatUrlIfNeed(_resourceCdnUrl, _src);
                    if (_src.Equals(result))
                    {
                        result = ConcatUrlIfNeed(_audioUrlPrefix, _src);
                    }
                    _src = result;
                }
            }

            string ConcatUrlIfNeed(string urlPrefix, string src)
            {
                if (!string.IsNullOrEmpty(urlPrefix) && !urlPrefix.Equals("http://") && !urlPrefix.Equals("https://"))
                {
                    if (urlPrefix.StartsWith("http://") || urlPrefix.StartsWith("https://"))
                    {
                        if (!urlPrefix.EndsWith("/"))
                        {
                            urlPrefix += "/";
                        }
                        return urlPrefix + src;
                    }

                }
                return src;
            }

            /// <summary>
            /// Maps the host's state strings to the handlers. Unknown states are ignored, and
            /// nothing is raised after Destroy.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void OnInnerAudioStateChanged(string state, JsonData extra = null)
            {
                if (_destroyed)
                {
                    return;
                }

                switch (state)
                {
                    case "canPlay":
                        // The extra value is read as the duration in OnCanPlay.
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
                        // The handler receives the JSON text of the extra value, or null when the
                        // host sent none.
                        OnError(extra?.ToString());
                        break;
                }
            }

            /// <summary>
            /// Public handler fields. Any may be null, and Destroy clears all of them.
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
            /// Accepts a double, int or long duration. Null or any other JSON type leaves _duration
            /// unchanged but still raises onCanPlay.
            /// </summary>
            void OnCanPlay(JsonData duration)
            {

                if (duration != null)
                {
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

            void OnPlay()
            {
                onPlay?.Invoke();
            }

            void OnPause()
            {
                onPause?.Invoke();
            }

            void OnStop()
            {
                onStop?.Invoke();
            }

            void OnEnded()
            {
                onEnded?.Invoke();
            }

            void OnWaiting()
            {
                onWaiting?.Invoke();
            }

            void OnSeeking()
            {
                onSeeking?.Invoke();
            }

            void OnSeeked()
            {
                onSeeked?.Invoke();
            }

            void OnError(string errMsg)
            {
                onError?.Invoke(errMsg);
            }

            bool IsAudioReady()
            {
                return _audioId != -1;
            }

            /// <summary>
            /// Forwards an operation once a native id is bound. Before that, only loop and volume
            /// are remembered, through the flag and the current fields, and play, pause, stop and
            /// seek are dropped.
            /// </summary>
            void OperateInnerAudioContext(string type, object value = null)
            {
                if (_destroyed)
                {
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
            }

            /// <summary>
            /// Builds {id, type, value}. Double, int and bool values keep their JSON type, any
            /// other value is sent as its string form, and a null value leaves "value" out.
            /// Negative ids are ignored, and failures and timeouts are only logged.
            /// </summary>
            static void OperateNativeAudioContext(int audioId, string type, object value = null)
            {
                if (audioId < 0)
                {
                    return;
                }

                JsonData data = new JsonData
                {
                    ["id"] = audioId,
                    ["type"] = type
                };

                if (value != null)
                {
                    if (value is double)
                    {
                        double v = (double)value;
                        data["value"] = v;
                    }
                    else if (value is int)
                    {
                        int v = (int)value;
                        data["value"] = v;
                    }
                    else if (value is bool)
                    {
                        bool v = (bool)value;
                        data["value"] = v;
                    }
                    else
                    {
                        data["value"] = value.ToString();
                    }
                }

                global::UNBridge.Call("operateInnerAudioContext", data, new BridgeCallBack
                {
                    OnSuccess = delegate (JsonData result)
                    {
                        int ret = (int)result["id"];

                    },
                    OnFail = delegate (ErrorInfo errorInfo)
                    {
                        TTSDKLog.Error(TAG, "operate audio failed, error: " + errorInfo.ErrMsg);
                    },
                    OnTimeout = delegate
                    {
                        TTSDKLog.Error(TAG, type + " audio timeout");
                    }
                });
            }

            /// <summary>
            /// On the native path the request is forwarded, and onPlay comes later from the host's
            /// "play" event. On the AudioSource path nothing happens while the source is already
            /// playing.
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Play()
            {
                if (_destroyed)
                {
                    return;
                }

                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("play");
                }
                else
                {
                    if (_audioSources.ContainsKey(_audioId) && !_audioSources[_audioId].isPlaying)
                    {
                        // Re-tracking after the ticker fired for the last end is what lets a
                        // replay raise onEnded again.
                        GetAudioEndTicker().Track(_audioId, OnEnded);
                        _audioSources[_audioId].Play();
                        OnPlay();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Pause()
            {
                if (_destroyed)
                {
                    return;
                }

                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("pause");
                }
                else
                {
                    // Untracking comes first because the ticker treats a non-looping source that
                    // is not playing as ended, so a pause would otherwise fire onEnded.
                    if (_audioSources.ContainsKey(_audioId) && _audioSources[_audioId].isPlaying)
                    {
                        _audioEndTicker?.Untrack(_audioId);
                        _audioSources[_audioId].Pause();
                        OnPause();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public void Stop()
            {
                if (_destroyed)
                {
                    return;
                }

                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("stop");
                }
                else
                {
                    if (_audioSources.ContainsKey(_audioId))
                    {
                        // Untracked for the same reason as in Pause, so Stop raises onStop but not
                        // onEnded.
                        _audioEndTicker?.Untrack(_audioId);
                        _audioSources[_audioId].Stop();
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
                _destroyed = true;

                int audioId = _audioId;
                _audioId = -1;

                if (_useNativeAudio)
                {
                    if (audioId >= 0)
                    {
                        _audioInstances.Remove(audioId);
                        OperateNativeAudioContext(audioId, "destroy");
                    }
                }
                else
                {
                    AudioSource audioSource;
                    if (_audioSources.TryGetValue(audioId, out audioSource))
                    {
                        audioSource.Stop();
                        // The clip is detached before pooling, so the pooled object holds no
                        // reference to the clip unloaded below.
                        audioSource.clip = null;
                        audioSource.enabled = false;
                        RemoveAudioSourceLocked(audioId);
                    }
                }

                DestroyOwnedAudioClip();
                ClearCallbacks();
            }

            void DestroyOwnedAudioClip()
            {
                // The field is cleared before destroying, so a second call finds null and does
                // nothing.
                AudioClip clipToDestroy = _ownedAudioClip;
                _ownedAudioClip = null;
                DestroyAudioClip(clipToDestroy);
            }

            static void DestroyAudioClip(AudioClip audioClip)
            {
                if (audioClip == null)
                {
                    return;
                }

                // The audio data is unloaded first. Destroy is used in play mode and
                // DestroyImmediate otherwise, because deferred Destroy is not available in edit
                // mode.
                audioClip.UnloadAudioData();
                if (Application.isPlaying)
                {
                    UnityEngine.Object.Destroy(audioClip);
                }
                else
                {
                    UnityEngine.Object.DestroyImmediate(audioClip);
                }
            }

            void ClearCallbacks()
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
                if (_destroyed)
                {
                    return;
                }

                if (_useNativeAudio)
                {
                    OperateInnerAudioContext("seek", position);
                }
                else
                {
                    if (_audioSources.ContainsKey(_audioId) && position >= 0 && position <= _audioSources[_audioId].clip.length)
                    {
                        OnSeeking();
                        _audioSources[_audioId].time = (float)position;
                        OnSeeked();
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public double Volume
            {
                get
                {
                    return _volume;
                }
                set
                {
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
                            if (_audioSources.ContainsKey(_audioId))
                            {
                                _audioSources[_audioId].volume = (float)_volume;
                            }
                        }
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public bool Mute
            {
                get
                {
                    return _volume == 0;
                }
                set
                {
                    if (value)
                    {
                        if (_volume != 0)
                        {
                            _volume = 0;
                            if (_useNativeAudio)
                            {
                                OperateInnerAudioContext("volume", _volume);
                            }
                            else if (_audioSources.ContainsKey(_audioId))
                            {
                                _audioSources[_audioId].volume = (float)_volume;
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
                            else if (_audioSources.ContainsKey(_audioId))
                            {
                                _audioSources[_audioId].volume = (float)_volume;
                            }
                        }
                    }
                }
            }

            [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
            public bool Loop
            {
                get
                {
                    return _loop;
                }
                set
                {
                    // Nothing is sent when the value is unchanged. On the native path before
                    // binding, the change is stored and replayed by TryBindNativeAudioId.
                    if (value != _loop)
                    {
                        _loop = value;
                        if (_useNativeAudio)
                        {
                            OperateInnerAudioContext("loop", _loop);
                        }
                        else
                        {
                            if (_audioSources.ContainsKey(_audioId))
                            {
                                _audioSources[_audioId].loop = _loop;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The native read sets _duration whenever the reply arrives, and a failure leaves it
            /// unchanged. Without a native id or a registered source, nothing is read.
            /// </summary>
            void ReadDuration()
            {
                if (_useNativeAudio)
                {
                    ReadInnerAudioContextProperty(
                        "duration",
                        value => _duration = Convert.ToDouble(value));
                }
                else if (_audioSources.ContainsKey(_audioId))
                {
                    _duration = _audioSources[_audioId].clip.length;
                }
            }

            /// <summary>
            /// Returns without calling either callback while the context is not ready. A successful
            /// reply is ignored after Destroy. The value is passed on boxed as double, bool, int,
            /// long or string, according to its JSON type, which the callers' Convert calls accept.
            /// </summary>
            void ReadInnerAudioContextProperty(
                string property,
                Action<object> onSuccess,
                Action<string> onError = null)
            {
                if (!IsAudioReady())
                {
                    return;
                }

                JsonData data = new JsonData();
                data["id"] = _audioId;
                data["property"] = property;
                global::UNBridge.Call("readInnerAudioContextProperty", data, new BridgeCallBack
                {
                    OnSuccess = delegate (JsonData result)
                    {
                        if (_destroyed)
                        {
                            return;
                        }

                        _audioId = (int)result["id"];
                        JsonData value = result["value"];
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
                    OnFail = delegate (ErrorInfo errorInfo)
                    {
                        TTSDKLog.Error(TAG, "read audio " + property + " failed, error: " + errorInfo.ErrMsg);
                        onError?.Invoke(errorInfo.ErrMsg);
                    },
                    OnTimeout = delegate
                    {
                        TTSDKLog.Error(TAG, "read audio " + property + " timeout");
                        onError?.Invoke("call timeout.");
                    }
                });
            }
        }

        /// <summary>
        /// Counter for AudioSource-path ids. GlobalAudioId pre-increments it, so the ids are 1, 2,
        /// 3 and so on, apart from host-assigned ids.
        /// </summary>
        static int _globalAudioId;
        /// <summary>
        /// Native ids mapped to contexts. TryBindNativeAudioId fills it, Destroy empties entries,
        /// and the bridge event handler reads it.
        /// </summary>
        static Dictionary<int, InnerAudioContext> _audioInstances = new Dictionary<int, InnerAudioContext>();
        /// <summary>
        /// AudioSource-path ids mapped to their sources. It is read by the ticker and by every
        /// AudioSource operation.
        /// </summary>
        static Dictionary<int, AudioSource> _audioSources = new Dictionary<int, AudioSource>();
        /// <summary>
        /// GameObjects of destroyed contexts, kept for reuse up to MaxPooledAudioObjects. Entries
        /// can turn into destroyed Unity objects, and PlayAudioUsingAudioSource skips those.
        /// </summary>
        static Queue<GameObject> _destroyedAudioObjects = new Queue<GameObject>();
        /// <summary>
        /// Config-center value cached after the first non-empty fetch in FixSrc.
        /// </summary>
        static string _resourceCdnUrl = null;
        static string _audioUrlPrefix = null;
        /// <summary>
        /// Set only by RegisterAPI. It gates every native state event.
        /// </summary>
        static bool InnerAudioStateChangedEventEnabled;
        /// <summary>
        /// A single ticker, created lazily by GetAudioEndTicker and reset by its own OnDestroy.
        /// </summary>
        static AudioEndTicker _audioEndTicker;

        private const string TAG = "TTAudioManager";
        private const string InnerAudioStateChangedEvent = "OnInnerAudioStateChanged";
        private const int MaxPooledAudioObjects = 8;
        /// <summary>
        /// Every read increments the counter, so it is read once per loaded clip.
        /// </summary>
        private static int GlobalAudioId => ++_globalAudioId;

        /// <summary>
        /// Polls every frame and fires onEnded once per Track call for sources that are not looping
        /// and have reached their clip length or stopped playing. Play re-tracks the source, so a
        /// replay fires the event again.
        /// </summary>
        sealed class AudioEndTicker : MonoBehaviour
        {
            /// <summary>
            /// Tracked ids mapped to onEnded, for sources whose playback started through autoPlay
            /// or Play.
            /// </summary>
            readonly Dictionary<int, Action> _callbacks = new Dictionary<int, Action>();
            /// <summary>
            /// Reused buffer, because removing from _callbacks while enumerating it would throw.
            /// Ended ids are collected first and handled in a second pass.
            /// </summary>
            readonly List<int> _endedAudioIds = new List<int>();

            public void Track(int audioId, Action callback)
            {
                _callbacks[audioId] = callback;
            }

            public void Untrack(int audioId)
            {
                _callbacks.Remove(audioId);
            }

            void Update()
            {
                _endedAudioIds.Clear();

                foreach (KeyValuePair<int, Action> item in _callbacks)
                {
                    AudioSource audioSource;
                    // A missing or destroyed source counts as ended. The second pass then drops it
                    // from _audioSources instead of raising onEnded.
                    if (!_audioSources.TryGetValue(item.Key, out audioSource) || audioSource == null)
                    {
                        _endedAudioIds.Add(item.Key);
                        continue;
                    }

                    AudioClip audioClip = audioSource.clip;
                    // Ended means the time has reached the clip length or playback has stopped,
                    // for non-looping sources only. With length 3.0 and time 3.0 the source has
                    // ended, while looping sources and null clips never end here.
                    if (audioClip != null && (HasPlaybackEnded(audioSource.loop, audioClip.length, audioSource.time)
                        || (!audioSource.loop && !audioSource.isPlaying)))
                    {
                        _endedAudioIds.Add(item.Key);
                    }
                }

                foreach (int audioId in _endedAudioIds)
                {
                    Action callback;
                    // A callback run earlier in this loop may have untracked this id, for example
                    // through Destroy, so the entry is looked up again.
                    if (!_callbacks.TryGetValue(audioId, out callback))
                    {
                        continue;
                    }

                    // Removing the entry before invoking means a handler that calls Play re-tracks
                    // the id for later frames instead of being removed afterwards.
                    _callbacks.Remove(audioId);
                    AudioSource audioSource;
                    if (_audioSources.TryGetValue(audioId, out audioSource) && audioSource != null)
                    {
                        callback?.Invoke();
                    }
                    else
                    {
                        _audioSources.Remove(audioId);
                    }
                }
            }

            void OnDestroy()
            {
                _callbacks.Clear();
                _endedAudioIds.Clear();
                // The static is cleared only if it still points to this instance, so the next
                // GetAudioEndTicker builds a fresh one. Ids tracked here are lost.
                if (_audioEndTicker == this)
                {
                    _audioEndTicker = null;
                }
            }
        }

        /// <summary>
        /// Registers the bridge handler for state events and enables forwarding only when native
        /// audio is usable.
        /// </summary>
        internal static void RegisterAPI()
        {
            global::UNBridge.RegisterAPI(InnerAudioStateChangedEvent, new InnerAudioStateChangedHandler());
            InnerAudioStateChangedEventEnabled = CanUseNativeAudio();
        }

        /// <summary>
        /// Native audio needs both the container runtime and the CreateInnerAudioContext
        /// capability.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static bool CanUseNativeAudio()
        {
            return TTUtils.IsContainerRuntime() && CanIUse.TTAudioManager.CreateInnerAudioContext;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate id. AudioSource-path ids come from the increasing
        /// counter.
        /// </summary>
        static void AddAudioSourceLocked(int audioId, AudioSource audio)
        {
            _audioSources.Add(audioId, audio);
        }

        /// <summary>
        /// Untracks the id, removes the source and keeps its GameObject for reuse, or destroys it
        /// once the pool is full. Missing ids return after untracking.
        /// </summary>
        static void RemoveAudioSourceLocked(int audioId)
        {
            _audioEndTicker?.Untrack(audioId);

            AudioSource audioSource;
            if (!_audioSources.TryGetValue(audioId, out audioSource))
            {
                return;
            }

            GameObject audioGameObject = audioSource.gameObject;
            _audioSources.Remove(audioId);

            if (audioGameObject == null)
            {
                return;
            }

            // With eight objects already pooled, the ninth removed object is destroyed instead.
            if (_destroyedAudioObjects.Count < MaxPooledAudioObjects)
            {
                _destroyedAudioObjects.Enqueue(audioGameObject);
            }
            else
            {
                GameObject.Destroy(audioGameObject);
            }
        }

        /// <summary>
        /// Sets the prefix used for relative audio sources when resourceCdnUrl does not apply.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static void SetAudioUrlPrefix(string prefix)
        {
            _audioUrlPrefix = prefix;
        }

        /// <summary>
        /// Created lazily on the host GameObject from UNBridge. An AudioEndTicker already on that
        /// object is reused rather than duplicated.
        /// </summary>
        static AudioEndTicker GetAudioEndTicker()
        {
            if (_audioEndTicker != null)
            {
                return _audioEndTicker;
            }

            GameObject host = global::UNBridge.AcquireHostGameObject("TTSDK");
            _audioEndTicker = host.GetComponent<AudioEndTicker>();
            if (_audioEndTicker == null)
            {
                _audioEndTicker = host.AddComponent<AudioEndTicker>();
            }
            return _audioEndTicker;
        }

        /// <summary>
        /// With loop false, length 2.5 and time 2.5, the result is true. A zero length gives false,
        /// so an empty clip is not reported as ended by this check.
        /// </summary>
        internal static bool HasPlaybackEnded(bool loop, float clipLength, float currentTime)
        {
            return !loop && clipLength > 0 && currentTime >= clipLength;
        }

        /// <summary>
        /// Creates an audio context.
        /// </summary>
        /// <param name="options">Audio source and playback options.</param>
        /// <returns>The created audio context.</returns>
        /// <apilevel >1.0.0</apilevel>
        [TTVersion(MinTTContainerAndroidVersion = "1.0.0", WebGLMethod = "createInnerAudioContext")]
        public static InnerAudioContext CreateInnerAudioContext(InnerAudioContextOptions options)
        {
            if (options == null)
            {
                options = new InnerAudioContextOptions();
            }
            return new InnerAudioContext(options);
        }
    }
}
