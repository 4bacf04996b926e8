/*
 * Implements a rewarded-video ad on top of the native JS module. Each instance gets its own random
 * ad key, starts the native create call at construction, and makes every load and show wait for
 * that create first. Load and show forward the call and throw on cancellation or a failed result.
 * Outcomes come back through the module's shared state-change event, which each instance filters
 * down to its own key and unit id before turning it into load, close or error events. The JSON
 * classes below carry the call parameters and the event payload.
 */
namespace TTSDK.Modules.Impl.Ad
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal class JsRewardedVideoAd : RewardedVideoAd
    {
        private readonly IJsNativeRewardedVideoAdModule _native;
        private readonly string _adKey;
        private readonly Task<ErrorInfo> _createTask;

        public JsRewardedVideoAd(INativeModuleManager manager, CreateExcitingVideoAdJson parameter)
            : base(parameter)
        {
            _native = manager.Get<IJsNativeRewardedVideoAdModule>();
            // The 32-digit hex key tells apart instances that share an ad unit id; ToJsParam sends
            // it with every call.
            _adKey = Guid.NewGuid().ToString("N");
            // Subscribing before Create starts means no event raised during creation is missed.
            _native.OnRewardedVideoAdStateChanged += OnRewardedVideoAdStateChanged;
            // Started once here; every EnsureCreated call reuses its result.
            _createTask = Create();
        }

        private async Task<ErrorInfo> Create()
        {
            // Failures are returned as ErrorInfo rather than thrown, so the cached task never
            // faults; an exception becomes code -1 with its message.
            try
            {
                var result = await _native.createRewardedVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
                if (result.Failed)
                {
                    return result.FailedData;
                }
            }
            catch (Exception e)
            {
                return new ErrorInfo(-1, e.Message, "F");
            }

            return null;
        }

        private async Task EnsureCreated(CancellationToken token)
        {
            // Awaiting the same finished task replays the create result, so a failed create makes
            // every later load and show throw the same error.
            var error = await _createTask;
            // Checked after the wait because the create task itself takes no token.
            token.ThrowIfCancellationRequested();
            if (error != null)
            {
                throw new CallResultFailException(error);
            }
        }

        protected override async Task DoDestroy()
        {
            // Unsubscribing first keeps events raised during destroy from reaching this instance.
            _native.OnRewardedVideoAdStateChanged -= OnRewardedVideoAdStateChanged;
            var result = await _native.destroyRewardedVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
            result.ThrowIfFailed();
        }

        protected override async Task DoLoad(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            var result = await _native.loadRewardedVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
            // A cancel that arrived while the native call ran takes effect before the result is
            // checked.
            token.ThrowIfCancellationRequested();
            result.ThrowIfFailed();
        }

        protected override async Task DoShow(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            var result = await _native.ShowExcitingVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
            token.ThrowIfCancellationRequested();
            result.ThrowIfFailed();
        }

        private void OnRewardedVideoAdStateChanged(JsRewardedVideoAdStateChange e)
        {
            if (!IsOwnStateChange(e))
            {
                return;
            }

            if (e.State == "loaded")
            {
                FireLoadEvent();
            }
            else if (e.State == "close")
            {
                // Either ended flag counts; missing data reports the video as not ended.
                FireCloseEvent(e.Data != null && (e.Data.IsEnded || e.Data.IsEndedCamel));
            }
            else if (e.State == "error")
            {
                FireErrorEvent(NormalizeErrorCode(e.Data), NormalizeErrorMsg(e.Data));
            }
        }

        private bool IsOwnStateChange(JsRewardedVideoAdStateChange e)
        {
            if (e == null)
            {
                return false;
            }

            var hasAdKey = !string.IsNullOrEmpty(e.AdKey);
            var hasInstanceId = !string.IsNullOrEmpty(e.InstanceId);
            var hasAdUnitId = !string.IsNullOrEmpty(e.AdUnitId);

            // An event with none of the three ids is ignored rather than taken as meant for every
            // instance.
            if (!hasAdKey && !hasInstanceId && !hasAdUnitId)
            {
                return false;
            }

            // Each id the event carries must match, and missing ones are skipped. An event with
            // only a matching ad unit id is accepted by every instance of that unit, while a wrong
            // ad key rejects the event even if the unit matches.
            if (hasAdKey && e.AdKey != _adKey)
            {
                return false;
            }

            if (hasInstanceId && e.InstanceId != _adKey)
            {
                return false;
            }

            return !hasAdUnitId || e.AdUnitId == Id;
        }

        private static int NormalizeErrorCode(JsRewardedVideoAdStateData data)
        {
            // A nonzero errCode wins over errorCode: errCode 0 with errorCode 1004 gives 1004, and
            // missing data gives -1.
            return data == null ? -1 : (data.ErrCode != 0 ? data.ErrCode : data.ErrorCode);
        }

        private static string NormalizeErrorMsg(JsRewardedVideoAdStateData data)
        {
            // Only a null message falls through to the next key.
            return data?.ErrMsg ?? data?.ErrorMsg ?? "unknown error";
        }

        private JsRewardedVideoAdParam ToJsParam()
        {
            // Built fresh for every call from the ad's Id and its own key.
            return new JsRewardedVideoAdParam
            {
                AdUnitId = Id,
                AdKey = _adKey
            };
        }
    }

    [JObject]
    class JsRewardedVideoAdParam : IJsonObject
    {
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;

        [JField(Name = "adKey")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdKey;

        public virtual void WriteJson(IJsonWriter writer)
        {
            // Both fields are checked before anything is written, so an invalid parameter throws
            // without partial output.
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), $"field '{nameof(AdUnitId)}' cant be null or empty.");
            }

            if (string.IsNullOrEmpty(AdKey))
            {
                throw new InvalidJFieldException(this, nameof(AdKey), $"field '{nameof(AdKey)}' cant be null or empty.");
            }

            writer.Write("adUnitId", AdUnitId);
            writer.Write("adKey", AdKey);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("adKey", ref AdKey);
        }
    }

    [JObject(AfterRead = nameof(AfterRead))]
    class JsRewardedVideoAdStateChange : IJsonObject
    {
        [JField(Name = "state")]
        public string State;

        [JField(Name = "adUnitId")]
        public string AdUnitId;

        [JField(Name = "adKey")]
        public string AdKey;

        [JField(Name = "instanceId")]
        public string InstanceId;

        [JField(Name = "data")]
        private JsonData _data;

        public JsRewardedVideoAdStateData Data { get; set; }

        private void AfterRead()
        {
            // The raw data object is kept and converted here; null data leaves Data null.
            Data = _data?.ToJObject<JsRewardedVideoAdStateData>();
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("state", State);
            writer.Write("adUnitId", AdUnitId);
            writer.Write("adKey", AdKey);
            writer.Write("instanceId", InstanceId);
            writer.Write("data", _data);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("state", ref State);
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("adKey", ref AdKey);
            reader.Read("instanceId", ref InstanceId);
            reader.Read("data", ref _data);
            // Called here as well, so Data is filled when ReadJson is the reading path.
            AfterRead();
        }
    }

    [JObject]
    class JsRewardedVideoAdStateData : IJsonObject
    {
        /// <summary>
        /// The ended state is read under both a snake-case and a camel-case key.
        /// </summary>
        [JField(Name = "is_ended")]
        public bool IsEnded;

        [JField(Name = "isEnded")]
        public bool IsEndedCamel;

        /// <summary>
        /// Error code and message each come under two keys; NormalizeErrorCode and
        /// NormalizeErrorMsg pick between them.
        /// </summary>
        [JField(Name = "errCode")]
        public int ErrCode;

        [JField(Name = "errMsg")]
        public string ErrMsg;

        [JField(Name = "errorCode")]
        public int ErrorCode;

        [JField(Name = "errorMsg")]
        public string ErrorMsg;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("is_ended", IsEnded);
            writer.Write("isEnded", IsEndedCamel);
            writer.Write("errCode", ErrCode);
            writer.Write("errMsg", ErrMsg);
            writer.Write("errorCode", ErrorCode);
            writer.Write("errorMsg", ErrorMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("is_ended", ref IsEnded);
            reader.Read("isEnded", ref IsEndedCamel);
            reader.Read("errCode", ref ErrCode);
            reader.Read("errMsg", ref ErrMsg);
            reader.Read("errorCode", ref ErrorCode);
            reader.Read("errorMsg", ref ErrorMsg);
        }
    }
}
