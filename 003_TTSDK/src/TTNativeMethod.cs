/*
 * Builds the JSON argument object for a named native call. The constructor fixes the method name
 * and an ordered list of allowed parameter names. Each AppendParam overload stores a value under
 * one of those names in m_Data, chosen either by name or by index into that list. A name not in
 * the list, or an index past its end, is logged as an error and the value is dropped without
 * throwing. Lists are written by hand into a JSON array string and parsed back, and float values
 * are widened to double before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK {

    internal class TTNativeMethod {
        protected JsonData m_Data;

        protected string m_Method;
        protected string[] m_Param;

        public JsonData Data => m_Data;
        public string Method => m_Method;

        /// <summary>
        /// Returns an empty string instead of throwing when the index is past the end of the
        /// declared names.
        /// </summary>
        public string Param(int index) {
            if (m_Param != null && index < m_Param.Length) return m_Param[index];
            return "";
        }

        /// <summary>
        /// Copies the names into a new array, so later changes to the caller's array do not change
        /// the allowed names.
        /// </summary>
        public TTNativeMethod(string methodName, params string[] param) {
            m_Method = methodName;
            m_Param = new string[param.Length];
            for (var i = 0; i < param.Length; i++) m_Param[i] = param[i];
            m_Data = new JsonData();
        }

        /// <summary>
        /// Returns true and logs when the index is invalid; callers return early on true.
        /// </summary>
        protected bool IsParamIndexNotValid(int paramIndex) {
            if (m_Param != null && m_Param.Length > paramIndex) return false;
            TTSDKLog.Error("ParamIndex not valid: " + paramIndex + " when calling to " + m_Method);
            return true;
        }

        /// <summary>
        /// Matching uses string.Equals, so it is exact and case-sensitive.
        /// </summary>
        protected bool IsParamNameNotValid(string paramName) {
            foreach (var t in m_Param)
                if (t.Equals(paramName))
                    return false;
            TTSDKLog.Error("ParamName not valid: " + paramName + " when calling to " + m_Method);
            return true;
        }

        /// <summary>
        /// Removes stored values but keeps the method name and the allowed parameter names.
        /// </summary>
        public void ClearAllParams() {
            if (m_Data == null)
                m_Data = new JsonData();
            else
                m_Data.Clear();
        }

        public void AppendParam(string paramName, string str) {
            if (IsParamNameNotValid(paramName)) return;
            m_Data[paramName] = str;
        }

        public void AppendParam(int paramIndex, string str) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], str);
        }

        public void AppendParam(string paramName, bool b) {
            if (IsParamNameNotValid(paramName)) return;
            m_Data[paramName] = b;
        }

        public void AppendParam(int paramIndex, bool b) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], b);
        }

        public void AppendParam(string paramName, int intVal) {
            if (IsParamNameNotValid(paramName)) return;
            m_Data[paramName] = intVal;
        }

        public void AppendParam(int paramIndex, int intVal) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], intVal);
        }

        public void AppendParam(string paramName, long longVal) {
            if (IsParamNameNotValid(paramName)) return;
            m_Data[paramName] = longVal;
        }

        public void AppendParam(int paramIndex, long longVal) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], longVal);
        }

        public void AppendParam(string paramName, float floatVal) {
            if (IsParamNameNotValid(paramName)) return;
            // The JsonData entry receives a double here, not a float.
            m_Data[paramName] = Convert.ToDouble(floatVal);
        }

        public void AppendParam(int paramIndex, float floatVal) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], floatVal);
        }

        public void AppendParam(string paramName, double doubleVal) {
            if (IsParamNameNotValid(paramName)) return;
            m_Data[paramName] = doubleVal;
        }

        public void AppendParam(int paramIndex, double doubleVal) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], doubleVal);
        }

        public void AppendParam<T>(string paramName, IList<T> lst) {
            if (IsParamNameNotValid(paramName)) return;
            // A null or empty list stores JSON null under the name instead of an empty array.
            if (lst == null || lst.Count == 0) {
                m_Data[paramName] = null;
                return;
            }

            // For the list ["a","b"] the text built is ["a","b"], and for [1,2] it is [1,2]:
            // strings are quoted and other elements use ToString, then JsonMapper.ToObject parses
            // the text into JsonData.
            var sb = new StringBuilder("[");
            if (lst.Count > 0) sb.Append(TypeString(lst[0]));
            for (var i = 1; i < lst.Count; i++) {
                sb.Append(",");
                sb.Append(TypeString(lst[i]));
            }

            sb.Append("]");
            m_Data[paramName] = JsonMapper.ToObject(sb.ToString());
        }

        public void AppendParam<T>(int paramIndex, IList<T> lst) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], lst);
        }

        public void AppendParam(string paramName, JsonData json) {
            if (IsParamNameNotValid(paramName)) return;

            m_Data[paramName] = json;
        }

        public void AppendParam(int paramIndex, JsonData json) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], json);
        }

        /// <summary>
        /// A null or empty map likewise stores JSON null.
        /// </summary>
        public void AppendParam<T>(string paramName, IDictionary<string, T> map) {
            if (IsParamNameNotValid(paramName)) return;
            if (map == null || map.Count == 0) {
                m_Data[paramName] = null;
                return;
            }

            var jsonMap = new JsonData();
            // With float values, each entry is converted to double; values of any other type are
            // passed to the JsonData constructor unchanged.
            var isTypeFloat = typeof(T) == typeof(float);
            foreach (var pair in map)
                jsonMap[pair.Key] = isTypeFloat
                    ? new JsonData(Convert.ToDouble(pair.Value))
                    : new JsonData(pair.Value);
            m_Data[paramName] = jsonMap;
        }

        public void AppendParam<T>(int paramIndex, IDictionary<string, T> map) {
            if (IsParamIndexNotValid(paramIndex)) return;
            AppendParam(m_Param[paramIndex], map);
        }

        /// <summary>
        /// Only strings are wrapped in quotes; every other value is written with ToString.
        /// </summary>
        private string TypeString(object typeValue) {
            if (typeValue is string) return $"\"{typeValue}\"";
            return typeValue.ToString();
        }
    }
}
