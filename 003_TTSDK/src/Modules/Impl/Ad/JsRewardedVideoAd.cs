/*
 * Implements a rewarded video ad on top of a JS-backed native module. Each instance makes a random
 * key and starts creating the native ad in its constructor, then sends its unit id and key with
 * every load, show and destroy. Load and show first await the stored creation task, so nothing
 * reaches the native ad before creation has finished, and a creation error is rethrown there.
 * Native state changes come through one module event, so each instance filters them by key and
 * unit id before raising load, close or error events on the base class.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// The request payload for create, load, show and destroy; WriteJson throws
    /// InvalidJFieldException if either field is empty, before anything is written.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    [JObject]
    internal class JsRewardedVideoAdParam : IJsonObject
    {
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;

        [JField(Name = "adKey")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdKey;

        public virtual void WriteJson(IJsonWriter writer)
        {
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), "field 'AdUnitId' cant be null or empty.");
            }

            if (string.IsNullOrEmpty(AdKey))
            {
                throw new InvalidJFieldException(this, nameof(AdKey), "field 'AdKey' cant be null or empty.");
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

    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    [JObject(AfterRead = nameof(AfterRead))]
    internal class JsRewardedVideoAdStateChange : IJsonObject
    {
        /// <summary>
        /// The state string decides which base-class event fires: loaded, close or error.
        /// </summary>
        [JField(Name = "state")]
        public string State;

        [JField(Name = "adUnitId")]
        public string AdUnitId;

        [JField(Name = "adKey")]
        public string AdKey;

        [JField(Name = "instanceId")]
        public string InstanceId;

        /// <summary>
        /// Keeps the raw nested payload; Data is the typed view that AfterRead builds from it.
        /// </summary>
        [JField(Name = "data")]
        private UNBridgeLib.LitJson.JsonData _data;

        public JsRewardedVideoAdStateData Data { get; set; }

        /// <summary>
        /// Runs at the end of ReadJson; when the data member is missing, Data stays null and
        /// nothing is thrown.
        /// </summary>
        void AfterRead()
        {
            Data = _data?.ToJObject<JsRewardedVideoAdStateData>();
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("state", State);
            writer.Write("adUnitId", AdUnitId);
            writer.Write("adKey", AdKey);
            writer.Write("instanceId", InstanceId);
            // Writes the raw JsonData, so changes made to Data after reading are not serialised.
            writer.Write("data", _data);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("state", ref State);
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("adKey", ref AdKey);
            reader.Read("instanceId", ref InstanceId);
            reader.Read("data", ref _data);
            AfterRead();
        }
    }

    /// <summary>
    /// 对应 TTRewardedVideoAd
    /// </summary>
    internal class JsRewardedVideoAd : RewardedVideoAd
    {
        private readonly IJsNativeRewardedVideoAdModule _native;
        private readonly string _adKey;
        private readonly Task<ErrorInfo> _createTask;

        public JsRewardedVideoAd(INativeModuleManager manager, CreateExcitingVideoAdJson parameter) : base(parameter)
        {
            _native = manager.Get<IJsNativeRewardedVideoAdModule>();
            // Format "N" gives 32 hex digits with no hyphens; this key identifies the instance in
            // every call and in event filtering.
            _adKey = Guid.NewGuid().ToString("N");
            // Subscribes before creation starts, so a state change sent for this instance while it
            // is being created is not missed.
            _native.OnRewardedVideoAdStateChanged += OnRewardedVideoAdStateChanged;
            // Creation is started but not awaited; the stored task lets later calls wait for it
            // and see how it ended.
            _createTask = Create();
        }

        /// <summary>
        /// Reports failure as a value: a failed result gives its FailedData, a thrown exception
        /// becomes code -1 with the exception message, and null means success.
        /// </summary>
        private async Task<ErrorInfo> Create()
        {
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
            // Every load and show awaits the same task; once it has finished, they all see the
            // same cached outcome at once.
            var error = await _createTask;
            // Cancellation is checked only after creation has finished, so a cancelled call still
            // waits for creation.
            token.ThrowIfCancellationRequested();

            if (error != null)
            {
                throw new CallResultFailException(error);
            }
        }

        protected override async Task DoDestroy()
        {
            // Unsubscribes before destroying, so state events are not handled while or after the
            // native ad is torn down; a failed destroy throws through ThrowIfFailed.
            _native.OnRewardedVideoAdStateChanged -= OnRewardedVideoAdStateChanged;
            (await _native.destroyRewardedVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback))
                .ThrowIfFailed();
        }

        protected override async Task DoLoad(CancellationToken token)
        {
            // Cancellation is checked before creation and again after the native call. A cancel
            // that arrives during the native call does not stop that call; it only throws instead
            // of checking the result.
            token.ThrowIfCancellationRequested();

            await EnsureCreated(token);

            var result = await _native.loadRewardedVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);

            token.ThrowIfCancellationRequested();

            result.ThrowIfFailed();
        }

        /// <summary>
        /// Follows the same order as DoLoad (check, ensure created, call, check, throw on failure),
        /// using ShowExcitingVideoAd.
        /// </summary>
        protected override async Task DoShow(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            await EnsureCreated(token);

            var result = await _native.ShowExcitingVideoAd(ToJsParam(), CallBridgeOptions.OptNoCallback);

            token.ThrowIfCancellationRequested();

            result.ThrowIfFailed();
        }

        /// <summary>
        /// Only the loaded, close and error states are acted on; any other state string is ignored.
        /// </summary>
        private void OnRewardedVideoAdStateChanged(JsRewardedVideoAdStateChange e)
        {
            if (!IsOwnStateChange(e))
            {
                return;
            }

            if (e.State == "loaded")
            {
                FireLoadEvent();
                return;
            }

            if (e.State == "close")
            {
                // The video counts as watched to the end if either spelling of the ended flag is
                // true; a close without data reports not ended.
                FireCloseEvent(e.Data != null && (e.Data.IsEnded || e.Data.IsEndedCamel));
                return;
            }

            if (e.State == "error")
            {
                FireErrorEvent(NormalizeErrorCode(e.Data), NormalizeErrorMsg(e.Data));
                return;
            }
        }

        /// <summary>
        /// Every identifier present in the event must match: adKey and instanceId are both compared
        /// with the generated key, and adUnitId with Id, and an event with none of them is
        /// rejected. For example, a matching adUnitId with a different adKey gives false, but an
        /// event that carries only a matching adUnitId gives true for every instance of that unit.
        /// </summary>
        private bool IsOwnStateChange(JsRewardedVideoAdStateChange e)
        {
            if (e == null)
            {
                return false;
            }

            var hasAdKey = !string.IsNullOrEmpty(e.AdKey);
            var hasInstance = !string.IsNullOrEmpty(e.InstanceId);
            var hasAdUnitId = !string.IsNullOrEmpty(e.AdUnitId);

            if (!hasAdKey && !hasInstance && !hasAdUnitId)
            {
                return false;
            }

            if (hasAdKey && e.AdKey != _adKey)
            {
                return false;
            }

            if (hasInstance && e.InstanceId != _adKey)
            {
                return false;
            }

            return !hasAdUnitId || e.AdUnitId == Id;
        }

        /// <summary>
        /// Prefers ErrCode and uses ErrorCode when ErrCode is 0, and gives -1 when there is no
        /// data. Example: ErrCode 0 and ErrorCode 5 give 5.
        /// </summary>
        private static int NormalizeErrorCode(JsRewardedVideoAdStateData data)
        {
            if (data == null)
            {
                return -1;
            }

            return data.ErrCode != 0 ? data.ErrCode : data.ErrorCode;
        }

        private static string NormalizeErrorMsg(JsRewardedVideoAdStateData data)
        {
            // Uses ErrMsg, then ErrorMsg, then a fixed text; an empty ErrMsg still wins, because
            // only null falls through.
            return data?.ErrMsg ?? data?.ErrorMsg ?? "unknown error";
        }

        /// <summary>
        /// Builds a new payload for each call from the base-class Id and this instance's key.
        /// </summary>
        private JsRewardedVideoAdParam ToJsParam()
        {
            return new JsRewardedVideoAdParam()
            {
                AdUnitId = Id,
                AdKey = _adKey
            };
        }

    }
}
