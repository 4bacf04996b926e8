/*
 * Draws an immediate-mode mock interface every OnGUI pass. It can show a one-time editor tip, a
 * placeholder over the menu button area, registered mock elements, and a scrollable panel of
 * labelled choice buttons. Show fills a label-to-action map, and a click hides the panel before
 * running the chosen action. The Task overload turns the click into the task's string result.
 * Behind all of this sits a lazily created full-screen overlay canvas. It is switched on only
 * while panel entries exist or a visible element asks for a background. Elements are staged on add
 * and merged at the start of the next draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.Utils.Mock;
using UnityEngine;
using UnityEngine.UI;

namespace TTSDK
{
    internal class MockUIUtil : TTSingletonBehaviour<MockUIUtil>, IMockElementContainer
    {
        private Vector2 m_scrollPosition;
        /// <summary>
        /// Total button stack height from the previous draw pass. It sizes the scroll content of
        /// the following pass.
        /// </summary>
        private float m_ViewrectHeight;
        /// <summary>
        /// Widest measured button width so far. It grows across passes as labels are measured and
        /// is used both as the button width and as the scroll content width. Hide resets it to
        /// zero.
        /// </summary>
        private float m_MaxWeight;
        private bool m_ShowMockPanel;
        private Transform m_SpriteRoot;
        private float m_DpScale;
        private string _title;
        /// <summary>
        /// Maps each label to a wrapped action that hides the panel and then runs the caller's
        /// action. A non-empty map is what keeps the panel and its background visible.
        /// </summary>
        private Dictionary<string, Action> m_Disc = new Dictionary<string, Action>();
        /// <summary>
        /// Countdown in seconds. The tip is drawn only while the value is between 10 and 0, so
        /// starting at 11 gives about a one-second delay followed by about ten seconds of display.
        /// </summary>
        private float m_ShowBannerTipsTime = 11f;
        /// <summary>
        /// Staging list, so that elements added while _elements is being iterated are merged on the
        /// next DrawElements call rather than mid-loop.
        /// </summary>
        private readonly List<IMockElement> _elementsToAdd = new List<IMockElement>();
        private readonly List<IMockElement> _elements = new List<IMockElement>();

        public Canvas Canvas
        {
            // m_SpriteRoot is assigned only by GetSpriteRoot, so this reads the canvas of that
            // lazily built root.
            get { return m_SpriteRoot.GetComponent<Canvas>(); }
        }

        internal void Init()
        {
        }

        /// <summary>
        /// Returns silently unless the given module's flag is set in MockSetting. The null title
        /// makes the panel show its default heading.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "1.0")]
        internal void Show(Dictionary<string, Action> pairs, MockModule targetModule)
        {
            if (!MockSetting.HasFlag(targetModule))
            {
                return;
            }
            Show(null, pairs);
        }

        /// <summary>
        /// Each item becomes a button whose action completes the task with that item's label. The
        /// task completes only when one of the buttons is clicked. Dictionary.Add throws on a
        /// repeated item.
        /// </summary>
        public Task<string> Show(string title, IEnumerable<string> items)
        {
            var actions = new Dictionary<string, Action>();
            var tcs = new TaskCompletionSource<string>();
            foreach (var item in items)
            {
                // The foreach variable is fresh on each iteration in C# 5 and later, so each
                // closure reports its own label.
                actions.Add(item, () => tcs.SetResult(item));
            }
            Show(title, actions);
            return tcs.Task;
        }

        /// <summary>
        /// Replaces any previous panel content. The wrapper calls Hide before the action, so an
        /// action that opens another panel through Show keeps its new entries instead of having
        /// Hide clear them afterwards.
        /// </summary>
        private void Show(string title, Dictionary<string, Action> pairs)
        {
            m_Disc.Clear();
            _title = title;
            foreach (var item in pairs)
            {
                if (m_Disc.ContainsKey(item.Key))
                {
                    continue;
                }
                m_Disc.Add(item.Key, () =>
                {
                    Hide();
                    item.Value?.Invoke();
                });
            }
            m_ShowMockPanel = true;
            UpdateSpriteVisibility();
        }

        private void Hide()
        {
            // Resetting the width makes the next panel measure its buttons from scratch rather
            // than inheriting a wider earlier label.
            m_MaxWeight = 0f;
            m_ShowMockPanel = false;
            m_Disc.Clear();
            UpdateSpriteVisibility();
        }

        /// <summary>
        /// Builds the background once and reuses it. The screen-space overlay at sorting order 100
        /// draws above canvases with lower order. The gray Image, the Button with no transition and
        /// the GraphicRaycaster make pointer events land on this root instead of UI underneath.
        /// DontDestroyOnLoad keeps it across scene loads.
        /// </summary>
        private Transform GetSpriteRoot()
        {
            if (m_SpriteRoot == null)
            {
                var root = new GameObject("TTMockUI");
                var canvas = root.AddComponent<Canvas>();
                canvas.sortingOrder = 100;
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                root.AddComponent<GraphicRaycaster>();
                root.AddComponent<CanvasScaler>();
                root.AddComponent<Image>().color = Color.gray;
                root.AddComponent<Button>().transition = Selectable.Transition.None;
                m_SpriteRoot = root.transform;
                DontDestroyOnLoad(root);
            }
            return m_SpriteRoot;
        }

        private void OnGUI()
        {
            // The tip appears only in the editor, outside the container, and when no mock module
            // is enabled.
            if (!TTSDKInner.s_IsInContainer && m_ShowBannerTipsTime > 0f && MockSetting.GetMockModule() == MockModule.None && Application.isEditor)
            {
                // OnGUI runs several times per frame for different events, so the countdown is
                // decremented only on Repaint to subtract each frame's time once.
                if (Event.current.type == EventType.Repaint)
                {
                    m_ShowBannerTipsTime -= Time.deltaTime;
                }
                if (m_ShowBannerTipsTime < 10f && m_ShowBannerTipsTime > 0f)
                {
                    var tipsStyle = new GUIStyle(GUI.skin.button);
                    tipsStyle.alignment = TextAnchor.MiddleCenter;
                    tipsStyle.fontSize = 35;
                    tipsStyle.normal.textColor = Color.red;
                    float tipsHeight = 90f;
                    GUI.Label(new Rect(0f, Screen.height - tipsHeight, Screen.width, tipsHeight), "开发阶段可以通过 MockSetting 类中的方法打开 TTSDK 调试功能", tipsStyle);
                }
            }

            // Converts the menu button layout from dp to pixels and covers that rectangle with a
            // red placeholder button.
            if (MockSetting.HasFlag(MockModule.CapsuleBtn))
            {
                InitDp();
                var capsuleStyle = new GUIStyle(GUI.skin.button);
                capsuleStyle.alignment = TextAnchor.MiddleCenter;
                capsuleStyle.fontStyle = FontStyle.Bold;
                capsuleStyle.normal.textColor = Color.red;
                capsuleStyle.fontSize = 30;
                JsonData layout = TTSDKInner.API.GetMenuButtonLayout();
                int width = layout.OptGetInt("width", 0);
                int height = layout.OptGetInt("height", 0);
                int top = layout.OptGetInt("top", 0);
                int left = layout.OptGetInt("left", 0);
                float x = Dp2Px(left);
                float y = Dp2Px(top);
                float h = Dp2Px(height);
                float w = Dp2Px(width);
                GUI.Button(new Rect(x, y, w, h), "不可放置UI", capsuleStyle);
            }

            // Elements are drawn before the panel, so the panel's controls are painted over them.
            DrawElements();

            if (!m_ShowMockPanel)
            {
                return;
            }
            // With no entries, the panel flag is cleared so later passes stop at the check above.
            if (m_Disc == null || m_Disc.Count == 0)
            {
                m_ShowMockPanel = false;
                return;
            }

            var titleStyle = new GUIStyle(GUI.skin.label);
            titleStyle.alignment = TextAnchor.MiddleCenter;
            titleStyle.fontStyle = FontStyle.Bold;
            titleStyle.fontSize = 40;
            titleStyle.normal.textColor = Color.black;
            GUI.Label(new Rect(0f, 40f, Screen.width, 80f), _title ?? "TT Mock", titleStyle);

            GUI.skin.verticalScrollbar.fixedWidth = 80f;
            GUI.skin.verticalScrollbarThumb.fixedWidth = 80f;
            GUI.skin.horizontalScrollbar.fixedHeight = 80f;
            GUI.skin.horizontalScrollbarThumb.fixedHeight = 80f;
            // The content rectangle uses the width and height measured on the previous pass,
            // because this pass's measurements are only complete after the loop.
            m_scrollPosition = GUI.BeginScrollView(
                new Rect(0f, 140f, Screen.width - 30, Screen.height - 100),
                m_scrollPosition,
                new Rect(0f, 0f, m_MaxWeight + 10f, m_ViewrectHeight + 140f),
                false, false);

            var buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.alignment = TextAnchor.MiddleLeft;
            buttonStyle.normal.textColor = new Color(1f, 1f, 1f);
            buttonStyle.fontStyle = FontStyle.Bold;
            buttonStyle.fontSize = 30;
            buttonStyle.active.textColor = new Color(1f, 0f, 0f);

            m_ViewrectHeight = 0f;
            int spacing = 10;
            // The click is applied after EndScrollView. The action calls Hide, which clears
            // m_Disc. Running it inside the foreach would modify the dictionary being enumerated
            // and would also skip the closing scroll call.
            Action clicked = null;
            foreach (var pair in m_Disc)
            {
                var content = new GUIContent(pair.Key);
                Vector2 size = buttonStyle.CalcSize(content);
                // Example: a label measuring 200 by 36 gives a 300-wide, 144-tall button, and with
                // spacing 10 the next button starts 154 units lower.
                float buttonWidth = 1.5f * size.x;
                float buttonHeight = 4f * size.y;
                if (GUI.Button(new Rect(30f, 30f + m_ViewrectHeight, m_MaxWeight, buttonHeight), pair.Key, buttonStyle))
                {
                    clicked = pair.Value;
                }
                m_ViewrectHeight += buttonHeight + spacing;
                if (buttonWidth > m_MaxWeight)
                {
                    m_MaxWeight = buttonWidth;
                }
            }
            m_ViewrectHeight += spacing;
            GUI.EndScrollView();

            clicked?.Invoke();
        }

        private float GetScreenDp()
        {
            return (float)TTSDKInner.API.GetSystemInfo().pixelRatio;
        }

        private float Dp2Px(int dp)
        {
            // Adds 0.5 and truncates, which rounds non-negative values to the nearest pixel. For
            // example, 33 dp at scale 2.75 is 90.75, plus 0.5 is 91.25, which becomes 91.
            return (int)(dp * m_DpScale + 0.5f);
        }

        private void InitDp()
        {
            // Zero means not yet fetched. The ratio is cached after the first non-zero answer,
            // while a zero answer is queried again on the next call.
            if (m_DpScale == 0f)
            {
                m_DpScale = GetScreenDp();
            }
        }

        /// <summary>
        /// Init runs immediately with this container. The element joins the draw list on the next
        /// DrawElements call.
        /// </summary>
        public void AddElement(IMockElement element)
        {
            _elementsToAdd.Add(element);
            element.Init(this);
        }

        private void DrawElements()
        {
            if (_elementsToAdd.Count > 0)
            {
                _elements.AddRange(_elementsToAdd);
                _elementsToAdd.Clear();
            }
            // Invalid elements get OnRemoved and are removed in place. The index is stepped back
            // so the element shifted into slot i is not skipped.
            for (int i = 0; i < _elements.Count; i++)
            {
                var element = _elements[i];
                if (element.Invalid)
                {
                    element.OnRemoved();
                    _elements.RemoveAt(i);
                    i--;
                }
                else if (element.Visible)
                {
                    element.OnGUI();
                }
            }
            // Visibility is recomputed on every OnGUI call, so the background follows element
            // visibility without explicit notifications.
            UpdateSpriteVisibility();
        }

        private void UpdateSpriteVisibility()
        {
            bool visible = _elements.Any(it => it.Visible && it.RequiresBackground)
                           || (m_Disc != null && m_Disc.Count > 0);
            GetSpriteRoot().gameObject.SetActive(visible);
        }
    }
}
