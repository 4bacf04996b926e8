/*
 * Shared IMGUI helpers for the tool window: colours and GUIStyles, path fields with a browse
 * button, a link-style button, splitter lines, a property inspector and a tab view. The Button,
 * TextFeild and Border option scopes swap static GUILayoutOption arrays, which the path fields and
 * the inspector's outer border read, and restore the previous arrays on dispose. PropertyInspector
 * draws the EditableProp-marked properties of one object through ReflectObj and, when the object
 * implements IPropChecker, shows each property's validation message under it. TabView draws a
 * column of tab headers with the selected Tab's content beside it.
 */
using System;
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace TTSDK.Tool
{
    internal static class StarkUI
    {
        /// <summary>
        /// Current layout options, null until a scope sets them, and changed only through
        /// MyLayoutOption.
        /// </summary>
        static GUILayoutOption[] _buttonOptions;
        static GUILayoutOption[] _textFieldOptions;
        static GUILayoutOption[] _borderOptions;
        
        /// <summary>
        /// Use in a using block: the options apply until dispose restores the previous array, so
        /// nested scopes unwind in reverse order.
        /// </summary>
        public static IDisposable ButtonOptions(params GUILayoutOption[] opts) => new MyLayoutOption(OptType.Button, opts);
        public static IDisposable TextFeildOptions(params GUILayoutOption[] opts) => new MyLayoutOption(OptType.TextFeild, opts);

        public static IDisposable BorderOptions(params GUILayoutOption[] opts) => new MyLayoutOption(OptType.Border, opts);

        /// <summary>
        /// Colour channels run from 0 to 255 and are divided by 255, while alpha is already 0 to 1
        /// and passed through unchanged.
        /// </summary>
        public static Color GetColor(float r, float g, float b, float a = 1)
        {
            return new Color(r / 255, g / 255, b / 255, a);
        }

        /// <summary>
        /// 获取对应颜色值
        /// </summary>
        /// <returns></returns>
        public static Color GetColor(int value, float a = 1)
        {
            // Splits a 0xRRGGBB value byte by byte from the low end: 0x0078DA gives blue 218,
            // green 120 and red 0, the same colour as LinkStyle. Bits above the lowest 24 are
            // ignored, and alpha comes from the separate argument.
            float b = value & 0xff;
            value = value >> 8;
            float gColor = value & 0xff;
            value = value >> 8;
            float r = value & 0xff;
            return StarkUI.GetColor(r, gColor, b, a);
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="extension"></param>
        public static void FilePath(ref string path, string title, string extension)
        {
            using (new EditorGUILayout.HorizontalScope())
            {
                // The text field uses the options set by TextFeildOptions. A cancelled file dialog
                // returns empty, so the typed path is kept.
                path = EditorGUILayout.TextField(path, _textFieldOptions);
                if (GUILayout.Button("...", GUILayout.Width(20), GUILayout.Height(20)))
                {
                    string filePath = EditorUtility.OpenFilePanel(title, path, extension);
                    if(!MiscUtils.IsNullOrEmpty(filePath))
                        path = filePath;
                }
            }
        }

        /// <summary>
        /// 文件夹路径
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="title"></param>
        public static void DirPath(ref string dir, string title)
        {
            using (new EditorGUILayout.HorizontalScope())
            {
                dir = EditorGUILayout.TextField(dir, _textFieldOptions);
                if (GUILayout.Button("...", GUILayout.Width(20), GUILayout.Height(20)))
                {
                    // The folder dialog opens at the current value, and an empty result from
                    // cancelling keeps that value.
                    string selectedDir = EditorUtility.SaveFolderPanel(title, dir, "");
                    if(!MiscUtils.IsNullOrEmpty(selectedDir))
                        dir = selectedDir;
                }
            }
        }


        /// <summary>
        /// Base for the link and warning styles; it takes the editor label's text colour and adds a
        /// small left and top margin.
        /// </summary>
        private static readonly GUIStyle LabelStyle = new GUIStyle()
        {
            normal = {textColor = EditorStyles.label.normal.textColor},
            margin = {left = 8, top = 5}
        };

        /// <summary>
        /// Link text neither wraps nor stretches, so the rect that Link gets from GetRect fits the
        /// text and the underline matches its width.
        /// </summary>
        public static readonly GUIStyle LinkStyle = new GUIStyle(LabelStyle)
        {
            wordWrap = false,
            normal = {textColor = GetColor(0, 120, 218, 1)},
            stretchWidth = false
        };

        public static readonly GUIStyle MentionTextStyle = new GUIStyle(LabelStyle)
        {
            normal = {textColor = GetColor(255, 5, 5, 1)},
        };

        /// <summary>
        /// Built-in editor styles are taken by name with their spacing overridden; this border
        /// keeps one pixel of bottom padding.
        /// </summary>
        public static readonly GUIStyle BlackBorderStyle = new GUIStyle("Wizard Box")
        {
            padding = new RectOffset(0, 0, 0, 1),
            margin = new RectOffset(0, 0, 0, 0),
        };

        public static readonly GUIStyle TitleStyle = new GUIStyle(EditorStyles.boldLabel)
        {
            fontSize = 32,
            alignment = TextAnchor.MiddleCenter,
            margin = new RectOffset(0, 0, 10, 10),
        };

        public static readonly GUIStyle NoPaddingStyle = new GUIStyle()
        {
            padding = new RectOffset(0, 0, 0, 0),
        };

        public static readonly GUIStyle CenteredLabelStyle = new GUIStyle(EditorStyles.label)
        {
            margin = new RectOffset(0, 0, 0, 0),
            alignment = TextAnchor.MiddleCenter,
        };

        /// <summary>
        /// Style for the selected tab header, chosen by comparing against SeletedIndex in
        /// TabView.Draw.
        /// </summary>
        public static readonly GUIStyle SeletedStyle = new GUIStyle("InsertionMarker")
        {
            padding = new RectOffset(0, 0, 0, 0),
            margin = new RectOffset(0, 0, 0, 0),
        };

        /// <summary>
        /// Both splitter styles are drawn as a label with no text, so only the style's background
        /// shows, at the given thickness.
        /// </summary>
        public static readonly GUIStyle VerticalSpliterStyle =
            new GUIStyle("dockarea") {padding = new RectOffset(0, 0, 0, 0), margin = new RectOffset(0, 0, 0, 0)};

        public static readonly GUIStyle HorizontalSpliterStyle =
            new GUIStyle("dockarea") {padding = new RectOffset(0, 0, 0, 0), margin = new RectOffset(0, 0, 0, 0)};

        public static readonly GUIStyle BackgroundStyle = new GUIStyle("hostview")
        {
            padding = new RectOffset(0, 0, 0, 0),
            margin = new RectOffset(0, 0, 0, 0),
        };

        /// <summary>
        /// 0x202020 gives 32 for each channel, a dark grey.
        /// </summary>
        public static Color LineColor = StarkUI.GetColor(0x202020, 1f);
        public static Color CellColor = StarkUI.GetColor(25, 112, 160, 1);

        /// <summary>
        /// 展示对应属性的面板
        /// </summary>
        public class PropertyInspector<T>
        {
            /// <summary>
            /// Inactive names are kept in a set, so marking one inactive twice, or activating one
            /// that is already active, changes nothing. DrawPropPannel skips every name in the set.
            /// </summary>
            public void SetActive(string propName, bool isActive)
            {
                if (!isActive)
                {
                    _inActivyProps.Add(propName);
                }
                else
                {
                    _inActivyProps.Remove(propName);
                }
            }

            public T InspectObj
            {
                get => _obj;
                // Replacing the inspected object rebuilds the ReflectObj wrapper, so EditableObj
                // reads and writes the new object.
                set
                {
                    _obj = value;
                    _reflectObj = new ReflectObj<T>(_obj);
                }
            }

            /// <summary>
            /// 访问编墼属性的对象，访问编译属性key为属性名，需要属性有特性EditableProp才可见
            /// </summary>
            public ReflectObj<T> EditableObj => _reflectObj;

            /// <summary>
            /// 非激活的属性，不会被绘制
            /// </summary>
            private HashSet<string> _inActivyProps = new HashSet<string>();

            /// <summary>
            /// 绘制每个属性的Margin
            /// </summary>
            public RectOffset PropMargin { get; set; } = new RectOffset {bottom = 20, top = 20, left = 20, right = 20};

            /// <summary>
            /// 探视对应属性
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="useScrollView"></param>
            public PropertyInspector(T obj, bool useScrollView = false)
            {
                // A scroll view is used only when requested here, and its scroll position is kept
                // in sp between draws.
                _obj = obj;
                _reflectObj = new ReflectObj<T>(obj);
                _useScrollView = useScrollView;
            }

            private void DrawProp(string propName)
            {
                // Fetches the property's EditableProp through ReflectObj and hands it to the
                // overridable drawing steps.
                DrawProp(propName, _reflectObj.GetAttr(propName));
            }

            /// <summary>
            /// The label and the control sit on one row; subclasses can override the label, the
            /// value or the whole row.
            /// </summary>
            protected virtual void DrawProp(string propName, EditableProp attr)
            {
                using (new EditorGUILayout.HorizontalScope())
                {
                    DrawPrefix(propName, attr);
                    DrawValue(propName, attr);
                }
            }

            protected virtual void DrawPrefix(string propName, EditableProp attr)
            {
                // Falls back to the property name when DisplayName is null or empty.
                EditorGUILayout.PrefixLabel(MiscUtils.IsNullOrEmpty(attr.DisplayName) ? propName : attr.DisplayName);
            }

            protected virtual void DrawValue(string propName, EditableProp attr)
            {
                attr.DrawProp(_reflectObj, propName);
            }

            /// <summary>
            /// 检查所有属性
            /// </summary>
            public bool CheckAllProps(out string invalideReason)
            {
                // Objects that do not implement IPropChecker always pass with a null reason.
                // Otherwise every editable property is checked, inactive ones included, and all
                // failure reasons are joined one per line, so the text lists every failing
                // property rather than only the first.
                if (_obj is IPropChecker)
                {
                    var checker = _obj as IPropChecker;
                    var builder = new StringBuilder();
                    bool ret = true;
                    foreach (var attrPropName in _reflectObj.EditablePropNames)
                    {
                        string reason;
                        if (!checker.CheckProp(attrPropName, out reason))
                        {
                            builder.AppendLine(reason);
                            ret = false;
                        }
                    }

                    invalideReason = builder.ToString();
                    return ret;
                }
                else
                {
                    invalideReason = null;
                    return true;
                }
            }

            /// <summary>
            /// 绘制属性面板
            /// </summary>
            public void DrawPropPannel()
            {
                var checker = _obj as IPropChecker;
                // BeginScrollView and EndScrollView are gated on the same flag, so the two calls
                // stay paired.
                if (_useScrollView) sp = EditorGUILayout.BeginScrollView(sp);
                // The outer vertical box takes whatever options BorderOptions has set at draw
                // time.
                using (new EditorGUILayout.VerticalScope(StarkUI._borderOptions))
                {
                    foreach (var attrPropName in _reflectObj.EditablePropNames)
                    {
                        if (!_inActivyProps.Contains(attrPropName))
                        {
                            // Each property gets its own margin box built from PropMargin, which
                            // is read on every draw, so a change applies on the next repaint.
                            var labelStyle = new GUIStyle();
                            labelStyle.margin = PropMargin;
                            using (new EditorGUILayout.VerticalScope(labelStyle))
                            {
                                DrawProp(attrPropName);
                                if (checker != null)
                                {
                                    DrawPropCheck(checker, attrPropName);
                                }
                            }
                        }
                    }
                }

                if (_useScrollView) EditorGUILayout.EndScrollView();
            }

            protected virtual void DrawPropCheck(IPropChecker checker, string propName)
            {
                // The reason is shown only when the check fails, right-aligned in red. The check
                // runs again on each draw, so the message disappears once the value becomes valid.
                if (!checker.CheckProp(propName, out var reason))
                {
                    using (new EditorGUILayout.HorizontalScope())
                    {
                        GUILayout.FlexibleSpace();
                        GUILayout.TextField(reason, MentionTextStyle);
                    }
                }
            }

            private Vector2 sp;

            private ReflectObj<T> _reflectObj;
            private T _obj;
            private bool _useScrollView;
        }

        /// <summary>
        /// TabView 可以显示多个Tab.中间有分界线
        /// </summary>
        public class TabView
        {
            /// <summary>
            /// 当前选中的Tab索引
            /// </summary>
            public int SeletedIndex { get; set; } = 0;

            /// <summary>
            /// Width of the header column and height of each header, in pixels.
            /// </summary>
            public int HeaderWidth { get; set; } = 100;
            public int HeaderHeight { get; set; } = 40;

            /// <summary>
            /// Count and ElementAt are called on every draw, so the sequence is enumerated again
            /// each time. SeletedIndex must stay within the sequence, because ElementAt throws for
            /// an index past the end.
            /// </summary>
            private IEnumerable<Tab> _tabs;

            public TabView(IEnumerable<Tab> tabs)
            {
                _tabs = tabs;
            }

            public void Draw()
            {
                using (new EditorGUILayout.VerticalScope())
                {
                    StarkUI.DrawHorizontalLine();
                    using (new EditorGUILayout.HorizontalScope(BlackBorderStyle))
                    {
                        using (new EditorGUILayout.VerticalScope(BackgroundStyle, GUILayout.Width(HeaderWidth)))
                        {
                            // A header click only changes SeletedIndex; the content for the new
                            // index is drawn further down in the same pass.
                            for (int i = 0; i < _tabs.Count(); i++)
                            {
                                var tab = _tabs.ElementAt(i);
                                using (new EditorGUILayout.VerticalScope(BlackBorderStyle,
                                    GUILayout.Height(HeaderHeight)))
                                {
                                    using (new EditorGUILayout.VerticalScope(SeletedIndex == i ? SeletedStyle : NoPaddingStyle))
                                    {
                                        if (GUILayout.Button(tab.Name, CenteredLabelStyle,
                                            GUILayout.ExpandHeight(true), GUILayout.ExpandWidth(true)))
                                        {
                                            SeletedIndex = i;
                                        }   
                                    }
                                }
                            }

                            GUILayout.FlexibleSpace();
                        }

                        StarkUI.DrawVerticalLine();
                        using (new EditorGUILayout.VerticalScope())
                        {
                            // A tab whose DrawContent is null leaves the content area empty.
                            _tabs.ElementAt(SeletedIndex).DrawContent?.Invoke();
                        }
                    }
                }
            }
        }

        enum OptType
        {
            Button,
            TextFeild,
            Border
        }

        /// <summary>
        /// Saves the current array of its type when constructed and puts it back on Dispose, so
        /// nested scopes must be disposed in reverse order of creation for the right array to be
        /// restored.
        /// </summary>
        class MyLayoutOption : IDisposable
        {
            private GUILayoutOption[] _backup;

            private OptType _type;

            public MyLayoutOption(OptType type, params GUILayoutOption[] opts)
            {
                _type = type;
                switch (type)
                {
                    case OptType.Button:
                        _backup = _buttonOptions;
                        _buttonOptions = opts;
                        break;
                    case OptType.TextFeild:
                        _backup = _textFieldOptions;
                        _textFieldOptions = opts;
                        break;
                    case OptType.Border:
                        _backup = _borderOptions;
                        _borderOptions = opts;
                        break;
                }
            }

            public void Dispose()
            {
                switch (_type)
                {
                    case OptType.Button:
                        _buttonOptions = _backup;
                        break;
                    case OptType.TextFeild:
                        _textFieldOptions = _backup;
                        break;
                    case OptType.Border:
                        _borderOptions = _backup;
                        break;
                }
            }
        }

        /// <summary>
        /// 有下划线的链接式的Button, 只能使用Unity布局
        /// </summary>
        /// <param name="content"></param>
        /// <param name="style"></param>
        /// <param name="guiLayoutOption"></param>
        /// <returns></returns>
        public static bool Link(GUIContent content, GUIStyle style = null, params GUILayoutOption[] guiLayoutOption)
        {
            // Content equal to GUIContent.none returns false without drawing, so no rect is
            // reserved.
            if (GUIContent.none == content) return false;
            if (style == null) style = LinkStyle;
            var rect = GUILayoutUtility.GetRect(content, style, guiLayoutOption);
            // Draws a one-pixel underline just below the rect in LinkStyle's colour, even when
            // another style is passed, and shows the link cursor over the area.
            EditorGUI.DrawRect(new Rect(rect.xMin, rect.yMax, rect.width, 1), LinkStyle.normal.textColor);
            EditorGUIUtility.AddCursorRect(rect, MouseCursor.Link);
            return GUI.Button(rect, content, style);
        }

        public static void DrawHorizontalLine(float thickness = 1)
        {
            // An empty label with a fixed height and full width forms a horizontal rule;
            // DrawVerticalLine does the same with width and height swapped.
            GUILayout.Label("", HorizontalSpliterStyle, GUILayout.Height(thickness), GUILayout.ExpandWidth(true));
        }

        public static void DrawVerticalLine(float thickness = 1)
        {
            GUILayout.Label("", VerticalSpliterStyle, GUILayout.Width(thickness), GUILayout.ExpandHeight(true));
        }
    }

    /// <summary>
    /// Tab 标题、内容
    /// </summary>
    internal class Tab
    {
        /// <summary>
        /// Pairs a header label with the delegate that draws that tab's content.
        /// </summary>
        public Tab(string name, System.Action drawContent)
        {
            Name = name;
            DrawContent = drawContent;
        }

        public string Name { get; set; }
        public Action DrawContent { get; set; }
    }

    /// <summary>
    /// Pairs a display name with the action to run for it.
    /// </summary>
    internal class Command
    {
        public Command()
        {
        }

        public string CommandName { get; set; }
        public Action CommandFunc { get; set; }
    }
}
