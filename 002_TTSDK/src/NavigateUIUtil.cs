/*
 * The first call builds an overlay canvas that persists across scenes, with one button in the
 * top-left corner whose label cycles colour. Later calls find the canvas in the static field and
 * only rebind the button's click action. Each call replaces the previous handler rather than
 * adding to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace TTSDK
{
    class NavigateUIUtil
    {
        [RequireComponent(typeof(Text))]
        internal class ChangeTextColor : MonoBehaviour
        {
            private Text m_Text;
            /// <summary>
            /// The staggered starting values 0, 99 and 199 keep the three channels out of phase.
            /// </summary>
            private float m_RIndex = 0;
            private float m_GIndex = 99;
            private float m_BIndex = 199;
            /// <summary>
            /// Each channel moves 1.5 per frame, and its sign flips after it passes a bound.
            /// </summary>
            private float m_RDir = 1.5f;
            private float m_GDir = 1.5f;
            private float m_BDir = 1.5f;
            void Awake()
            {
                m_Text = GetComponent<Text>();

            }

            // Update is called once per frame
            void Update()
            {
                // The check runs before the step, so a channel overshoots a little: R goes 0, 1.5,
                // … 255, 256.5 and then turns back to 255. Near zero it reaches -1.5 before the
                // next step brings it back to 0.
                if (m_RIndex > 255 || m_RIndex < 0)
                {
                    m_RDir *= -1;
                }
                m_RIndex = m_RDir + m_RIndex;
                if (m_GIndex > 255 || m_GIndex < 0)
                {
                    m_GDir *= -1;
                }
                m_GIndex = m_GDir + m_GIndex;
                if (m_BIndex > 255 || m_BIndex < 0)
                {
                    m_BDir *= -1;
                }
                m_BIndex = m_BDir + m_BIndex;
                // Dividing by 255 maps the counters into Unity's 0 to 1 colour range.
                Color color = new Color(m_RIndex / 255, m_GIndex / 255, m_BIndex / 255);
                m_Text.color = color;
            }
        }

        private static GameObject s_Canvas;
        internal static void CreateNavigateTips(Action action)
        {
            // On first use the whole hierarchy is built and the method returns early, so the
            // rebinding code below runs only on later calls.
            if (s_Canvas == null)
            {
                s_Canvas = new GameObject();
                s_Canvas.name = "NavigateUIUtil";
                GameObject.DontDestroyOnLoad(s_Canvas);
                Canvas canvas = s_Canvas.AddComponent<Canvas>();
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                // The maximum sorting order draws this canvas above other screen-space overlay
                // canvases.
                canvas.sortingOrder = int.MaxValue;
                CanvasScaler canvasScaler = s_Canvas.AddComponent<CanvasScaler>();
                canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                canvasScaler.referenceResolution = new Vector2(1080, 1960);
                GraphicRaycaster raycaster = s_Canvas.AddComponent<GraphicRaycaster>();
                raycaster.ignoreReversedGraphics = true;
                raycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;

                GameObject buttonObj = new GameObject();
                buttonObj.transform.SetParent(s_Canvas.transform);
                buttonObj.name = "Button";
                Button button = buttonObj.AddComponent<Button>();
                // The lambda captures this call's action, and a null action makes clicks do
                // nothing.
                button.onClick.AddListener(() => { action?.Invoke(); });
                RectTransform buttonRect = buttonObj.AddComponent<RectTransform>();
                // Anchor and pivot both sit at the top-left corner, so the 150x100 button is
                // placed 10 units right of that corner and 20 units below it.
                buttonRect.anchorMin = new Vector2(0f, 1f);
                buttonRect.anchorMax = new Vector2(0f, 1f);
                buttonRect.pivot = new Vector2(0f, 1f);
                buttonRect.sizeDelta = new Vector2(150f, 100f);
                buttonRect.anchoredPosition3D = new Vector3(10f, -20f, 0);

                GameObject TipObj = new GameObject();
                TipObj.transform.SetParent(buttonObj.transform);
                TipObj.name = "Tip";
                Text tipText = TipObj.AddComponent<Text>();
                tipText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
                tipText.text = "返回";
                tipText.fontSize = 60;
                tipText.alignment = TextAnchor.MiddleCenter;
                RectTransform tipRect = tipText.GetComponent<RectTransform>();
                // Stretches the text to fill the whole button.
                tipRect.anchorMin = Vector2.zero;
                tipRect.anchorMax = new Vector2(1f, 1f);
                tipRect.sizeDelta = Vector2.zero;
                tipRect.anchoredPosition3D = Vector3.zero;
                TipObj.AddComponent<ChangeTextColor>();
                return;
            }
            Button buttons = s_Canvas.transform.GetComponentInChildren<Button>();
            if (buttons != null)
            {
                // Listeners are cleared before the new one is added, so a click runs only the
                // newest action.
                buttons.onClick.RemoveAllListeners();
                buttons.onClick.AddListener(() => { action?.Invoke(); });
            }
        }
    }
}
