// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin,
// GUILayoutOption, GUIUtility, GUILayoutUtility, Event): nothing is rendered; each pass records
// what it drew (IMGUIRecorder) so the host can print the screen, and buttons/fields answer with
// the clicks and values the host queued.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The recording of the IMGUI pass (stand-in only; the UnityEditor stand-in records here too).</summary>
    public static partial class IMGUIRecorder
    {
        private static List<string> s_Current = new List<string>();
        private static List<string> s_Last = new List<string>();
        private static readonly List<string> s_QueuedClicks = new List<string>();
        private static readonly List<string> s_PassClicks = new List<string>();
        private static readonly Dictionary<string, string> s_Typed = new Dictionary<string, string>();
        private static string s_LastLabel;
        private static bool s_InPass;

        public static IReadOnlyList<string> LastScreen => s_Last;

        public static void QueueClick(string label) { lock (s_QueuedClicks) s_QueuedClicks.Add(label ?? ""); }

        public static void TypeValue(string label, string value) { lock (s_Typed) s_Typed[label ?? ""] = value ?? ""; }

        internal static void Reset()
        {
            s_Current = new List<string>();
            s_Last = new List<string>();
            lock (s_QueuedClicks) s_QueuedClicks.Clear();
            s_PassClicks.Clear();
            lock (s_Typed) s_Typed.Clear();
            s_LastLabel = null;
            s_InPass = false;
        }

        internal static void BeginPass()
        {
            s_Current = new List<string>();
            s_LastLabel = null;
            s_PassClicks.Clear();
            lock (s_QueuedClicks) { s_PassClicks.AddRange(s_QueuedClicks); s_QueuedClicks.Clear(); }
            s_InPass = true;
            Event.current = new Event { type = EventType.Layout };
        }

        internal static void EndPass()
        {
            s_InPass = false;
            s_Last = s_Current;
            s_PassClicks.Clear();
        }

        /// <summary>Records a line as drawn, e.g. Line("Window", title).</summary>
        public static void Line(string kind, string text)
        {
            s_Current.Add("[" + kind + "] " + (text ?? ""));
        }

        /// <summary>Records a label; it names the field drawn after it.</summary>
        public static void Label(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Line("Label", text);
            s_LastLabel = text;
        }

        public static void Box(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Line("Box", text);
            s_LastLabel = text;
        }

        /// <summary>Records a button; true when the host clicked this label for this pass.</summary>
        public static bool Button(string label)
        {
            Line("Button", label);
            return TakeClick(label);
        }

        /// <summary>Consumes a queued click on the label (this pass's clicks, then clicks not yet passed on).</summary>
        public static bool TakeClick(string label)
        {
            label = label ?? "";
            int i = s_PassClicks.FindIndex(c => Matches(c, label));
            if (i >= 0) { s_PassClicks.RemoveAt(i); return true; }
            if (s_InPass) return false;
            lock (s_QueuedClicks)
            {
                i = s_QueuedClicks.FindIndex(c => Matches(c, label));
                if (i >= 0) { s_QueuedClicks.RemoveAt(i); return true; }
            }
            return false;
        }

        private static bool Matches(string queued, string label) => string.Equals(queued.Trim(), label.Trim(), StringComparison.Ordinal);

        /// <summary>Consumes a typed value for the label (or the label drawn just before), if the host typed one.</summary>
        public static bool TakeTyped(string label, out string value)
        {
            lock (s_Typed)
            {
                foreach (var key in new[] { label, s_LastLabel })
                {
                    if (string.IsNullOrEmpty(key)) continue;
                    var k = s_Typed.Keys.FirstOrDefault(x => Matches(x, key));
                    if (k == null) continue;
                    value = s_Typed[k];
                    s_Typed.Remove(k);
                    return true;
                }
            }
            value = null;
            return false;
        }

        private static string Name(string label) => string.IsNullOrEmpty(label) ? s_LastLabel ?? "" : label;

        /// <summary>A text field: returns the host's typed value for its label, else the value passed in.</summary>
        public static string Field(string label, string value)
        {
            string name = Name(label);
            if (TakeTyped(label, out var typed)) value = typed;
            Line("Field", name + " = " + value);
            if (!string.IsNullOrEmpty(label)) s_LastLabel = label;
            return value;
        }

        public static int IntField(string label, int value)
        {
            var s = Field(label, value.ToString(CultureInfo.InvariantCulture));
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : value;
        }

        /// <summary>A toggle: a click on its label flips it; a typed true/false/on/off/1/0 sets it.</summary>
        public static bool Toggle(string label, bool value)
        {
            string name = Name(label);
            if (TakeTyped(label, out var typed))
            {
                var t = typed.Trim().ToLowerInvariant();
                value = t == "true" || t == "on" || t == "1" || t == "yes";
            }
            if (TakeClick(name)) value = !value;
            Line("Toggle", name + " = " + (value ? "on" : "off"));
            if (!string.IsNullOrEmpty(label)) s_LastLabel = label;
            return value;
        }

        /// <summary>A choice among options: the host types the option's text (or its index), or clicks it.</summary>
        public static int Popup(string label, int selected, string[] options)
        {
            string name = Name(label);
            options = options ?? Array.Empty<string>();
            if (TakeTyped(label, out var typed))
            {
                int idx = Array.FindIndex(options, o => Matches(o, typed));
                if (idx >= 0) selected = idx;
                else if (int.TryParse(typed, out var n) && n >= 0 && n < options.Length) selected = n;
            }
            string shown = selected >= 0 && selected < options.Length ? options[selected] : "";
            Line("Popup", name + " = " + shown + " {" + string.Join(", ", options) + "}");
            if (!string.IsNullOrEmpty(label)) s_LastLabel = label;
            return selected;
        }
    }

    public enum EventType { Repaint = 7, Layout = 8 }

    public sealed partial class Event
    {
        public static Event current { get; set; } = new Event { type = EventType.Layout };
        public EventType type { get; set; }
        public int button { get; set; }
    }

    public partial class GUIContent
    {
        /// <summary>
        /// Builds a new empty content on each read, unlike Unity, where GUIContent.none is one
        /// shared instance.
        /// </summary>
        public static GUIContent none => new GUIContent("");
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }

        public GUIContent(string text) : this(text, null, "") { }
        public GUIContent(string text, Texture image) : this(text, image, "") { }
        public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }

        /// <summary>What the recording shows for this content: its text, else its tooltip, else its image's name.</summary>
        internal string Shown => !string.IsNullOrEmpty(text) ? text.Trim() : !string.IsNullOrEmpty(tooltip) ? tooltip : image != null ? "<" + image.name + ">" : "";
    }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public partial class GUIStyle
    {
        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public RectOffset margin { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; }
        /// <summary>
        /// In this stub the line height is estimated from fontSize: 1.2 times the size, or 16 when
        /// the size is 0. Unity takes the line height from the style's font.
        /// </summary>
        public float lineHeight => fontSize > 0 ? fontSize * 1.2f : 16f;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
            margin = Copy(other.margin); padding = Copy(other.padding);
            fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
        }

        private static GUIStyleState Copy(GUIStyleState s) => s == null ? new GUIStyleState() : new GUIStyleState { textColor = s.textColor };

        private static RectOffset Copy(RectOffset r) => r == null ? new RectOffset() : new RectOffset(r.left, r.right, r.top, r.bottom);

        public static implicit operator GUIStyle(string str) => GUI.skin.FindStyle(str) ?? new GUIStyle { name = str };

        public Vector2 CalcSize(GUIContent content)
        {
            string t = content?.text ?? "";
            // Width is estimated as 0.6 of the font size per character (12 when fontSize is 0),
            // plus horizontal padding. For example, "OK" at size 10 gives 2 × 10 × 0.6 = 12 plus
            // padding. Unity instead measures the glyphs of the style's font.
            float w = t.Length * (fontSize > 0 ? fontSize : 12) * 0.6f + padding.horizontal;
            return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : lineHeight + padding.vertical);
        }

        public override string ToString() => name;
    }

    public sealed partial class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle { name = "horizontalscrollbar" };
        public GUIStyle horizontalScrollbarThumb { get; set; } = new GUIStyle { name = "horizontalscrollbarthumb" };
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { name = "verticalscrollbar" };
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle { name = "verticalscrollbarthumb" };

        private IEnumerable<GUIStyle> All() => new[] { box, label, button, horizontalScrollbar, horizontalScrollbarThumb, verticalScrollbar, verticalScrollbarThumb };

        /// <summary>
        /// Only the seven styles listed in All can be found here. Unity's skin also holds
        /// textField, toggle, window and other built-in styles plus customStyles, so this stub
        /// gives null for names Unity would find.
        /// </summary>
        public GUIStyle FindStyle(string styleName) => All().FirstOrDefault(s => s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>A layout option: nothing is laid out here, so it carries no value.</summary>
    public sealed partial class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public partial class ExitGUIException : Exception
    {
        public ExitGUIException() { }
        internal ExitGUIException(string message) : base(message) { }
    }

    public partial class GUIUtility
    {
        /// <summary>Ends the running GUI pass at once, as Unity does.</summary>
        public static void ExitGUI() => throw new ExitGUIException();
    }

    public partial class GUILayoutUtility
    {
        public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            var size = (style ?? new GUIStyle()).CalcSize(content);
            // Always placed at 0,0 with the estimated size and with the options ignored, unlike
            // Unity, which returns the rectangle the layout reserved for the control.
            return new Rect(0, 0, size.x, size.y);
        }
    }

    public partial class GUI
    {
        private static GUISkin s_Skin;

        public static GUISkin skin { get => s_Skin ?? (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); set => s_Skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }

        internal static void ResetState()
        {
            color = backgroundColor = Color.white;
            enabled = true;
            changed = false;
        }

        internal static bool Clicked(string label)
        {
            bool clicked = IMGUIRecorder.Button(label);
            if (!enabled) return false;
            if (clicked) changed = true;
            return clicked;
        }

        /// <summary>
        /// The rectangle and style are ignored and only the text is recorded, whereas Unity draws
        /// the label in that rectangle.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => IMGUIRecorder.Label(text);
        public static void Box(Rect position, string text) => IMGUIRecorder.Box(text);
        public static void Box(Rect position, string text, GUIStyle style) => IMGUIRecorder.Box(text);
        public static bool Button(Rect position, string text, GUIStyle style) => Clicked(text);
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => Clicked(content?.Shown);
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which moves keyboard focus to the named
        /// control.
        /// </summary>
        public static void FocusControl(string name) { }

        /// <summary>
        /// Hands back the position unchanged because nothing scrolls here, whereas Unity returns
        /// the position after the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
        public static void EndScrollView() { }

        internal static string Field(string label, string text)
        {
            var v = IMGUIRecorder.Field(label, text);
            if (!enabled) return text;
            if (v != text) changed = true;
            return v;
        }

        internal static bool ToggleField(string label, bool value)
        {
            var v = IMGUIRecorder.Toggle(label, value);
            if (!enabled) return value;
            if (v != value) changed = true;
            return v;
        }
    }

    public partial class GUILayout
    {
        /// <summary>
        /// Each option is created empty, so sizes and expand flags have no effect here. In Unity
        /// the option carries its value into the layout.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();

        public static void Label(string text, params GUILayoutOption[] options) => IMGUIRecorder.Label(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => IMGUIRecorder.Label(text);
        public static void Label(GUIContent content, params GUILayoutOption[] options) => IMGUIRecorder.Label(content?.Shown);
        public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => IMGUIRecorder.Label(content?.Shown);
        /// <summary>
        /// Records nothing, unlike Unity, which draws the texture.
        /// </summary>
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Clicked(text);
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Clicked(text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Clicked(content?.Shown);
        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Clicked(content?.Shown);
        public static bool Button(Texture image, params GUILayoutOption[] options) => GUI.Clicked(image != null ? "<" + image.name + ">" : "");
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(null, text);
        /// <summary>
        /// maxLength is ignored here, whereas Unity keeps the entered text to at most that many
        /// characters.
        /// </summary>
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.Field(null, text);
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Field(null, text);
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) => GUI.Field(null, text);
        public static string TextArea(string text, params GUILayoutOption[] options) => GUI.Field(null, text);
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Field(null, text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.ToggleField(text, value);
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => GUI.ToggleField(text, value);
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) => GUI.ToggleField(content?.Shown, value);
        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.ToggleField(content?.Shown, value);
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginHorizontal(string text, GUIStyle style, params GUILayoutOption[] options) => IMGUIRecorder.Box(text);
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void BeginVertical(string text, GUIStyle style, params GUILayoutOption[] options) => IMGUIRecorder.Box(text);
        public static void EndVertical() { }
        /// <summary>
        /// As with GUI.BeginScrollView, the position comes back unchanged instead of following the
        /// user's scrolling as in Unity.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }

        public partial class HorizontalScope : IDisposable
        {
            public HorizontalScope(params GUILayoutOption[] options) { }
            public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }

        public partial class VerticalScope : IDisposable
        {
            public VerticalScope(params GUILayoutOption[] options) { }
            public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }
    }
}
