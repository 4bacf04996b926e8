/*
 * Lets a type serialize itself field by field: WriteJson pushes each named field into an
 * IJsonWriter, and ReadJson pulls fields back through an IJsonReader. Nested objects, lists and
 * dictionaries are typed through the generic overloads constrained to IJsonObject, so one model
 * type can contain others.
 */
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public interface IJsonObject
    {
        void WriteJson(IJsonWriter writer);

        void ReadJson(IJsonReader reader);
    }

    public interface IJsonReader
    {
        /// <summary>
        /// Every read overload takes its target by ref, so an implementation may either replace the
        /// caller's value or leave it as it was.
        /// </summary>
        void Read(string field, ref string fieldValue);
        void Read(string field, ref bool fieldValue);
        void Read(string field, ref int fieldValue);
        void Read(string field, ref long fieldValue);
        void Read(string field, ref double fieldValue);
        /// <summary>
        /// The new() constraint lets a reader construct a T itself before filling it.
        /// </summary>
        void Read<T>(string field, ref T value) where T : IJsonObject, new();
        void Read(string field, ref List<string> value);
        void Read<T>(string field, ref List<T> value) where T : IJsonObject, new();
        void Read(string field, ref Dictionary<string, string> value);
        void Read<T>(string field, ref Dictionary<string, T> value) where T : IJsonObject, new();
        /// <summary>
        /// Reads a field as raw LitJson data instead of mapping it to a typed value.
        /// </summary>
        void Read(string field, ref JsonData fieldValue);
    }

    public interface IJsonWriter
    {
        void Write(string name, string value);
        void Write(string name, int value);
        void Write(string name, long value);
        void Write(string name, double value);
        void Write(string name, bool value);
        /// <summary>
        /// Unlike the matching reads, the generic writes need no new() constraint, because writing
        /// only uses an existing value.
        /// </summary>
        void Write<T>(string field, T value) where T : IJsonObject;
        void Write(string field, List<string> value);
        void Write<T>(string field, List<T> value) where T : IJsonObject;
        void Write(string field, Dictionary<string, string> value);
        void Write<T>(string field, Dictionary<string, T> value) where T : IJsonObject;
        void Write(string name, JsonData value);
    }
}
