/*
 * A banner ad state-change message and its payload, converted to and from JSON. ReadJson fills
 * state, adUnitId and the raw data object, then calls AfterRead, which turns that raw object into
 * a JsBannerAdStateData with size and error fields. WriteJson writes the raw _data back, not the
 * Data property.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.Modules.Impl.Ad
{
    /// <summary>
    /// banner广告状态变化事件：state 取 AdConstants.CallbackState* 之一
    /// </summary>
    [JObject(AfterRead = nameof(AfterRead))]
    internal class JsBannerAdStateChange : IJsonObject
    {
        [JField(Name = "state")]
        public string State;
        [JField(Name = "adUnitId")]
        public string AdUnitId;
        [JField(Name = "data")]
        private JsonData _data;

        public JsBannerAdStateData Data { get; set; }

        private void AfterRead()
        {
            // A missing data field leaves Data null, not an empty JsBannerAdStateData.
            Data = _data?.ToJObject<JsBannerAdStateData>();
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("state", State);
            writer.Write("adUnitId", AdUnitId);
            writer.Write("data", _data);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("state", ref State);
            reader.Read("adUnitId", ref AdUnitId);
            reader.Read("data", ref _data);
            // AfterRead must come after the reads, since it converts the _data they have just
            // filled.
            AfterRead();
        }
    }

    [JObject]
    internal class JsBannerAdStateData : IJsonObject
    {
        [JField(Name = "width")]
        public int Width;
        [JField(Name = "height")]
        public int Height;
        [JField(Name = "errCode")]
        public int ErrCode;
        [JField(Name = "errMsg")]
        public string ErrMsg;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("width", Width);
            writer.Write("height", Height);
            writer.Write("errCode", ErrCode);
            writer.Write("errMsg", ErrMsg);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("width", ref Width);
            reader.Read("height", ref Height);
            reader.Read("errCode", ref ErrCode);
            reader.Read("errMsg", ref ErrMsg);
        }
    }
}
