/*
 * Turns IJsonObject values into LitJson JsonData. JFieldWriter wraps one JsonData object, and each
 * Write overload stores one value under one key. Nested objects, lists and dictionaries are
 * converted through ToJData, which builds a fresh JsonData with its own writer.
 * InvalidJFieldException records which object and field failed, and it can be reported as an
 * ErrorInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    class InvalidJFieldException : Exception
    {
        public IJsonObject Target { get; }
        public string Field { get; }

        public InvalidJFieldException(IJsonObject jsonObject, string field, string msg) : base(msg)
        {
            Target = jsonObject;
            Field = field;
        }

        /// <summary>
        /// Maps to an ErrorInfo with ErrorCode -1 and ErrorType U that carries only the exception
        /// message; Target and Field are not included.
        /// </summary>
        public ErrorInfo ToErrorInfo()
        {
            return new ErrorInfo()
            {
                ErrorCode = -1,
                ErrorType = ErrorType.U,
                ErrMsg = Message
            };
        }

    }

    class JFieldWriter : IJsonWriter
    {
        /// <summary>
        /// The object being filled in place, so the caller holding this JsonData sees every Write.
        /// </summary>
        private readonly JsonData _json;

        public JFieldWriter(JsonData json)
        {
            _json = json;
        }

        /// <summary>
        /// A null string is skipped, so the key stays absent, or keeps any earlier value, instead
        /// of being set to null.
        /// </summary>
        public void Write(string name, string value)
        {
            if(value == null) {
                return;
            }
            _json[name] = value;
        }

        public void Write(string name, int value)
        {
            _json[name] = value;
        }

        public void Write(string name, long value)
        {
            _json[name] = value;
        }

        public void Write(string name, double value)
        {
            _json[name] = value;
        }

        public void Write(string name, bool value)
        {
            _json[name] = value;
        }

        /// <summary>
        /// Recurses: ToJData makes a new JsonData and runs the value's own WriteJson into it. A
        /// null value leaves the key untouched.
        /// </summary>
        public void Write<T>(string field, T value) where T : IJsonObject
        {
            if(value != null)
            {
                _json[field] = value.ToJData();
            }
        }

        public void Write(string field, List<string> value)
        {
            if (value != null)
            {
                // The array is stored even when the list has no items, so a non-null empty list
                // still sets the key.
                var valueData = JsonData.NewJsonArray();
                foreach (var item in value)
                {
                    valueData.Add(item);
                }
                _json[field] = valueData;
            }
        }

        public void Write<T>(string field, List<T> value) where T : IJsonObject
        {
            if (value != null)
            {
                var valueData = JsonData.NewJsonArray();
                foreach (var item in value)
                {
                    valueData.Add(item.ToJData());
                }
                _json[field] = valueData;
            }
        }

        public void Write(string field, Dictionary<string, string> value)
        {
            if (value != null && field != null)
            {
                // Filled key by key, so each dictionary entry becomes a property of a nested JSON
                // object. Nothing is written unless both the dictionary and the field name are
                // non-null.
                JsonData valueData = new JsonData();
                foreach (var itemKey in value.Keys)
                {
                    valueData[itemKey] = value[itemKey];
                }
                _json[field] = valueData;
            }
        }

        public void Write<T>(string field, Dictionary<string, T> value) where T : IJsonObject
        {
            if (value != null && field != null)
            {
                JsonData valueData = new JsonData();
                foreach (var itemKey in value.Keys)
                {
                    valueData[itemKey] = value[itemKey].ToJData();
                }
                _json[field] = valueData;
            }
        }

        /// <summary>
        /// Lets a raw JsonData node be embedded as is; null is skipped, as in the other
        /// reference-type overloads.
        /// </summary>
        public void Write(string name, JsonData value)
        {
            if (value == null)
            {
                return;
            }
            _json[name] = value;
        }
    }
}
