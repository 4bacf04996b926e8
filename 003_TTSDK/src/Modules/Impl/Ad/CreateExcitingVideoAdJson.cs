/*
 * Holds the ad unit id sent when a rewarded video ad is created. It is built from the public
 * parameter and serialised by hand, and writing fails when the id is empty.
 */
using JetBrains.Annotations;

namespace TTSDK.Modules.Impl.Ad
{
    [JObject(BeforeWrite = nameof(BeforeWrite))]
    internal class CreateExcitingVideoAdJson : IJsonObject
    {
        [JField(Name = "adUnitId")]
        [JFieldCondition.StringNotNullOrEmpty]
        public string AdUnitId;

        /// <summary>
        /// An empty hook named in the JObject attribute; WriteJson calls it before validating.
        /// </summary>
        void BeforeWrite() { }

        public static CreateExcitingVideoAdJson From(CreateRewardedVideoAdParam param)
        {
            return new CreateExcitingVideoAdJson()
            {
                AdUnitId = param.AdUnitId
            };
        }

        public virtual void WriteJson(IJsonWriter writer)
        {
            BeforeWrite();
            // Throws InvalidJFieldException for a null or empty id, so no partial payload is
            // written; ReadJson makes no such check.
            if (string.IsNullOrEmpty(AdUnitId))
            {
                throw new InvalidJFieldException(this, nameof(AdUnitId), "field 'AdUnitId' cant be null or empty.");
            }

            writer.Write("adUnitId", AdUnitId);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("adUnitId", ref AdUnitId);
        }
    }
}
