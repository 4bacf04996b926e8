/*
 * Carries a requested screen orientation, sent as JSON under "value", together with result
 * callbacks that are not serialized.
 */
using System;

namespace TTSDK
{
    [JObject]
    public class SetDeviceOrientationParam : IJsonObject
    {
        [JField(Name = @"value")] [JFieldCondition.StringNotNullOrEmpty]
        string _value;

        public TTDeviceOrientation Value
        {
            set
            {
                // Landscape becomes "landscape"; Portrait and any other enum value become
                // "portrait".
                switch (value)
                {
                    case  TTDeviceOrientation.Landscape:
                        _value = "landscape";
                        break;
                    case TTDeviceOrientation.Portrait:
                    default:
                        _value = "portrait";
                        break;
                }
            }
        }

        public SetDeviceOrientationSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;
        
        public virtual void WriteJson(IJsonWriter writer)
        {
            // Writing before Value has been set throws InvalidJFieldException, because _value
            // starts out null and only the setter fills it.
            if (string.IsNullOrEmpty(_value))
                throw new InvalidJFieldException(this, nameof(_value), "field '_value' cant be null or empty.");

            writer.Write(@"value", this._value);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read(@"value", out this._value);
        }
    }
}
