/*
 * Shows a modal payment prompt in the editor and turns the button the developer clicks into a
 * result string. Create builds the view from a type, title and content. Show puts it on screen and
 * arms a completion source, and the caller then awaits WaitResult. Every frame, OnGUI draws the
 * overlay, the panel and the option buttons chosen by the type. A click goes through Close, which
 * hides the view and completes the awaited task with that button's text. All sizes are given for a
 * 300 dpi screen and scaled by AdjustPix.
 */
namespace TTSDK.Mock.Pay
{
    using TTSDK;
    using TTSDK.Mock;
    using System.Threading.Tasks;

    internal class MockPayView : TTSDK.Utils.Mock.MockElement
    {
        private readonly MockPayType _type;
        private readonly string _title;
        private readonly string _content;
        private readonly UnityEngine.Rect _showRect;
        /// <summary>
        /// Set by Close and read by Show, which replaces the completed source only after a close,
        /// so a reused view can be awaited again.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// Completed once per showing with the clicked label; TrySetResult keeps the first result
        /// if Close runs again.
        /// </summary>
        private TaskCompletionSource<string> _waitResultTask = new TaskCompletionSource<string>();

        // 样式
        private UnityEngine.GUIStyle _titleStyle;
        /// <summary>
        /// These styles and the title style above are built lazily by InitStyles on the first OnGUI
        /// pass, because GUI.skin can only be read while IMGUI is drawing.
        /// </summary>
        private UnityEngine.GUIStyle _contentStyle;
        private UnityEngine.GUIStyle _buttonStyle;
        private UnityEngine.GUIStyle _closeButtonStyle;
        private System.DateTime _showAt;
        private string _selectedResult;

        private MockPayView(MockPayType type, string title, string content)
        {
            _type = type;
            _title = title;
            _content = content;
            this.RequiresBackground = true;

            // UI区域设置 - 80dp padding，150dp margin top/bottom
            const float uiPadding = 80;
            const float uiMargin = 150;
            // The panel rectangle is fixed here from the screen size at creation; for example, a
            // 1080x1920 screen at 300 dpi gives x 80, y 150, width 920, height 1620.
            this._showRect = new UnityEngine.Rect(
                AdjustPix(uiPadding),
                AdjustPix(uiMargin),
                UnityEngine.Screen.width - AdjustPix(uiPadding) * 2,
                UnityEngine.Screen.height - AdjustPix(uiMargin) * 2);
        }

        public static MockPayView Create(MockPayType type, string title, string content)
        {
            return new MockPayView(type, title, content);
        }

        private void InitStyles()
        {
            // All four styles are created together, so the title style alone tells whether the set
            // exists.
            if (_titleStyle != null)
                return;

            _titleStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.label)
            {
                fontSize = (int)AdjustPix(50),  // 50sp
                fontStyle = UnityEngine.FontStyle.Bold,
                alignment = UnityEngine.TextAnchor.MiddleCenter,
                normal = { textColor = UnityEngine.Color.black }
            };

            _contentStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.label)
            {
                fontSize = (int)AdjustPix(35),  // 35sp
                alignment = UnityEngine.TextAnchor.MiddleLeft,
                wordWrap = true,
                normal = { textColor = UnityEngine.Color.black }
            };

            _buttonStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.button)
            {
                fontSize = (int)AdjustPix(40),  // 40sp
                fontStyle = UnityEngine.FontStyle.Bold,
                normal = { textColor = UnityEngine.Color.white },
                hover = { textColor = UnityEngine.Color.yellow }
            };

            _closeButtonStyle = new UnityEngine.GUIStyle(UnityEngine.GUI.skin.button)
            {
                fontSize = (int)AdjustPix(30)  // 30sp
            };
        }

        /// <summary>
        /// Converts a size given for a 300 dpi screen into pixels: 80 stays 80 at 300 dpi and
        /// becomes 40 at 150 dpi. A reported dpi of 0 makes every size 0.
        /// </summary>
        private float AdjustPix(float v) => v / 300f * UnityEngine.Screen.dpi;

        public override void OnGUI()
        {
            InitStyles();

            // 绘制背景遮罩
            var col = new UnityEngine.Color(0, 0, 0, 0.5f);
            var oldColor = UnityEngine.GUI.color;
            // The half-transparent black tint must be restored right after the overlay, or the
            // panel, text and buttons below would be drawn tinted too.
            UnityEngine.GUI.color = col;
            UnityEngine.GUI.Box(new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height), "");
            UnityEngine.GUI.color = oldColor;

            // 绘制主窗口背景
            UnityEngine.GUI.Box(_showRect, "", UnityEngine.GUI.skin.box);

            // 绘制标题 - 距顶部30dp
            const float titlePadding = 30;
            var titleHeight = AdjustPix(80);  // 标题高度80dp
            var titleRect = new UnityEngine.Rect(
                _showRect.x,
                _showRect.y + AdjustPix(titlePadding),
                _showRect.width,
                titleHeight);
            UnityEngine.GUI.Label(titleRect, _title, _titleStyle);

            // 绘制信息文本 - 距左右各40dp，上边距30dp，下边距40dp
            const float contentPaddingX = 40;
            const float contentPaddingY = 30;
            // The content block sits 30 units under the title and has a fixed height of 200 units;
            // the style wraps longer text, but the block does not grow.
            var contentRect = new UnityEngine.Rect(
                _showRect.x + AdjustPix(contentPaddingX),
                titleRect.yMax + AdjustPix(contentPaddingY),
                _showRect.width - AdjustPix(contentPaddingX) * 2,
                AdjustPix(200));
            UnityEngine.GUI.Label(contentRect, _content, _contentStyle);

            // 绘制选项按钮（根据类型不同）
            var buttonY = contentRect.yMax + AdjustPix(40);
            var buttonHeight = AdjustPix(80);  // 按钮高度80dp
            // Two buttons and three 40-unit gaps share the panel width. With a 920-pixel panel at
            // 300 dpi, each button is (920 - 120) / 2 = 400 wide, placed at x + 40 and x + 480,
            // leaving 40 on the right. buttonGap must stay equal to this 40 for the row to fit.
            var buttonWidth = (_showRect.width - AdjustPix(40) * 3) / 2;  // 按钮宽度
            var buttonGap = AdjustPix(40);  // 按钮间隙40dp
            var buttonRowGap = AdjustPix(20);  // 行间隙20dp

            // A type without a case draws no option buttons, leaving only the close button to
            // finish the prompt.
            switch (_type)
            {
                case MockPayType.CheckBalance:
                    DrawCheckBalanceButtons(buttonY, buttonWidth, buttonHeight, buttonGap, buttonRowGap);
                    break;
                case MockPayType.Recharge:
                    DrawRechargeButtons(buttonY, buttonWidth, buttonHeight, buttonGap, buttonRowGap);
                    break;
                case MockPayType.Pay:
                    DrawPayButtons(buttonY, buttonWidth, buttonHeight, buttonGap, buttonRowGap);
                    break;
                case MockPayType.NavigateToBalance:
                    DrawNavigateButtons(buttonY, buttonWidth, buttonHeight, buttonGap, buttonRowGap);
                    break;
            }

            // 关闭按钮 - 右上角60dp
            const float closeSize = 60;
            // The square is centred on the panel's top-right corner, so half of it lies outside
            // the panel.
            var closeRect = new UnityEngine.Rect(
                _showRect.xMax - AdjustPix(closeSize) / 2,
                _showRect.y - AdjustPix(closeSize) / 2,
                AdjustPix(closeSize),
                AdjustPix(closeSize));

            // Recharge and pay prompts close with the same cancel text as their own cancel button.
            // The other types close with a shorter cancel text that none of their option buttons
            // produces.
            if (UnityEngine.GUI.Button(closeRect, "×", _closeButtonStyle))
            {
                // 关闭按钮的结果（根据类型返回适当的结果）
                if (_type == MockPayType.Recharge || _type == MockPayType.Pay)
                {
                    Close("用户取消");
                }
                else
                {
                    Close("取消");
                }
            }
        }

        private void DrawCheckBalanceButtons(float y, float width, float height, float gap, float rowGap)
        {
            var x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width, height), "余额充足", _buttonStyle))
            {
                Close("余额充足");
            }

            var x2 = x1 + width + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x2, y, width, height), "余额不足", _buttonStyle))
            {
                Close("余额不足");
            }

            y += height + rowGap;

            x1 = _showRect.x + gap;
            // The second-row button is width * 2 + gap wide, so it spans exactly the two buttons
            // above it; recharge and pay use the same layout.
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width * 2 + gap, height), "查询失败", _buttonStyle))
            {
                Close("查询失败");
            }
        }

        private void DrawRechargeButtons(float y, float width, float height, float gap, float rowGap)
        {
            var x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width, height), "充值成功", _buttonStyle))
            {
                Close("充值成功");
            }

            var x2 = x1 + width + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x2, y, width, height), "充值失败", _buttonStyle))
            {
                Close("充值失败");
            }

            y += height + rowGap;

            x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width * 2 + gap, height), "用户取消", _buttonStyle))
            {
                Close("用户取消");
            }
        }

        private void DrawPayButtons(float y, float width, float height, float gap, float rowGap)
        {
            var x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width, height), "支付成功", _buttonStyle))
            {
                Close("支付成功");
            }

            var x2 = x1 + width + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x2, y, width, height), "支付失败", _buttonStyle))
            {
                Close("支付失败");
            }

            y += height + rowGap;

            x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width * 2 + gap, height), "用户取消", _buttonStyle))
            {
                Close("用户取消");
            }
        }

        /// <summary>
        /// This prompt has a single row and no cancel option of its own, so cancelling goes through
        /// the close button.
        /// </summary>
        private void DrawNavigateButtons(float y, float width, float height, float gap, float rowGap)
        {
            var x1 = _showRect.x + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x1, y, width, height), "跳转成功", _buttonStyle))
            {
                Close("跳转成功");
            }

            var x2 = x1 + width + gap;
            if (UnityEngine.GUI.Button(new UnityEngine.Rect(x2, y, width, height), "跳转失败", _buttonStyle))
            {
                Close("跳转失败");
            }
        }

        public void Show()
        {
            AddToContainer();
            this.Visible = true;
            // A fresh source is made only after an earlier Close. WaitResult must be called after
            // this Show to get the new showing's result; an earlier call returns the previous
            // result.
            if (_closed)
            {
                _waitResultTask = new TaskCompletionSource<string>();
                _closed = false;
            }
            _showAt = System.DateTime.Now;
        }

        public void Hide()
        {
            // Hiding alone leaves the awaited task pending; only Close completes it.
            this.Visible = false;
        }

        private void Close(string result)
        {
            // The result is stored and the view hidden before the task completes, so code resuming
            // after WaitResult already sees a hidden, closed view.
            _selectedResult = result;
            this.Hide();
            _closed = true;
            _waitResultTask.TrySetResult(result);
        }

        public async Task<string> WaitResult()
        {
            // Uses the source that is current at call time; the task never completes if the view
            // is only hidden or removed without a click.
            return await _waitResultTask.Task;
        }

        public override void OnRemoved()
        {
            base.OnRemoved();
        }
    }
}
