/*
 * Gift purchase result with id, name and order amount, written and read by hand under the same
 * JSON keys the JField attributes declare, so renaming a key means changing it in all three
 * places.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class BuyGiftResult : IJsonObject
    {
        [JField(Name = "giftId")]
        public string GiftId;
        [JField(Name = "name")]
        public string Name;
        [JField(Name = "orderAmount")]
        public int OrderAmount;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("giftId", GiftId);
            writer.Write("name", Name);
            writer.Write("orderAmount", OrderAmount);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("giftId", ref GiftId);
            reader.Read("name", ref Name);
            reader.Read("orderAmount", ref OrderAmount);
        }
    }
}
