/*
 * Carries the ad unit id sent when a rewarded-video ad is created, and provides the shared base
 * for rewarded ads. The base keeps that parameter and raises OnClose once per close through
 * FireCloseEvent.
 */
namespace TTSDK.Modules.Impl.Ad
{
    [JObject(BeforeWrite = nameof(BeforeWrite))]
    internal class CreateExcitingVideoAdJson : IJsonObject
    {
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;

        private void BeforeWrite()
        {

        }

        public static CreateExcitingVideoAdJson From(CreateRewardedVideoAdParam param)
        {
            return new CreateExcitingVideoAdJson()
            {
                AdUnitId = param.AdUnitId,
            };
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            BeforeWrite();
            // The id is checked before any key is written, so a null or empty id throws without
            // partial output; ReadJson does not check it.
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), $"field '{nameof(AdUnitId)}' cant be null or empty.");
            }

            writer.Write("adUnitId", AdUnitId);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("adUnitId", ref AdUnitId);
        }
    }

    internal abstract class RewardedVideoAd : AbstractVideoAd, IRewardedVideoAd
    {
        private const string Tag = "RewardedVideoAd";

        public event RewardedAdClosedDelegate OnClose;

        protected CreateExcitingVideoAdJson Parameter { get; }

        protected RewardedVideoAd(CreateExcitingVideoAdJson parameter)
            : base(parameter.AdUnitId)
        {
            this.Parameter = parameter;
        }

        protected void FireCloseEvent(bool isEnded)
        {
            // A repeated close, or one after destroy, is dropped, so listeners hear only one
            // close.
            if (State == AdState.Closed || State == AdState.Destroyed)
            {
                return;
            }

            TTSDKLog.Debug(Tag, $"FireCloseEvent: id={Id}, isEnded={isEnded}");
            // Load state is reset and the state set to Closed before OnClose runs, so handlers
            // already see the closed state.
            ResetLoadState();
            State = AdState.Closed;
            OnClose?.Invoke(isEnded);
        }
    }
}
