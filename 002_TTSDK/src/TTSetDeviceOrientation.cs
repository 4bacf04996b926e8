/*
 * Carries a screen orientation request to the platform and reads back the orientation it reports.
 * The request maps the enum to a lowercase string before serialization and refuses to serialize
 * without one. The result maps the reported string back to the enum, falling back to portrait.
 */
using JetBrains.Annotations;
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    public class SetDeviceOrientationParam : IJsonObject
    {
        [JField( Name = "value" )]
        [JFieldCondition.StringNotNullOrEmpty]
        private string _value;

        public TTDeviceOrientation Value
        {
            set
            {
                // Any value outside the two named members, such as (TTDeviceOrientation)5, is sent
                // as portrait.
                _value = value switch
                         {
                             TTDeviceOrientation.Landscape => "landscape",
                             TTDeviceOrientation.Portrait => "portrait",
                             _ => "portrait",
                         };
            }
        }

        /// <summary>
        /// The callbacks are plain fields and are not written to JSON.
        /// </summary>
        public SetDeviceOrientationSuccessCallback Success;
        public Action<ErrorInfo> Fail;
        public Action Complete;

        public virtual void WriteJson(IJsonWriter writer)
        {
            // _value starts null and is only set through Value, so writing without first setting
            // Value throws InvalidJFieldException.
            if ( string.IsNullOrEmpty( _value ) )
            {
                throw new InvalidJFieldException( this, nameof( _value ), $"field '{nameof( _value )}' cant be null or empty." );
            }

            writer.Write( "value", _value );
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read( "value", ref _value );
        }
    }

    [JObject]
    public class OnDeviceOrientationChangeResult : IJsonObject
    {
        [JField( Name = "value" )] 
        private string _value;

        public TTDeviceOrientation Value
        {
            get
            {
                // Matching is exact and case-sensitive. "landscape" gives Landscape, while
                // "Landscape", null or an empty string all give Portrait.
                return _value switch
                       {
                           "landscape" => TTDeviceOrientation.Landscape,
                           "portrait" => TTDeviceOrientation.Portrait,
                           _ => TTDeviceOrientation.Portrait,
                       };
            }
        }


        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write( "value", _value );
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read( "value", ref _value );
        }
    }
}
