/*
 * Converts between IJsonObject instances and LitJson JsonData. ToJData creates an empty JsonData
 * and has the object write its fields into it through JFieldWriter. ToJObject creates a new T with
 * its parameterless constructor and lets it pull its fields through a JFieldReader. JFieldReader
 * mirrors the writer by reading one key per call, and nested objects, lists and dictionaries
 * recurse back through ToJObject.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal static class JsonObjectExt
    {
        /// <summary>
        /// Returns a new JsonData on each call; nested IJsonObject fields come back into this
        /// method through JFieldWriter.
        /// </summary>
        public static JsonData ToJData(this IJsonObject p)
        {
            var json = new JsonData();
            p.OverWrite(json);
            return json;
        }

        private static void OverWrite(this IJsonObject p, JsonData data)
        {
            var writer = new JFieldWriter(data);
            p.WriteJson(writer);
        }

        /// <summary>
        /// T needs a parameterless constructor; any field its ReadJson does not read keeps its
        /// default value.
        /// </summary>
        public static T ToJObject<T>(this JsonData data) where T : IJsonObject, new()
        {
            var obj = new T();
            obj.ReadJson(new JFieldReader(data));
            return obj;
        }
    }

    internal class JFieldReader : IJsonReader
    {
        private readonly JsonData _data;

        public JFieldReader(JsonData data)
        {
            _data = data;
        }

        /// <summary>
        /// The primitive reads always assign, so the result is whatever the Opt getter returns,
        /// even for an absent key; the value passed in is not kept.
        /// </summary>
        public void Read(string field, ref string fieldValue)
        {
            fieldValue = _data.OptGetString(field);
        }

        public void Read(string field, ref bool fieldValue)
        {
            fieldValue = _data.OptGetBoolean(field);
        }

        public void Read(string field, ref int fieldValue)
        {
            fieldValue = _data.OptGetInt(field);
        }

        public void Read(string field, ref long fieldValue)
        {
            fieldValue = _data.OptGetLong(field);
        }

        public void Read(string field, ref double fieldValue)
        {
            fieldValue = _data.OptGetDouble(field);
        }

        /// <summary>
        /// Only a present JSON object replaces value; a null or non-object node leaves the caller's
        /// value as it was.
        /// </summary>
        public void Read<T>(string field, ref T value) where T : IJsonObject, new()
        {
            var fieldValue = _data[field];
            if(fieldValue != null && fieldValue.IsObject)
            {
                value = fieldValue.ToJObject<T>();
            }
        }

        public void Read(string field, ref List<string> value)
        {
            var fieldValue = _data[field];
            if (fieldValue != null && fieldValue.IsArray)
            {
                value = new List<string>();
                for (int i = 0; i < fieldValue.Count; i++)
                {
                    var item = fieldValue[i];
                    // Each element is cast to string, so an array holding numbers or objects can
                    // throw at this cast.
                    value.Add((string)item);
                }
            }
        }

        public void Read<T>(string field, ref List<T> value) where T : IJsonObject, new()
        {
            var fieldValue = _data[field];
            if (fieldValue != null && fieldValue.IsArray)
            {
                // A new list replaces value, so the contents of the caller's earlier list are not
                // merged in.
                value = new List<T>();
                for (int i = 0; i < fieldValue.Count; i++)
                {
                    var item = fieldValue[i];
                    value.Add(item.ToJObject<T>());
                }
            }
        }

        public void Read(string field, ref Dictionary<string, string> value)
        {
            var fieldValue = _data[field];
            if (fieldValue != null && fieldValue.IsObject)
            {
                // As with lists, a new dictionary replaces the caller's value and is filled from
                // the node's keys; a node that is not an object leaves value unchanged.
                value = new Dictionary<string, string>();
                foreach (var itemKey in fieldValue.Keys)
                {
                    var item = fieldValue[itemKey];
                    value.Add(itemKey, (string)item);
                }
            }
        }

        public void Read<T>(string field, ref Dictionary<string, T> value) where T : IJsonObject, new()
        {
            var fieldValue = _data[field];
            if (fieldValue != null && fieldValue.IsObject)
            {
                value = new Dictionary<string, T>();
                foreach (var itemKey in fieldValue.Keys)
                {
                    var item = fieldValue[itemKey];
                    value.Add(itemKey, item.ToJObject<T>());
                }
            }
        }

        /// <summary>
        /// Hands back the raw node with no type check, unlike the other reference-type reads.
        /// </summary>
        public void Read(string field, ref JsonData fieldValue)
        {
            fieldValue = _data[field];
        }
    }
}
