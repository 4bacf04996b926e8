using UnityEngine;
using System;
using UnityEngine.Networking;
using System.IO.Compression;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using AOT;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
	/// <summary>
	/// Forwards each realtime-log operation to the call bridge under an API name equal to the
	/// method name, returning the untyped CallResult.
	/// </summary>
	class INativeRealtimeLogManagerModuleImpl: INativeRealtimeLogManagerModule, INativeModule
    {
        /// <summary>
        /// Init must run before any call method, because every call dereferences this field;
        /// TestFixture later overwrites it with a hooked bridge.
        /// </summary>
        ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }


        /// <summary>
        /// An invalid field found by ToJData becomes a failed CallResult instead of a thrown
        /// exception, so the bridge is never reached with a half-built parameter.
        /// </summary>
        public async Task<CallResult> addFilterMsg(OperateRealtimeLogParam param)
        {
            JsonData __param0;
            try {
                __param0 = param.ToJData();
            }
            catch(InvalidJFieldException e) {
                return CallResult.CreateFailed(e);
            }
            
            return await _callBridge.Call("addFilterMsg", __param0);
        }
        
        /// <summary>
        /// Same serialization and failure path as addFilterMsg, sent under the name setFilterMsg.
        /// </summary>
        public async Task<CallResult> setFilterMsg(OperateRealtimeLogParam param)
        {
            JsonData __param0;
            try {
                __param0 = param.ToJData();
            }
            catch(InvalidJFieldException e) {
                return CallResult.CreateFailed(e);
            }
            
            return await _callBridge.Call("setFilterMsg", __param0);
        }
        
        /// <summary>
        /// Same serialization and failure path as addFilterMsg, sent under the name
        /// sendRealtimeLog.
        /// </summary>
        public async Task<CallResult> sendRealtimeLog(OperateRealtimeLogParam param)
        {
            JsonData __param0;
            try {
                __param0 = param.ToJData();
            }
            catch(InvalidJFieldException e) {
                return CallResult.CreateFailed(e);
            }
            
            return await _callBridge.Call("sendRealtimeLog", __param0);
        }
    
        /// <summary>
        /// Creating the fixture rewires this module instance, so every later call it makes goes
        /// through the hooked bridge.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        /// <summary>
        /// Lets a test intercept this module's bridge calls by API name and script the answer each
        /// one receives.
        /// </summary>
        internal class TestFixture

        {
            private readonly INativeModuleTestFixtureHelper _helper;

            private readonly IHookedCallBridge _bridge;

            private INativeRealtimeLogManagerModuleImpl _module;

            public TestFixture(
                INativeModuleTestFixtureHelper helper,
                INativeRealtimeLogManagerModuleImpl module)
            {
                _helper = helper;
                // The hooked bridge must wrap the module's current bridge before the field is
                // overwritten below; swapping these two steps would wrap the hooked bridge around
                // itself.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);

                _module = module;
                _module._callBridge = _bridge;
            }
        

    
            /// <summary>
            /// Answers the hooked addFilterMsg call with a null success payload, which fits the
            /// untyped result that addFilterMsg returns.
            /// </summary>
            public async Task Mock_addFilterMsg_Success() 
            {
                await Hook_addFilterMsg().Then((param, invoker) => 
                {
                    invoker.Success(null);
                });
            }
            
            /// <summary>
            /// Passes the given ErrorInfo through as the call's failure.
            /// </summary>
            public async Task Mock_addFilterMsg_Fail(ErrorInfo errorInfo) 
            {
                await Hook_addFilterMsg().Then((param, invoker) => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            /// <summary>
            /// Makes the hooked call report a timeout instead of a result.
            /// </summary>
            public async Task Mock_addFilterMsg_Timeout() 
            {
                await Hook_addFilterMsg().Then((param, invoker) => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// The hook key must equal the string the module passes to Call, or the call is not
            /// intercepted.
            /// </summary>
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_addFilterMsg() 
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("addFilterMsg");
            }
    
    
            /// <summary>
            /// Null success payload for setFilterMsg, as with addFilterMsg.
            /// </summary>
            public async Task Mock_setFilterMsg_Success() 
            {
                await Hook_setFilterMsg().Then((param, invoker) => 
                {
                    invoker.Success(null);
                });
            }
            
            public async Task Mock_setFilterMsg_Fail(ErrorInfo errorInfo) 
            {
                await Hook_setFilterMsg().Then((param, invoker) => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            public async Task Mock_setFilterMsg_Timeout() 
            {
                await Hook_setFilterMsg().Then((param, invoker) => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// Keyed by the same string that setFilterMsg sends.
            /// </summary>
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_setFilterMsg() 
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("setFilterMsg");
            }
    
    
            /// <summary>
            /// Null success payload for sendRealtimeLog.
            /// </summary>
            public async Task Mock_sendRealtimeLog_Success() 
            {
                await Hook_sendRealtimeLog().Then((param, invoker) => 
                {
                    invoker.Success(null);
                });
            }
            
            public async Task Mock_sendRealtimeLog_Fail(ErrorInfo errorInfo) 
            {
                await Hook_sendRealtimeLog().Then((param, invoker) => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            public async Task Mock_sendRealtimeLog_Timeout() 
            {
                await Hook_sendRealtimeLog().Then((param, invoker) => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// Keyed by the same string that sendRealtimeLog sends.
            /// </summary>
            public IHookedCallWithParam<OperateRealtimeLogParam> Hook_sendRealtimeLog() 
            {
                return _bridge.HookWithParam<OperateRealtimeLogParam>("sendRealtimeLog");
            }
        }
    }

    /// <summary>
    /// Vibration calls send no parameters and convert the bridge result into a typed success
    /// result.
    /// </summary>
    class INativeVibrateServiceModuleImpl: INativeVibrateServiceModule, INativeModule
    {
        ICallBridge _callBridge;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

        
        /// <summary>
        /// Sends null as the parameter; To converts the raw CallResult into the typed result
        /// expected by callers.
        /// </summary>
        public async Task<CallResult<VibrateShortSuccessResult>> vibrateShort()
        {

            
            
            return (await _callBridge.Call("vibrateShort", null)).To<VibrateShortSuccessResult>();
        }
        
        public async Task<CallResult<VibrateLongSuccessResult>> vibrateLong()
        {

            
            
            return (await _callBridge.Call("vibrateLong", null)).To<VibrateLongSuccessResult>();
        }
    
        /// <summary>
        /// Same rewiring as the realtime-log fixture: the module's bridge is replaced by a hooked
        /// one.
        /// </summary>
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        internal class TestFixture

        {
            private readonly INativeModuleTestFixtureHelper _helper;

            private readonly IHookedCallBridge _bridge;

            private INativeVibrateServiceModuleImpl _module;

            public TestFixture(
                INativeModuleTestFixtureHelper helper,
                INativeVibrateServiceModuleImpl module)
            {
                _helper = helper;
                // Wraps the bridge before the assignment below replaces it.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);

                _module = module;
                _module._callBridge = _bridge;
            }
        

    
            /// <summary>
            /// The payload is serialized with ToJData so that the module's To call can read it back
            /// into VibrateShortSuccessResult.
            /// </summary>
            public async Task Mock_vibrateShort_Success(VibrateShortSuccessResult data) 
            {
                await Hook_vibrateShort().Then(invoker => 
                {
                    invoker.Success(data.ToJData());
                });
            }
            
            public async Task Mock_vibrateShort_Fail(ErrorInfo errorInfo) 
            {
                await Hook_vibrateShort().Then(invoker => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            public async Task Mock_vibrateShort_Timeout() 
            {
                await Hook_vibrateShort().Then(invoker => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// Uses Hook without a parameter type because vibrateShort sends null.
            /// </summary>
            public IHookedCall<VibrateShortSuccessResult> Hook_vibrateShort() 
            {
                return _bridge.Hook<VibrateShortSuccessResult>("vibrateShort");
            }
    
    
            /// <summary>
            /// Serialized the same way as the vibrateShort payload, for the To conversion in
            /// vibrateLong.
            /// </summary>
            public async Task Mock_vibrateLong_Success(VibrateLongSuccessResult data) 
            {
                await Hook_vibrateLong().Then(invoker => 
                {
                    invoker.Success(data.ToJData());
                });
            }
            
            public async Task Mock_vibrateLong_Fail(ErrorInfo errorInfo) 
            {
                await Hook_vibrateLong().Then(invoker => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            public async Task Mock_vibrateLong_Timeout() 
            {
                await Hook_vibrateLong().Then(invoker => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// Keyed by the same string that vibrateLong sends.
            /// </summary>
            public IHookedCall<VibrateLongSuccessResult> Hook_vibrateLong() 
            {
                return _bridge.Hook<VibrateLongSuccessResult>("vibrateLong");
            }
        }
    }

    /// <summary>
    /// Exposes network status and level changes as C# events fed by bridge callbacks, plus a
    /// one-shot network-type query.
    /// </summary>
    class INativeNetworkServiceModuleImpl: INativeNetworkServiceModule, INativeModule
    {
        ICallBridge _callBridge;
    
        private Action<OnNetworkStatusChangeResult> _onNetworkStatusChange;
        /// <summary>
        /// Records whether the status-change callback is already registered with BridgeCore, so
        /// that it is registered only once.
        /// </summary>
        private bool _onNetworkStatusChangeInit = false;
        public event Action<OnNetworkStatusChangeResult> onNetworkStatusChange
        {
            // Registration happens on the first subscription. The flag stays set even after every
            // handler is removed, so a later subscription adds no second registration.
            add
            {
                if(!_onNetworkStatusChangeInit)
                {
                    TTSDK.UNBridgeLib.BridgeCore.RegisterAPI("onNetworkStatusChange", new EventCallback(Callback_onNetworkStatusChange));
                    _onNetworkStatusChangeInit = true;
                }
        
                _onNetworkStatusChange += value;
            }
            remove
            {
                _onNetworkStatusChange -= value;
            }
        }
        
        /// <summary>
        /// The JSON is converted even when no handler is attached; the null-conditional invoke then
        /// does nothing.
        /// </summary>
        private void Callback_onNetworkStatusChange(UNBridgeContext context, JsonData jsonData)
        {
            OnNetworkStatusChangeResult result = jsonData.ToJObject<OnNetworkStatusChangeResult>();
        
            _onNetworkStatusChange?.Invoke(result);
        }

        private Action<OnNetworkWeakChangeResult> _onNetworkLevelChange;
        /// <summary>
        /// Same once-only registration guard, for the level-change callback.
        /// </summary>
        private bool _onNetworkLevelChangeInit = false;
        public event Action<OnNetworkWeakChangeResult> onNetworkLevelChange
        {
            // Same first-subscription registration as onNetworkStatusChange, under the name
            // onNetworkLevelChange.
            add
            {
                if(!_onNetworkLevelChangeInit)
                {
                    TTSDK.UNBridgeLib.BridgeCore.RegisterAPI("onNetworkLevelChange", new EventCallback(Callback_onNetworkLevelChange));
                    _onNetworkLevelChangeInit = true;
                }
        
                _onNetworkLevelChange += value;
            }
            remove
            {
                _onNetworkLevelChange -= value;
            }
        }
        
        /// <summary>
        /// Deserializes into OnNetworkWeakChangeResult, the type the event declares, and passes it
        /// to the subscribers.
        /// </summary>
        private void Callback_onNetworkLevelChange(UNBridgeContext context, JsonData jsonData)
        {
            OnNetworkWeakChangeResult result = jsonData.ToJObject<OnNetworkWeakChangeResult>();
        
            _onNetworkLevelChange?.Invoke(result);
        }


        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        
        
        /// <summary>
        /// No parameters; the result is converted into GetNetworkSuccessResult.
        /// </summary>
        public async Task<CallResult<GetNetworkSuccessResult>> getNetworkType()
        {

            
            
            return (await _callBridge.Call("getNetworkType", null)).To<GetNetworkSuccessResult>();
        }
    
        internal TestFixture CreateFixture(INativeModuleTestFixtureHelper helper)
        {
            return new TestFixture(helper, this);
        }

        internal class TestFixture

        {
            private readonly INativeModuleTestFixtureHelper _helper;

            private readonly IHookedCallBridge _bridge;

            private INativeNetworkServiceModuleImpl _module;

            public TestFixture(
                INativeModuleTestFixtureHelper helper,
                INativeNetworkServiceModuleImpl module)
            {
                _helper = helper;
                // Wraps the current bridge before the module's field is replaced.
                _bridge = helper.CreateHookedCallBridge(module._callBridge);

                _module = module;
                _module._callBridge = _bridge;
            }
        
            
            /// <summary>
            /// Serializes the data and fires it through the helper under the same name passed to
            /// RegisterAPI, the name the event callback is routed by.
            /// </summary>
            public void Fire_onNetworkStatusChange(OnNetworkStatusChangeResult data) 
            {
                JsonData jsonData = data.ToJData();
                _helper.FireEvent("onNetworkStatusChange", jsonData);
            }
    
            
            /// <summary>
            /// Same as Fire_onNetworkStatusChange, for the level-change event name.
            /// </summary>
            public void Fire_onNetworkLevelChange(OnNetworkWeakChangeResult data) 
            {
                JsonData jsonData = data.ToJData();
                _helper.FireEvent("onNetworkLevelChange", jsonData);
            }
    
            
            /// <summary>
            /// The success payload goes through ToJData so getNetworkType's To conversion can
            /// rebuild it.
            /// </summary>
            public async Task Mock_getNetworkType_Success(GetNetworkSuccessResult data) 
            {
                await Hook_getNetworkType().Then(invoker => 
                {
                    invoker.Success(data.ToJData());
                });
            }
            
            public async Task Mock_getNetworkType_Fail(ErrorInfo errorInfo) 
            {
                await Hook_getNetworkType().Then(invoker => 
                {
                    invoker.Fail(errorInfo);
                });
            }
            
            public async Task Mock_getNetworkType_Timeout() 
            {
                await Hook_getNetworkType().Then(invoker => 
                {
                    invoker.Timeout();
                });
            }
            
            /// <summary>
            /// Keyed by the same string that getNetworkType sends.
            /// </summary>
            public IHookedCall<GetNetworkSuccessResult> Hook_getNetworkType() 
            {
                return _bridge.Hook<GetNetworkSuccessResult>("getNetworkType");
            }
        }
    }
}

namespace TTSDK.Utils.Mock
{
    /// <summary>
    /// Base for the IMGUI mock overlays. A subclass draws itself in OnGUI and joins the MockUIUtil
    /// singleton through AddToContainer. Visible, RequiresBackground and Invalid are flags exposed
    /// to that container.
    /// </summary>
    internal abstract class MockElement : IMockElement, IDisposable
    {
        protected IMockElementContainer Container;

        public abstract void OnGUI();
        
        public virtual void Init(IMockElementContainer container)
        {
            // The container is whatever object calls Init; this class does not call Init itself.
            Container = container;
        }

        public virtual void OnRemoved()
        {
            
        }

        public bool Invalid { get; private set; }

        /// <summary>
        /// Guards AddToContainer so one instance is handed to MockUIUtil at most once, however
        /// often Show is called.
        /// </summary>
        private bool _added;
        protected void AddToContainer()
        {
            if(_added) return;
            _added = true;
            
            TTSingletonBehaviour<MockUIUtil>.Instance.AddElement(this);
        }
        
        /// <summary>
        /// Only sets Invalid; it neither removes the element nor releases anything itself.
        /// </summary>
        public void Dispose()
        {
            Invalid = true;
        }

        public bool Visible { get; set; } = true;

        /// <summary>
        /// Defaults to true; MockAdView turns it off for banners.
        /// </summary>
        public bool RequiresBackground { get; set; } = true;
    }
}

namespace TTSDK.Mock.Pay
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using TTSDK.UNBridgeLib;
    using TTSDK.Utils.Mock;
    using System.Threading.Tasks;
    /// <summary>
    /// Modal mock payment dialog that offers outcome buttons chosen by MockPayType. The label of
    /// the pressed button becomes the awaited result string.
    /// </summary>
    internal class MockPayView: MockElement
    {
        private Rect _showRect;
        private bool _closed;
        /// <summary>
        /// Stays the same across Hide and Show. Show replaces it only after a Close, so each closed
        /// round completes exactly one source.
        /// </summary>
        private TaskCompletionSource<string> _waitResultTask = new TaskCompletionSource<string>();
        private GUIStyle _titleStyle;
        private GUIStyle _contentStyle;
        private GUIStyle _buttonStyle;
        private GUIStyle _closeButtonStyle;
        private DateTime _showAt;
        /// <summary>
        /// Written by Close but not read anywhere in this class.
        /// </summary>
        private string _selectedResult;
        private readonly MockPayType _type;
        private readonly string _title;
        private readonly string _content;
        /// <summary>
        /// Insets the dialog from the screen edges. At 300 dpi on a 1080x1920 screen the paddings
        /// are 80 and 150, giving a 920x1620 rect at (80,150).
        /// </summary>
        private MockPayView(MockPayType type, string title, string content)
        {
            _type = type;
            _title = title;
            _content = content;
            this.RequiresBackground = true;
            float hPadding = AdjustPix(80);
            float vPadding = AdjustPix(150);
            // Screen size is captured once here, so a later resolution or orientation change does
            // not move the dialog.
            _showRect = new Rect(hPadding, vPadding, Screen.width - hPadding * 2, Screen.height - vPadding * 2);
        }
        
        public static MockPayView Create(MockPayType type, string title, string content)
        {
            return new MockPayView(type, title, content);
        }
        
        /// <summary>
        /// Built lazily from OnGUI because GUI.skin is only usable during OnGUI. The _titleStyle
        /// check covers all four styles, since they are created together.
        /// </summary>
        private void InitStyles()
        {
            if (_titleStyle != null) return;
            
            _titleStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = (int)AdjustPix(50),
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleCenter,
                normal = { textColor = Color.black }
            };
            
            _contentStyle = new GUIStyle(GUI.skin.label)
            {
                fontSize = (int)AdjustPix(35),
                alignment = TextAnchor.MiddleLeft,
                wordWrap = true,
                normal = { textColor = Color.black }
            };

            _buttonStyle = new GUIStyle(GUI.skin.button)
            {
                fontSize = (int)AdjustPix(40),
                fontStyle = FontStyle.Bold,
                normal = { textColor = Color.white },
                hover = { textColor = Color.yellow }
            };
            
            _closeButtonStyle = new GUIStyle(GUI.skin.button)
            {
                fontSize = (int)AdjustPix(30),
            };
        }
        
        /// <summary>
        /// Treats sizes as designed for 300 dpi: at 450 dpi, 80 becomes 120. A reported dpi of 0
        /// collapses every size to zero.
        /// </summary>
        private float AdjustPix(float v)
        {
            return v / 300 * Screen.dpi;
        }
        
        /// <summary>
        /// Redrawn every GUI frame. Title, content and buttons are stacked downward from
        /// _showRect.y, each placed relative to the previous rect's yMax.
        /// </summary>
        public override void OnGUI()
        {
            InitStyles();
            
            // 绘制半透明背景
            Color originalColor = GUI.color;
            Color backgroundColor = new Color(0f, 0f, 0f, 0.5f);
            GUI.color = backgroundColor;
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");
            // Restores the tint so the dialog and the elements drawn later are not darkened.
            GUI.color = originalColor;

            // 绘制主容器
            GUI.Box(_showRect, "", GUI.skin.box);
            
            // 绘制标题
            Rect titleRect = new Rect(_showRect.x, _showRect.y + AdjustPix(30), _showRect.width, AdjustPix(80));
            GUI.Label(titleRect, _title, _titleStyle);
            
            // 绘制内容
            Rect contentRect = new Rect(_showRect.x + AdjustPix(40), titleRect.yMax + AdjustPix(30), 
                _showRect.width - AdjustPix(80), AdjustPix(200));
            GUI.Label(contentRect, _content, _contentStyle);
            
            // 绘制按钮
            float buttonY = contentRect.yMax + AdjustPix(40);
            float buttonHeight = AdjustPix(80);
            // Two buttons per row, with three gaps of 40 (scaled) across the dialog. For a
            // 920-wide dialog at 300 dpi each button is (920-120)/2 = 400.
            float buttonWidth = (_showRect.width - AdjustPix(120)) / 2;
            float buttonSpacing = AdjustPix(40);
            
            // 根据类型绘制不同的按钮
            switch(_type)
            {
                case MockPayType.CheckBalance:
                    DrawCheckBalanceButtons(buttonY, buttonWidth, buttonHeight, buttonSpacing);
                    break;
                    
                case MockPayType.Recharge:
                    DrawRechargeButtons(buttonY, buttonWidth, buttonHeight, buttonSpacing);
                    break;
                    
                case MockPayType.Pay:
                    DrawPayButtons(buttonY, buttonWidth, buttonHeight, buttonSpacing);
                    break;
                    
                case MockPayType.NavigateToBalance:
                    DrawNavigateButtons(buttonY, buttonWidth, buttonHeight, buttonSpacing);
                    break;
            }

            // 绘制关闭按钮
            float closeBtnSize = AdjustPix(60);
            // The close button is a square centered on the dialog's top-right corner, so half of
            // it lies outside the box.
            if (GUI.Button(new Rect(
                    _showRect.xMax - closeBtnSize / 2, 
                    _showRect.y - closeBtnSize / 2, 
                    closeBtnSize, 
                    closeBtnSize), 
                "×", 
                _closeButtonStyle))
            {
                // 充值和支付关闭视为用户取消，其余视为取消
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
        
        // 查询余额按钮
        private void DrawCheckBalanceButtons(float y, float width, float height, float gap)
        {
            // 余额充足
            if (GUI.Button(new Rect(_showRect.x + gap, y, width, height), "余额充足", _buttonStyle))
            {
                // The result passed to Close is the same text as the button label, so callers
                // compare against these exact strings.
                Close("余额充足");
            }
            
            // 余额不足
            if (GUI.Button(new Rect(_showRect.x + gap + width + gap, y, width, height), "余额不足", _buttonStyle))
            {
                Close("余额不足");
            }
            
            // Moves down one button height plus half a gap. The full-width button below spans
            // width*2+gap, e.g. 400*2+40 = 840, which lines up with both buttons above.
            y += height + gap / 2;
            
            // 查询失败
            if (GUI.Button(new Rect(_showRect.x + gap, y, width * 2 + gap, height), "查询失败", _buttonStyle))
            {
                Close("查询失败");
            }
        }
        
        // 充值按钮
        private void DrawRechargeButtons(float y, float width, float height, float gap)
        {
            // 充值成功
            if (GUI.Button(new Rect(_showRect.x + gap, y, width, height), "充值成功", _buttonStyle))
            {
                // Result strings for recharge come from this button set and the close button's
                // cancel branch.
                Close("充值成功");
            }
            
            // 充值失败
            if (GUI.Button(new Rect(_showRect.x + gap + width + gap, y, width, height), "充值失败", _buttonStyle))
            {
                Close("充值失败");
            }
            
            y += height + gap / 2;
            
            // 用户取消
            if (GUI.Button(new Rect(_showRect.x + gap, y, width * 2 + gap, height), "用户取消", _buttonStyle))
            {
                Close("用户取消");
            }
        }
        
        // 支付按钮
        private void DrawPayButtons(float y, float width, float height, float gap)
        {
            // 支付成功
            if (GUI.Button(new Rect(_showRect.x + gap, y, width, height), "支付成功", _buttonStyle))
            {
                Close("支付成功");
            }
            
            // 支付失败
            if (GUI.Button(new Rect(_showRect.x + gap + width + gap, y, width, height), "支付失败", _buttonStyle))
            {
                Close("支付失败");
            }
            
            y += height + gap / 2;
            
            // 用户取消
            if (GUI.Button(new Rect(_showRect.x + gap, y, width * 2 + gap, height), "用户取消", _buttonStyle))
            {
                Close("用户取消");
            }
        }
        
        // 导航到余额按钮
        private void DrawNavigateButtons(float y, float width, float height, float gap)
        {
            // 跳转成功
            if (GUI.Button(new Rect(_showRect.x + gap, y, width, height), "跳转成功", _buttonStyle))
            {
                Close("跳转成功");
            }
            
            // 跳转失败
            if (GUI.Button(new Rect(_showRect.x + gap + width + gap, y, width, height), "跳转失败", _buttonStyle))
            {
                Close("跳转失败");
            }
        }
        
        /// <summary>
        /// A WaitResult started before Show, or while hidden, stays pending across Hide and Show
        /// because the source is replaced only after a Close.
        /// </summary>
        public void Show()
        {
            AddToContainer();
            Visible = true;
            
            if (_closed)
            {
                _waitResultTask = new TaskCompletionSource<string>();
                _closed = false;
            }
            
            // Recorded on each Show but not read by this class.
            _showAt = DateTime.Now;
        }
        public void Hide()
        {
            Visible = false;
        }
        /// <summary>
        /// TrySetResult is used, so a second Close before the next Show neither throws nor changes
        /// the first result.
        /// </summary>
        private void Close(string result)
        {
            _selectedResult = result;
            Hide();
            _closed = true;
            _waitResultTask.TrySetResult(result);
        }

        /// <summary>
        /// If awaited after a Close and before the next Show, this returns the previous result at
        /// once.
        /// </summary>
        public async Task<string> WaitResult()
        {
            return await _waitResultTask.Task;
        }
        public override void OnRemoved()
        {
            base.OnRemoved();
        }
    }
}

namespace TTSDK.Mock.Ad
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using TTSDK.UNBridgeLib;
    using TTSDK.Utils.Mock;
    using System.Threading.Tasks;
    /// <summary>
    /// Mock ad overlay, one per ad id, cached in a static registry. The close button completes the
    /// task returned by WaitClose.
    /// </summary>
    internal class MockAdView: MockElement
    {
        /// <summary>
        /// Static, so views outlive any single caller. Entries leave only through OnRemoved.
        /// </summary>
        private static readonly Dictionary<string, MockAdView> ADViews = new Dictionary<string, MockAdView>();

        /// <summary>
        /// An existing id returns the cached view unchanged, even when a different type is
        /// requested, so its layout and text keep the first type.
        /// </summary>
        public static MockAdView Create(string id, MockAdType type)
        {
            if(ADViews.TryGetValue(id, out var view))
            {
                return view;
            }
            view = new MockAdView(id, type);
            ADViews.Add(id, view);
            return view;
        }

        public static MockAdView Find(string id)
        {
            // Returns null when no view exists for the id, as that is the default for a reference
            // type.
            return ADViews.GetValueOrDefault(id);
        }

        /// <summary>
        /// Starts as the full screen captured at construction. The constructor then shrinks it per
        /// ad type; it is readonly, so it never changes afterward.
        /// </summary>
        private readonly Rect _showRect = new Rect(0, 0, Screen.width, Screen.height);
        private TaskCompletionSource<bool> _waitCloseTask = new TaskCompletionSource<bool>();
        private readonly string _id;
        private bool _closed;
        private readonly MockAdType _type;
        private GUIStyle _contentStyle;
        private GUIStyle _countdownStyle;
        private GUIStyle _closeButtonStyle;
        private readonly string _tips;
        private DateTime _showAt;
        /// <summary>
        /// At 300 dpi on 1080x1920: a banner spans x 50..1030 and y 1344..1820, an interstitial x
        /// 100..980 and y 200..1720, and a rewarded ad x 50..1030 and y 100..1820.
        /// </summary>
        private MockAdView(string id, MockAdType type)
        {
            _id = id;
            _type = type;
            // A banner is drawn without the background requirement, while interstitial and
            // rewarded ads ask for it.
            RequiresBackground = type != MockAdType.Banner;
            float hPadding = AdjustPix(50);
            float vPadding = AdjustPix(100);
            switch(type)
            {
                case MockAdType.Banner:
                _tips = $"这是Banner广告\nid:{id}";
                _showRect.xMin += hPadding;
                _showRect.xMax -= hPadding;
                // Setting yMin on a Unity Rect keeps yMax fixed, so the banner occupies the lower
                // part of the screen starting at 70% of its height.
                _showRect.yMin = Screen.height * 0.7f;
                _showRect.yMax -= vPadding;
                break;
                case MockAdType.Interstitial:
                _tips = $"这是插屏广告\nid:{id}";
                _showRect.xMin += hPadding * 2;
                _showRect.xMax -= hPadding * 2;
                _showRect.yMin += vPadding * 2;
                _showRect.yMax -= vPadding * 2;
                break;
                case MockAdType.Rewarded:
                _tips = $"这是激励广告\nid:{id}";
                _showRect.xMin += hPadding;
                _showRect.xMax -= hPadding;
                _showRect.yMin += vPadding;
                _showRect.yMax -= vPadding;
                break;
            }
        }
        /// <summary>
        /// Lazy for the same reason as in MockPayView; _contentStyle guards all three styles, which
        /// are created together.
        /// </summary>
        private void InitStyles()
        {
            if (_contentStyle != null) return;
            _contentStyle = new GUIStyle(GUI.skin.box)
            {
                fontSize = (int)AdjustPix(60),
                fontStyle = FontStyle.Bold,
                alignment = TextAnchor.MiddleCenter,
            };
            _countdownStyle = new GUIStyle(GUI.skin.box)
            {
                fontSize = (int)AdjustPix(30),
                alignment = TextAnchor.MiddleCenter,
            };

            _closeButtonStyle = new GUIStyle(GUI.skin.button)
            {
                fontSize = (int)AdjustPix(30),
            };
        }
        private float AdjustPix(float v)
        {
            return v / 300 * Screen.dpi;
        }
        /// <summary>
        /// Draws the ad box with its id text each frame, then the close button, then the countdown
        /// for rewarded ads.
        /// </summary>
        public override void OnGUI()
        {
            InitStyles();
            GUI.Box(_showRect, _tips, _contentStyle);
            float closeBtnSize = AdjustPix(60);
            // Starts from the ad rect and then overrides each side: xMin is set before width so
            // that x runs from xMax-size/2 to xMax+size/2, and y runs from top-size/2 to
            // top+size/2. The result is a square centered on the top-right corner.
            Rect closeBtnRect = _showRect;
            closeBtnRect.xMin = _showRect.xMax - closeBtnSize / 2;
            closeBtnRect.yMin -= closeBtnSize / 2;
            closeBtnRect.width = closeBtnSize;
            closeBtnRect.height = closeBtnSize;
            if (GUI.Button(closeBtnRect, "x", _closeButtonStyle))
            {
                Close();
            }
            if(_type == MockAdType.Rewarded)
            {
                ShowRewardedCountdown(closeBtnRect);
            }
        }

        /// <summary>
        /// The box sits left of the close button: it starts 100 (scaled) left of the button's xMin
        /// and ends 10 before it, so it is 90 wide at 300 dpi.
        /// </summary>
        private void ShowRewardedCountdown(Rect buttonRect)
        {
            Rect msgRect = buttonRect;
            msgRect.xMin -= AdjustPix(100);
            msgRect.xMax = buttonRect.xMin - AdjustPix(10);
            var elapsed = DateTime.Now - _showAt;
            // The countdown is display only and does not gate Close. After 3.4 s it shows (int)6.6
            // = "6s"; at exactly 10 s it shows "0s", and after that "OK".
            if (elapsed.TotalSeconds > 10)
            {
                GUI.Box(msgRect, "OK", _countdownStyle);
            }
            else
            {
                GUI.Box(msgRect, $"{(int)(10 - elapsed.TotalSeconds)}s", _countdownStyle);
            }
        }
        
        /// <summary>
        /// Restarts the countdown each time. A pending WaitClose survives Hide and Show, and the
        /// source is replaced only after a Close.
        /// </summary>
        public void Show()
        {
            AddToContainer();
            Visible = true;
            if(_closed)
            {
                _waitCloseTask = new TaskCompletionSource<bool>();
                _closed = false;
            }
            _showAt = DateTime.Now;
            
        }
        public void Hide()
        {
            Visible = false;
        }
        /// <summary>
        /// TrySetResult lets a repeated Close pass silently when the source is already completed.
        /// </summary>
        private void Close()
        {
            Hide();
            _closed = true;
            _waitCloseTask.TrySetResult(true);
        }

        /// <summary>
        /// Completes once the close button is pressed. If awaited after a Close and before the next
        /// Show, it returns at once.
        /// </summary>
        public async Task WaitClose()
        {
            await _waitCloseTask.Task;
        }
        public override void OnRemoved()
        {
            // Dropping the id from the registry means a later Create with the same id builds a
            // fresh view, possibly of another type.
            ADViews.Remove(_id);
            base.OnRemoved();
        }
    }
}
