/*
 * Wraps an object so a settings screen can list, read and write only the public properties marked
 * with the EditableProp attribute, addressed by property name. The constructor scans the type once
 * and caches each marked property's PropertyInfo and attribute in dictionaries keyed by name. The
 * indexer and GetAttr then look up these caches, so any name not found in the scan throws
 * KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TTSDK.Tool
{
    internal class ReflectObj<T>
    {
        private T _inst;

        public T OriginalObj
        {
            get { return this._inst; }
        }

        private List<string> _editablePropNames = new List<string>();
        private Dictionary<string, PropertyInfo> _propInfos = new Dictionary<string, PropertyInfo>();
        private Dictionary<string, EditableProp> _propAttr = new Dictionary<string, EditableProp>();

        public ReflectObj(T inst)
        {
            this._inst = inst;
            var infos = inst.GetType().GetProperties();
            foreach (var info in infos)
            {
                // Only attributes declared directly on the property are seen (inherit is false);
                // if several EditableProp attributes match, the first one is used.
                var customAttributes = info.GetCustomAttributes(false).Where(x => x is EditableProp);
                if (MiscUtils.IsNullOrEmpty(customAttributes))
                {
                    continue;
                }

                var prop = customAttributes.ElementAt(0) as EditableProp;
                if (prop != null)
                {
                    this._propInfos.Add(info.Name, info);
                    this._propAttr.Add(info.Name, prop);

                    // Names are kept in the order reflection returned the properties, which is the
                    // order callers will see.
                    this._editablePropNames.Add(info.Name);
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that adds or removes names changes what
        /// later users of this object see.
        /// </summary>
        public List<string> EditablePropNames
        {
            get { return this._editablePropNames; }
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped instance; a value of the wrong type for the
        /// property makes PropertyInfo.SetValue throw.
        /// </summary>
        public object this[string name]
        {
            get { return this.GetValue(name); }
            set { this.SetValue(name, value); }
        }

        public EditableProp GetAttr(string propName)
        {
            return this._propAttr[propName];
        }

        private object GetValue(string name)
        {
            return this._propInfos[name].GetValue(this._inst);
        }

        private void SetValue(string name, object value)
        {
            this._propInfos[name].SetValue(this._inst, value);
        }
    }
}
