/*
 * Property attributes that say how an editable property is drawn in an IMGUI inspector. Each one
 * reads the current value through the ReflectObj indexer by property name, shows a control, and
 * stores the control's result back through the same indexer on every draw. EditableProp.DrawProp
 * applies the shared enabled and read-only state and then calls the subclass's DrawPropFunc.
 * Method names given to the attributes as strings are looked up by reflection at draw time.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEditor;

namespace TTSDK.Tool
{
    /// <summary>
    /// Base for all editable-property attributes; when DisplayName is set, it replaces the property
    /// name as the label.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal abstract class EditableProp : Attribute
    {
        public bool ReadOnly { get; }
        public string DisplayName { get; }
        public string IsEnabledFunc { get; }
        public string IsHideFunc { get; }

        public EditableProp(string displayName = null, bool readOnly = false, string isEnabledFunc = null)
        {
            DisplayName = displayName;
            ReadOnly = readOnly;
            IsEnabledFunc = isEnabledFunc;
        }

        public void DrawProp<T>(ReflectObj<T> obj, string propName)
        {
            // IsEnabledFunc names a public parameterless method on the object's runtime type that
            // must return bool. When that method returns false, or the attribute is ReadOnly, the
            // control is still drawn but disabled.
            var isDisabled = !MiscUtils.IsNullOrEmpty(IsEnabledFunc) &&
                             !(bool)obj.OriginalObj.GetType().GetMethod(IsEnabledFunc).Invoke(obj.OriginalObj, null);
            using (var scope = new EditorGUI.DisabledScope(isDisabled || ReadOnly))
            {
                DrawPropFunc(obj, propName);
            }
        }


        protected abstract void DrawPropFunc<T>(ReflectObj<T> obj, string propName);
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class SingleLineTextFeildProp : EditableProp
    {
        public SingleLineTextFeildProp(string displayName = null, bool readOnly = false,
            string isEnabledFunc = null) : base(displayName, readOnly, isEnabledFunc)
        {
        }

        protected override void DrawPropFunc<T>(ReflectObj<T> obj, string propName)
        {
            obj[propName] = EditorGUILayout.TextField(obj[propName] as string);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class MutiLineTextFeildProp : EditableProp
    {
        /// <summary>
        /// Height of the text area in pixels, 100 unless given.
        /// </summary>
        public float Height { get; }

        public MutiLineTextFeildProp(string displayName = null, float height = 100, bool readOnly = false,
            string isEnabledFunc = null) : base(displayName, readOnly, isEnabledFunc)
        {
            Height = height;
        }

        protected override void DrawPropFunc<T>(ReflectObj<T> obj, string propName)
        {
            obj[propName] = EditorGUILayout.TextArea(obj[propName] as string, GUILayout.Height(Height));
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class TextFeildWithCommandProp : EditableProp
    {
        public string ButtonName { get; }
        public string CommandFunc { get; }
        public string CanExcuteFunc { get; }

        public TextFeildWithCommandProp(string commandName, string buttonName, string displayName = null,
            string canExcuteFunc = null, bool readOnly = false, string isEnabledFunc = null) : base(displayName,
            readOnly, isEnabledFunc)
        {
            CommandFunc = commandName;
            ButtonName = buttonName;
            CanExcuteFunc = canExcuteFunc;
        }

        protected override void DrawPropFunc<T>(ReflectObj<T> obj, string propName)
        {
            using (new EditorGUILayout.HorizontalScope())

            {
                // The text field stretches to fill the row, so the button sits at its right edge.
                obj[propName] = EditorGUILayout.TextField(obj[propName] as string, GUILayout.ExpandWidth(true));
                GUILayout.FlexibleSpace();
                // Without CanExcuteFunc the button is always clickable. Otherwise that method,
                // looked up on the declared type T rather than the runtime type, must return true
                // to enable it. CommandFunc is invoked with no arguments on click.
                if (MiscUtils.IsNullOrEmpty(CanExcuteFunc))
                {
                    if (GUILayout.Button(ButtonName))
                    {
                        (typeof(T).GetMethod(CommandFunc)).Invoke(obj.OriginalObj, null);
                    }
                }
                else
                {
                    using (new EditorGUI.DisabledScope(!(bool)(typeof(T).GetMethod(CanExcuteFunc)).Invoke(obj.OriginalObj, null)))
                    {
                        if (GUILayout.Button(ButtonName))
                        {
                            (typeof(T).GetMethod(CommandFunc)).Invoke(obj.OriginalObj, null);
                        }
                    }
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class PathProp : EditableProp
    {
        internal enum EPathType
        {
            File,
            Directory
        }

        public string Title { get; }
        public string FilterFunc { get; }

        public EPathType PathType { get; }

        public PathProp(EPathType type, string title, string filterFunc , string displayName = null, 
            bool readOnly = false, string isEnabledFunc = null) : base(displayName, readOnly, isEnabledFunc)
        {
            Title = title;
            FilterFunc = filterFunc;
            PathType = type;
        }

        protected override void DrawPropFunc<T>(ReflectObj<T> obj, string propName)
        {
            using (new EditorGUILayout.HorizontalScope())
            {
                obj[propName] = EditorGUILayout.TextField(obj[propName] as string);
                if (GUILayout.Button("...", GUILayout.Width(20), GUILayout.Height(20)))
                {
                    // FilterFunc, when set, names a method on T that returns the filter string.
                    var filter = "";
                    if (!string.IsNullOrEmpty(FilterFunc))
                    {
                        filter = (string)(typeof(T).GetMethod(FilterFunc)).Invoke(obj.OriginalObj, null);
                    }
                    string path;
                    // For files the filter is passed as the extension to OpenFilePanel; for
                    // directories it is passed as the default folder name to SaveFolderPanel.
                    if (PathType == EPathType.File)
                    {
                        path = EditorUtility.OpenFilePanel(Title, obj[propName] as string, filter);
                    }
                    else
                    {
                        path = EditorUtility.SaveFolderPanel(Title, obj[propName] as string, filter);
                    }
                    // A cancelled dialog returns an empty path, which leaves the stored value
                    // unchanged.
                    if(!MiscUtils.IsNullOrEmpty(path))
                        obj[propName] = path;
                }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal class EnumProp : EditableProp
    {
        public string Options { get; }

        public EnumProp(string options, string displayName = null, bool readOnly = false, string isEnabledFunc = null) : base(
            displayName, readOnly, isEnabledFunc)
        {
            Options = options;
        }

        protected override void DrawPropFunc<T>(ReflectObj<T> obj, string propName)
        {
            // The property value must unbox to int. Options lists the choices separated by
            // semicolons, so "Low;Medium;High" shows three entries with indices 0 to 2.
            obj[propName] = EditorGUILayout.Popup((int)obj[propName], Options.Split(';'));
        }
    }
}
