/*
 * Interstitial ad that talks to a native interstitial module. Each instance gets its own random
 * key, and the constructor subscribes to state changes and starts native creation once. Load and
 * show first wait for that creation result, then call native code and turn a failed result into an
 * exception. Incoming state changes are filtered down to this instance using key, instance id and
 * ad unit id. The remaining changes are turned into load, close or error events. The JSON classes
 * at the end describe the outgoing payload and the incoming state change.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// 插屏广告 Js实现
    /// </summary>
    internal class JsInterstitialAd : InterstitialAd
    {
        private readonly IJsNativeInterstitialAdModule _native;
        /// <summary>
        /// A new GUID in "N" format, meaning 32 hex digits without hyphens, made per instance. It
        /// tells apart instances that share one ad unit id.
        /// </summary>
        private readonly string _adKey;
        /// <summary>
        /// Started once in the constructor and never restarted, so a failed creation is reported
        /// again on every later load or show.
        /// </summary>
        private readonly Task<ErrorInfo> _createTask;

        /// <summary>
        /// 关联插屏广告的一个广告位
        /// </summary>
        /// <param name="id">adUnitId</param>
        public JsInterstitialAd(INativeModuleManager manager, string id) : base(id)
        {
            _native = manager.Get<IJsNativeInterstitialAdModule>();
            _adKey = System.Guid.NewGuid().ToString("N");
            // The handler is subscribed before creation starts, so state changes sent while
            // creation is in flight reach this instance.
            _native.OnInterstitialAdStateChanged += OnInterstitialAdStateChanged;
            _createTask = Create();
        }

        private async Task<ErrorInfo> Create()
        {
            try
            {
                // The create call's result is read here; a failed result's `FailedData` is
                // returned, not thrown.
                var r = await _native.createInterstitialAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
                if (r.Failed)
                {
                    return r.FailedData;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes an `ErrorInfo` with code -1 and the exception message, so
                // `_createTask` itself never faults.
                return new ErrorInfo(-1, ex.Message, "F");
            }
            // Null means creation succeeded; `EnsureCreated` relies on this.
            return null;
        }

        private async Task EnsureCreated(CancellationToken token)
        {
            // Waits for creation even if the token is already cancelled. Cancellation is checked
            // only afterwards, and a creation error is then rethrown as `CallResultFailException`.
            var errorInfo = await _createTask;
            token.ThrowIfCancellationRequested();
            if (errorInfo != null)
            {
                throw new CallResultFailException(errorInfo);
            }
        }

        protected override async Task DoDestroy()
        {
            // Unsubscribes before the native destroy, so no state change reaches this instance
            // after destroy starts. Destroy does not wait for `_createTask`.
            _native.OnInterstitialAdStateChanged -= OnInterstitialAdStateChanged;
            (await _native.destroyInterstitialAd(ToJsParam(), CallBridgeOptions.OptNoCallback))
                .ThrowIfFailed();
        }

        protected override async Task DoLoad(CancellationToken token)
        {
            // Cancellation is checked before creation and again after the native reply. A reply
            // that comes after cancellation is dropped, and cancellation wins over a failed
            // result.
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            var r = await _native.loadInterstitialAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
            token.ThrowIfCancellationRequested();
            r.ThrowIfFailed();
        }

        protected override async Task DoShow(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            await EnsureCreated(token);
            var r = await _native.showInterstitialAd(ToJsParam(), CallBridgeOptions.OptNoCallback);
            token.ThrowIfCancellationRequested();
            r.ThrowIfFailed();
        }

        protected override Task DoOperate(string type, CancellationToken token)
        {
            // Finishes at once without a native call.
            return Task.CompletedTask;
        }

        private void OnInterstitialAdStateChanged(JsInterstitialAdStateChange e)
        {
            // Ignores changes meant for other instances.
            if (!IsOwnStateChange(e))
            {
                return;
            }

            // Only "loaded", "close" and "error" are mapped; any other state string is ignored.
            if (e.State == "loaded")
            {
                FireLoadEvent();
            }
            else if (e.State == "close")
            {
                FireCloseEvent();
            }
            else if (e.State == "error")
            {
                FireErrorEvent(NormalizeErrorCode(e.Data), NormalizeErrorMsg(e.Data));
            }
        }
        
        /// <summary>
        /// Null, or an event with no ids, is rejected. Every id that is present must match, and
        /// `InstanceId` is compared with `_adKey` too. For example, an event with only `AdUnitId`
        /// equal to `Id` is accepted by every instance of that unit. An event whose key matches but
        /// whose unit differs is rejected.
        /// </summary>
        private bool IsOwnStateChange(JsInterstitialAdStateChange e)
        {
            if (e == null)
            {
                return false;
            }

            var hasAdKey = !string.IsNullOrEmpty(e.AdKey);
            var hasInstanceId = !string.IsNullOrEmpty(e.InstanceId);
            var hasAdUnitId = !string.IsNullOrEmpty(e.AdUnitId);

            if (!hasAdKey && !hasInstanceId && !hasAdUnitId)
            {
                return false;
            }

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

        /// <summary>
        /// Prefers `errCode` unless it is 0, then falls back to `errorCode`. With errCode 0 and
        /// errorCode 1004 the result is 1004; when both are 0 it is 0; null data gives -1.
        /// </summary>
        private static int NormalizeErrorCode(JsInterstitialAdStateData data)
        {
            if (data == null)
            {
                return -1;
            }

            return data.ErrCode != 0 ? data.ErrCode : data.ErrorCode;
        }

        private static string NormalizeErrorMsg(JsInterstitialAdStateData data)
        {
            // `errMsg` wins even when empty, because only null falls through to `errorMsg` and
            // then to "unknown error".
            return data?.ErrMsg ?? data?.ErrorMsg ?? "unknown error";
        }

        /// <summary>
        /// A fresh payload per call carrying the ad unit id and this instance's key.
        /// </summary>
        private JsCreateInterstitialAdParam ToJsParam()
        {
            return new JsCreateInterstitialAdParam
            {
                AdUnitId = Id,
                AdKey = _adKey
            };
        }
    }

    /// <summary>
    /// Both fields are required; `WriteJson` throws `InvalidJFieldException` for whichever is
    /// checked first and empty, unit id before key.
    /// </summary>
    [JObject]
    internal class JsCreateInterstitialAdParam : IJsonObject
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

    /// <summary>
    /// Keeps `data` as raw `JsonData` and builds the typed `Data` from it after reading. Setting
    /// `Data` directly does not change what `WriteJson` writes, because that writes `_data`.
    /// </summary>
    [JObject(AfterRead = nameof(AfterRead))]
    internal class JsInterstitialAdStateChange : IJsonObject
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
        
        public JsInterstitialAdStateData Data { get; set; }

        private void AfterRead()
        {
            // Missing data leaves `Data` null; the two normalize methods handle that case.
            Data = _data?.ToJObject<JsInterstitialAdStateData>();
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
            // `AfterRead` is called here as well, so `Data` is filled even when this method alone
            // is used for reading.
            AfterRead();
        }
    }

    /// <summary>
    /// Holds both naming styles of error fields, because the normalize methods accept whichever one
    /// the native side fills in.
    /// </summary>
    [JObject]
    internal class JsInterstitialAdStateData : IJsonObject
    {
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
            writer.Write("errCode", ErrCode);
            writer.Write("errMsg", ErrMsg);
            writer.Write("errorCode", ErrorCode);
            writer.Write("errorMsg", ErrorMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("errCode", ref ErrCode);
            reader.Read("errMsg", ref ErrMsg);
            reader.Read("errorCode", ref ErrorCode);
            reader.Read("errorMsg", ref ErrorMsg);
        }
    }
}
