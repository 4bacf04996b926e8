/*
 * Reads an orientation change that arrives as JSON under the key "value" and exposes it as a
 * TTDeviceOrientation.
 */
namespace TTSDK
{
    
    [JObject]
    public class OnDeviceOrientationChangeResult : IJsonObject
    {
        [JField(Name = @"value")]
        string _value;

        public TTDeviceOrientation Value
        {
            get
            {
                // Only "landscape" maps to Landscape; "portrait", null or any other string gives
                // Portrait.
                switch (_value)
                {
                    case "landscape":
                        return TTDeviceOrientation.Landscape;
                    case "portrait":
                        return TTDeviceOrientation.Portrait;
                    default:
                        return TTDeviceOrientation.Portrait;
                }
            }
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write(@"value", this._value);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read(@"value", out this._value);
        }
    }
}
