/*
 * Builds the JSON argument object for one named native call. The constructor fixes the method name
 * and the list of allowed parameter names; each AppendParam overload checks a name against that
 * list, or an index against its length, logs an error and skips the value when the check fails,
 * and otherwise stores the value in Data under that name. Index overloads resolve the name and
 * delegate to the name overloads, so both checks run. Lists become a JSON array, dictionaries a
 * nested object, and null or empty collections a null entry.
 */
using System.Collections.Generic;
using System.Text;

namespace TTSDK
{
    internal class TTNativeMethod
    {
        /// <summary>
        /// Accumulated arguments; every key written here has passed the name check, so it is one of
        /// the names in m_Param.
        /// </summary>
        protected JsonData m_Data;
        protected string m_Method;
        /// <summary>
        /// Allowed parameter names in positional order; index overloads look their name up here.
        /// </summary>
        protected string[] m_Param;

        public JsonData Data
        {
            get => m_Data;
        }

        public string Method
        {
            get => m_Method;
        }

        /// <summary>
        /// An index at or past the end gives an empty string, e.g. index 2 when two names were
        /// given.
        /// </summary>
        public string Param(int index)
        {
            if (m_Param != null && index < m_Param.Length)
                return m_Param[index];
            return "";
        }

        public TTNativeMethod(string methodName, params string[] param)
        {
            m_Method = methodName;
            // The names are copied into a new array, so the allowed set is fixed at construction.
            m_Param = new string[param.Length];
            for (var i = 0; i < param.Length; i++)
            {
                m_Param[i] = param[i];
            }

            m_Data = new JsonData();
        }

        /// <summary>
        /// Returns true and logs when the index has no name; with two names, index 1 passes and
        /// index 2 fails.
        /// </summary>
        protected bool IsParamIndexNotValid(int paramIndex)
        {
            if (m_Param != null && m_Param.Length > paramIndex)
                return false;
            TTSDKLog.Error("ParamIndex not valid: " + paramIndex + " when calling to " + m_Method);
            return true;
        }


        /// <summary>
        /// Case-sensitive linear search; the first match ends it, so a repeated name in the list
        /// makes no difference.
        /// </summary>
        protected bool IsParamNameNotValid(string paramName)
        {
            for (var i = 0; i < m_Param.Length; i++)
            {
                if (m_Param[i].Equals(paramName))
                {
                    return false;
                }
            }

            TTSDKLog.Error("ParamName not valid: " + paramName + " when calling to " + m_Method);
            return true;
        }

        /// <summary>
        /// Empties the collected arguments but keeps the method name and allowed names, so the
        /// object can be filled again for another call.
        /// </summary>
        public void ClearAllParams()
        {
            if (m_Data == null)
                m_Data = new JsonData();
            else
                m_Data.Clear();
        }

        public void AppendParam(string paramName, string str)
        {
            if (IsParamNameNotValid(paramName))
                return;
            m_Data[paramName] = str;
        }

        /// <summary>
        /// The index is checked here, then the name overload checks the resolved name before
        /// storing.
        /// </summary>
        public void AppendParam(int paramIndex, string str)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], str);
        }

        public void AppendParam(string paramName, bool b)
        {
            if (IsParamNameNotValid(paramName))
                return;
            m_Data[paramName] = b;
        }

        public void AppendParam(int paramIndex, bool b)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], b);
        }

        public void AppendParam(string paramName, int intVal)
        {
            if (IsParamNameNotValid(paramName))
                return;
            m_Data[paramName] = intVal;
        }

        public void AppendParam(int paramIndex, int intVal)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], intVal);
        }

        public void AppendParam(string paramName, long longVal)
        {
            if (IsParamNameNotValid(paramName))
                return;
            m_Data[paramName] = longVal;
        }

        public void AppendParam(int paramIndex, long longVal)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], longVal);
        }

        public void AppendParam(string paramName, float floatVal)
        {
            if (IsParamNameNotValid(paramName))
                return;
            // Stored as a double, so 0.1f arrives as about 0.10000000149 rather than 0.1.
            m_Data[paramName] = System.Convert.ToDouble(floatVal);
        }

        public void AppendParam(int paramIndex, float floatVal)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], floatVal);
        }

        public void AppendParam(string paramName, double doubleVal)
        {
            if (IsParamNameNotValid(paramName))
                return;
            m_Data[paramName] = doubleVal;
        }

        public void AppendParam(int paramIndex, double doubleVal)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], doubleVal);
        }

        public void AppendParam<T>(string paramName, IList<T> lst)
        {
            if (IsParamNameNotValid(paramName))
                return;
            // Null or empty lists still write an explicit null entry under the name instead of
            // skipping it.
            if (lst == null || lst.Count == 0)
            {
                m_Data[paramName] = null;
                return;
            }

            StringBuilder sb = new StringBuilder("[");
            if (lst.Count > 0)
            {
                // The first element is written without a comma; each later one is prefixed with
                // one.
                sb.Append(TypeString(lst[0]));
            }

            for (var i = 1; i < lst.Count; i++)
            {
                sb.Append(",");
                sb.Append(TypeString(lst[i]));
            }

            sb.Append("]");
            // The built text is parsed back into a JsonData array; e.g. {"a","b"} becomes
            // ["a","b"] and {1,2} becomes [1,2].
            m_Data[paramName] = JsonMapper.ToObject(sb.ToString());
        }

        public void AppendParam<T>(int paramIndex, IList<T> lst)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], lst);
        }

        public void AppendParam(string paramName, JsonData json)
        {
            if (IsParamNameNotValid(paramName))
                return;

            m_Data[paramName] = json;
        }

        public void AppendParam(int paramIndex, JsonData json)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], json);
        }

        public void AppendParam<T>(string paramName, IDictionary<string, T> map)
        {
            if (IsParamNameNotValid(paramName))
                return;
            if (map == null || map.Count == 0)
            {
                m_Data[paramName] = null;
                return;
            }

            var jsonObject = new JsonData();
            // Float values are widened to double before wrapping; other values go to the JsonData
            // constructor as they are.
            var isFloat = typeof(T) == typeof(float);
            foreach (var pair in map)
            {
                jsonObject[pair.Key] =
                    isFloat ? new JsonData(System.Convert.ToDouble(pair.Value)) : new JsonData(pair.Value);
            }

            m_Data[paramName] = jsonObject;
        }

        public void AppendParam<T>(int paramIndex, IDictionary<string, T> map)
        {
            if (IsParamIndexNotValid(paramIndex))
                return;

            AppendParam(m_Param[paramIndex], map);
        }

        /// <summary>
        /// Strings are wrapped in double quotes and other values use ToString, e.g. "x" gives "x"
        /// with quotes and 3 gives 3.
        /// </summary>
        private string TypeString(object typeValue)
        {
            if (typeValue is string)
            {
                return string.Format("\"{0}\"", typeValue);
            }
            else
            {
                return typeValue.ToString();
            }
        }
    }
}
