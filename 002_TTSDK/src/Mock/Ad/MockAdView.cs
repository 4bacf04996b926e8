/*
 * Draws placeholder ads in the editor and lets a caller await the moment the user closes one.
 * Views are kept in a static registry keyed by ad unit id, so Create and Find hand every caller
 * the same view for an id until OnRemoved drops it. The panel rectangle depends on the ad type,
 * and a rewarded ad also shows a ten-second countdown next to its close button. Show arms the
 * close task, the close button completes it, and WaitClose awaits it.
 */
namespace TTSDK.Mock.Ad
{
    using TTSDK.Mock;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class MockAdView : TTSDK.Utils.Mock.MockElement
    {
        /// <summary>
        /// Shared by all ad modules; an id keeps one view whichever type later callers ask for.
        /// </summary>
        readonly static Dictionary<string, MockAdView> ADViews = new Dictionary<string, MockAdView>();
        readonly string _id;
        readonly MockAdType _type;
        readonly string _tips;
        bool _closed;
        private readonly UnityEngine.Rect _showRect = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
        private TaskCompletionSource<bool> _waitCloseTask = new TaskCompletionSource<bool>();
        private UnityEngine.GUIStyle _contentStyle;
        private UnityEngine.GUIStyle _countdownStyle;
        private UnityEngine.GUIStyle _closeButtonStyle;
        private System.DateTime _showAt;

        public static MockAdView Create(string id, MockAdType type)
        {
            // An existing view is returned with its original type, even if a different type is
            // passed.
            if (ADViews.TryGetValue(id, out MockAdView old))
            {
                return old;
            }
            var ins = new MockAdView(id, type);
            ADViews.Add(id, ins);
            return ins;
        }

        /// <summary>
        /// Returns null for an id that has no view.
        /// </summary>
        public static MockAdView Find(string id) => ADViews.GetValueOrDefault(id);

        private MockAdView(string id, MockAdType type)
        {
            _id = id;
            _type = type;
            RequiresBackground = type != MockAdType.Banner;

            float insetX = 50;
            float insetY = 100;
            // The full-screen rect is inset per type. At 1080x1920 and 300 dpi, a banner spans x
            // 50-1030 and y 1344-1820, an interstitial x 100-980 and y 200-1720, and a rewarded ad
            // x 50-1030 and y 100-1820.
            switch (type)
            {
                case MockAdType.Banner:
                    _tips = $"这是Banner广告\nid:{id}";
                    _showRect.xMin += AdjustPix(insetX);
                    _showRect.xMax -= AdjustPix(insetX);
                    _showRect.yMin = UnityEngine.Screen.height * 0.7f;
                    _showRect.yMax -= AdjustPix(insetY);
                    break;
                case MockAdType.Interstitial:
                    _tips = $"这是插屏广告\nid:{id}";
                    _showRect.xMin += AdjustPix(insetX) * 2;
                    _showRect.xMax -= AdjustPix(insetX) * 2;
                    _showRect.yMin += AdjustPix(insetY) * 2;
                    _showRect.yMax -= AdjustPix(insetY) * 2;
                    break;
                case MockAdType.Rewarded:
                    _tips = $"这是激励广告\nid:{id}";
                    _showRect.xMin += AdjustPix(insetX);
                    _showRect.xMax -= AdjustPix(insetX);
                    _showRect.yMin += AdjustPix(insetY);
                    _showRect.yMax -= AdjustPix(insetY);
                    break;
            }
        }

        private void InitStyles()
        {
            // All three styles are built together on the first draw, because GUI.skin is only
            // available inside OnGUI.
            if (_contentStyle != null)
                return;

            _contentStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box)
            {
                fontSize = (int)AdjustPix(60),
                fontStyle = UnityEngine.FontStyle.Bold,
                alignment = UnityEngine.TextAnchor.MiddleCenter
            };
            _countdownStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.box)
            {
                fontSize = (int)AdjustPix(30),
                alignment = UnityEngine.TextAnchor.MiddleCenter
            };
            _closeButtonStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.button)
            {
                fontSize = (int)AdjustPix(30)
            };
        }

        private float AdjustPix(float v) => v / 300f * UnityEngine.Screen.dpi;

        public override void OnGUI()
        {
            InitStyles();

            UnityEngine.GUI.Box(_showRect, _tips, _contentStyle);

            var closeSize = AdjustPix(60);
            var closeRect = _showRect;
            // Setting xMin and yMin first and then width and height places a closeSize square
            // centred on the panel's top-right corner.
            closeRect.xMin = _showRect.xMax - closeSize / 2;
            closeRect.yMin -= closeSize / 2;
            closeRect.width = closeSize;
            closeRect.height = closeSize;

            if (UnityEngine.GUI.Button(closeRect, "x", _closeButtonStyle))
            {
                Close();
            }

            if (_type == MockAdType.Rewarded)
            {
                ShowRewardedCountdown(closeRect);
            }
        }

        private void ShowRewardedCountdown(UnityEngine.Rect buttonRect)
        {
            var rect = buttonRect;
            // The label ends 10 units left of the close button; starting from the button's xMin,
            // it comes out 90 units wide.
            rect.xMin -= AdjustPix(100);
            rect.xMax = buttonRect.xMin - AdjustPix(10);
            // Counts whole seconds left: 3.4 s after Show it reads 6s, at 9.8 s it reads 0s, and
            // past 10 s it reads OK. The close button works throughout.
            var t = System.DateTime.Now - _showAt;
            if (t.TotalSeconds > 10) UnityEngine.GUI.Box(rect, $"OK", _countdownStyle);
            else UnityEngine.GUI.Box(rect, $"{(int)(10 - t.TotalSeconds)}s", _countdownStyle);
        }

        public void Show()
        {
            AddToContainer();
            this.Visible = true;
            // Because _closed is never cleared, every Show after a Close makes a new task, so
            // WaitClose must be awaited after Show.
            if (_closed)
                _waitCloseTask = new TaskCompletionSource<bool>();
            _showAt = System.DateTime.Now;
        }

        public void Hide()
        {
            this.Visible = false;
        }

        private void Close()
        {
            // Hiding before completing the task means code resuming after WaitClose already sees
            // the view hidden.
            this.Hide();
            _closed = true;
            _waitCloseTask.TrySetResult(true);
        }

        public async Task WaitClose()
        {
            await _waitCloseTask.Task;
        }

        public override void OnRemoved()
        {
            // Dropping the id lets the next Create build a new view.
            ADViews.Remove(_id);
            base.OnRemoved();
        }
    }
}
