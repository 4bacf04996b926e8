// Stands in for UnityEditor.EditorGUILayout / EditorGUI / EditorGUIUtility / EditorStyles: the
// editor's IMGUI controls, drawn through the IMGUI recording of stubs/UnityEngine (GUILayout and
// IMGUIRecorder), so the host sees them on its screen and answers them like any field: a field takes
// the value the host typed for the label drawn before it. Enum fields are popups of the enum's names
// (flags: the names joined by commas, typed); a help box is a line that starts with its message type.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEditor
{
    public static partial class EditorGUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayout.BeginHorizontal(options); }
        public static void EndHorizontal() { GUILayout.EndHorizontal(); }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return GUILayout.BeginScrollView(scrollPosition, options);
        }

        public static void EndScrollView() { GUILayout.EndScrollView(); }

        public static void LabelField(string label, params GUILayoutOption[] options) { GUILayout.Label(label, options); }
        public static void LabelField(string label, GUIStyle style, params GUILayoutOption[] options) { GUILayout.Label(label, style, options); }
        public static void LabelField(GUIContent label, params GUILayoutOption[] options) { GUILayout.Label(label, options); }
        public static void PrefixLabel(string label) { GUILayout.Label(label); }

        public static void HelpBox(string message, MessageType type)
        {
            IMGUIRecorder.Line("HelpBox", type == MessageType.None ? message : type + ": " + message);
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUILayout.TextField(text ?? "", options);
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return GUILayout.TextArea(text ?? "", options);
        }

        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return GUILayout.TextArea(text ?? "", style, options);
        }

        /// <summary>
        /// A number the host typed; other text keeps the value.
        /// </summary>
        public static int IntField(int value, params GUILayoutOption[] options)
        {
            return IMGUIRecorder.IntField(null, value);
        }

        public static bool Toggle(bool value, params GUILayoutOption[] options)
        {
            return GUILayout.Toggle(value, "", options);
        }

        /// <summary>
        /// A popup of the enum's names.
        /// </summary>
        public static Enum EnumPopup(Enum selected, params GUILayoutOption[] options)
        {
            var names = Enum.GetNames(selected.GetType());
            var index = IMGUIRecorder.Popup(null, Array.IndexOf(names, selected.ToString()), names);
            return index >= 0 ? (Enum)Enum.Parse(selected.GetType(), names[index]) : selected;
        }

        /// <summary>
        /// Flag names separated by commas ("Development, AllowDebugging"); unknown text keeps the
        /// value.
        /// </summary>
        public static Enum EnumFlagsField(Enum enumValue, params GUILayoutOption[] options)
        {
            var text = GUILayout.TextField(enumValue.ToString(), options);
            return Enum.TryParse(enumValue.GetType(), text, true, out var value) ? (Enum)value : enumValue;
        }

        public static int Popup(int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options)
        {
            return IMGUIRecorder.Popup(null, selectedIndex, displayedOptions);
        }

        public partial class HorizontalScope : IDisposable
        {
            public HorizontalScope(params GUILayoutOption[] options) { GUILayout.BeginHorizontal(options); }
            public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { GUILayout.BeginHorizontal(style, options); }
            public void Dispose() { GUILayout.EndHorizontal(); }
        }

        public partial class VerticalScope : IDisposable
        {
            public VerticalScope(params GUILayoutOption[] options) { GUILayout.BeginVertical(options); }
            public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { GUILayout.BeginVertical(style, options); }
            public void Dispose() { GUILayout.EndVertical(); }
        }
    }

    public static partial class EditorGUI
    {
        private static readonly Stack<bool> EnabledStack = new Stack<bool>();

        public static int indentLevel { get; set; }

        /// <summary>
        /// Controls drawn until the matching EndDisabledGroup are greyed out and don't react.
        /// </summary>
        public static void BeginDisabledGroup(bool disabled)
        {
            EnabledStack.Push(GUI.enabled);
            GUI.enabled = GUI.enabled && !disabled;
        }

        public static void EndDisabledGroup()
        {
            GUI.enabled = EnabledStack.Count > 0 ? EnabledStack.Pop() : true;
        }

        /// <summary>
        /// A coloured rectangle has no text to record.
        /// </summary>
        public static void DrawRect(Rect rect, Color color) { }

        public partial struct DisabledScope : IDisposable
        {
            private readonly bool _begun;

            public DisabledScope(bool disabled)
            {
                BeginDisabledGroup(disabled);
                _begun = true;
            }

            public void Dispose()
            {
                if (_begun) EndDisabledGroup();
            }
        }
    }

    public static partial class EditorGUIUtility
    {
        /// <summary>
        /// The light editor skin.
        /// </summary>
        public static bool isProSkin { get { return false; } }

        /// <summary>
        /// A built-in icon: its name as the text and an image of that name.
        /// </summary>
        public static GUIContent IconContent(string name)
        {
            return new GUIContent(name, new Texture2D(16, 16) { name = name });
        }

        /// <summary>
        /// There is no mouse cursor to change.
        /// </summary>
        public static void AddCursorRect(Rect position, MouseCursor mouse) { }
    }

    public enum MouseCursor
    {
        Link = 4,
    }

    public static partial class EditorStyles
    {
        public static readonly GUIStyle label = new GUIStyle { name = "label" };
        public static readonly GUIStyle boldLabel = new GUIStyle(label) { name = "boldLabel", fontStyle = FontStyle.Bold };
        public static readonly GUIStyle miniLabel = new GUIStyle(label) { name = "miniLabel", fontSize = 9 };
        public static readonly GUIStyle centeredGreyMiniLabel = new GUIStyle(miniLabel) { name = "centeredGreyMiniLabel", alignment = TextAnchor.MiddleCenter };
        public static readonly GUIStyle helpBox = new GUIStyle { name = "helpBox" };
        public static readonly GUIStyle foldout = new GUIStyle { name = "foldout" };
        public static readonly GUIStyle textField = new GUIStyle { name = "textField" };
        public static readonly GUIStyle textArea = new GUIStyle(textField) { name = "textArea", wordWrap = true };
    }
}
