/*
 * Each class implements one native module interface by forwarding calls through the ICallBridge
 * that Init supplies. Methods serialise their parameter to JsonData, send it under a fixed API
 * name, and convert the bridge result into a typed CallResult. Events register a callback with
 * BridgeCore the first time a handler is added. That callback deserialises each incoming payload
 * and passes it to every current handler. Init must run before any method that uses the bridge,
 * because the bridge field starts out null.
 */
using System;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    // ReSharper disable All
    internal class INativePayServiceModuleImpl :INativePayServiceModule, INativeModule
    {
        /// <summary>
        /// Stays null until Init runs; this module only receives events, so nothing here reads it.
        /// </summary>
        ICallBridge _callBridge = null;
        
        /// <summary>
        /// The handler list for the event, plus a flag that records whether the BridgeCore callback
        /// has been registered; the flag is set once and never cleared.
        /// </summary>
        private Action<BuyGiftResult> _onBuyGiftCallback = null;
        private Boolean _onBuyGiftCallbackInit = false;

        /// <summary>
        /// The manager argument is not kept; only the bridge is stored, to be used by later calls.
        /// </summary>
        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<BuyGiftResult> onBuyGiftCallback
        {
            add {
                // BridgeCore registration happens only on the first subscription, so any number of
                // handlers shares one native callback.
                if (!_onBuyGiftCallbackInit)
                {
                    BridgeCore.RegisterAPI("onBuyGiftCallback", new EventCallback(Callback_onBuyGiftCallback));
                    _onBuyGiftCallbackInit = true;
                }
                _onBuyGiftCallback += value;
            }
            remove{
                // Removing the last handler leaves the BridgeCore registration in place; later
                // events reach an empty delegate and are dropped by the null-conditional invoke.
                _onBuyGiftCallback -= value;
            }
        }
        
        private void Callback_onBuyGiftCallback(UNBridgeContext context, JsonData jsonData)
        {
            // Converts the raw bridge payload into the typed result once, then passes that same
            // object to every subscribed handler.
            BuyGiftResult result = jsonData.ToJObject<BuyGiftResult>();
            
            _onBuyGiftCallback?.Invoke(result);
        }
    }
    
    /// <summary>
    /// The orientation module pairs one lazily registered event with one bridge call, and follows
    /// the same event pattern as the pay service.
    /// </summary>
    internal class INativeDeviceManagerModuleImpl :INativeDeviceManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        
        private Action<OnDeviceOrientationChangeResult> _onDeviceOrientationChange = null;
        private Boolean _onDeviceOrientationChangeInit = false;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<OnDeviceOrientationChangeResult> onDeviceOrientationChange
        {
            add {
                if (!_onDeviceOrientationChangeInit)
                {
                    BridgeCore.RegisterAPI("onDeviceOrientationChange", new EventCallback(Callback_onDeviceOrientationChange));
                    _onDeviceOrientationChangeInit = true;
                }
                _onDeviceOrientationChange += value;
            }
            remove{
                _onDeviceOrientationChange -= value;
            }
        }
        
        private void Callback_onDeviceOrientationChange(UNBridgeContext context, JsonData jsonData)
        {
            OnDeviceOrientationChangeResult result = jsonData.ToJObject<OnDeviceOrientationChangeResult>();
            
            _onDeviceOrientationChange?.Invoke(result);
        }

		/// <summary>
		/// Validation happens during serialisation: a field that fails throws
		/// InvalidJFieldException, and the catch turns it into a failed CallResult, so callers see
		/// the error in the result and not as a thrown exception.
		/// </summary>
		public async Task<CallResult<SuccessResult>> setDeviceOrientation(SetDeviceOrientationParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<SuccessResult>.CreateFailed(e);
			}
			// The string is the API name sent across the bridge and is independent of the C#
			// method name; To converts the raw result into the typed success payload.
			return (await _callBridge.Call("setDeviceOrientation", jParam, 0L)).To<SuccessResult>();
		}

    }
    
    internal class INativeLogManagerModuleImpl :INativeLogManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

		/// <summary>
		/// Returns the untyped bridge result as it is, because this call has no success payload
		/// type.
		/// </summary>
		public async Task<CallResult> operateFeedbackLog(OperateFeedbackLogParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult.CreateFailed(e);
			}
			return (await _callBridge.Call("operateFeedbackLog", jParam, 0L));
		}

    }
    
    internal class INativeEngineServiceModuleImpl :INativeEngineServiceModule, INativeModule
    {
        ICallBridge _callBridge = null;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

		/// <summary>
		/// Same serialise-then-call pattern; a parameter that fails validation gives a failed
		/// result and the bridge is never called.
		/// </summary>
		public async Task<CallResult> setPreferredFramesPerSecond(SetPreferredFramesPerSecondParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult.CreateFailed(e);
			}
			return (await _callBridge.Call("setPreferredFramesPerSecond", jParam, 0L));
		}

    }
    
    internal class INativeNavigateManagerModuleImpl :INativeNavigateManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

		/// <summary>
		/// A validation failure returns early, before _callBridge is touched.
		/// </summary>
		public async Task<CallResult<NavigateToMiniProgramSuccessResult>> navigateToMiniProgram(NavigateToMiniProgramParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<NavigateToMiniProgramSuccessResult>.CreateFailed(e);
			}
			return (await _callBridge.Call("navigateToMiniProgram", jParam, 0L)).To<NavigateToMiniProgramSuccessResult>();
		}

    }
    
    internal class INativeFeedManagerModuleImpl :INativeFeedManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        
        /// <summary>
        /// Same lazy-registration pair as the other events; the flag stays true once the BridgeCore
        /// callback exists.
        /// </summary>
        private Action<OnFeedStatusChangeResult> _onFeedStatusChange = null;
        private Boolean _onFeedStatusChangeInit = false;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<OnFeedStatusChangeResult> onFeedStatusChange
        {
            add {
                if (!_onFeedStatusChangeInit)
                {
                    BridgeCore.RegisterAPI("onFeedStatusChange", new EventCallback(Callback_onFeedStatusChange));
                    _onFeedStatusChangeInit = true;
                }
                _onFeedStatusChange += value;
            }
            remove{
                _onFeedStatusChange -= value;
            }
        }
        
        private void Callback_onFeedStatusChange(UNBridgeContext context, JsonData jsonData)
        {
            OnFeedStatusChangeResult result = jsonData.ToJObject<OnFeedStatusChangeResult>();
            
            _onFeedStatusChange?.Invoke(result);
        }

		/// <summary>
		/// Store and fetch are separate bridge APIs; each serialises its own parameter type and
		/// maps the result to its own success type.
		/// </summary>
		public async Task<CallResult<StoreFeedDataSuccessResult>> storeFeedData(StoreFeedDataParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<StoreFeedDataSuccessResult>.CreateFailed(e);
			}
			return (await _callBridge.Call("storeFeedData", jParam, 0L)).To<StoreFeedDataSuccessResult>();
		}

		public async Task<CallResult<GetFeedDataSuccessResult>> getFeedData(GetFeedDataParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<GetFeedDataSuccessResult>.CreateFailed(e);
			}
			return (await _callBridge.Call("getFeedData", jParam, 0L)).To<GetFeedDataSuccessResult>();
		}

    }
    
    internal class INativeLiveManagerModuleImpl :INativeLiveManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        
        /// <summary>
        /// Two independent event pairs, each with its own handler list and its own registration
        /// flag, so subscribing to one does not register the other.
        /// </summary>
        private Action<OnXScreenSizeChangeResult> _onXScreenSizeChange = null;
        private Boolean _onXScreenSizeChangeInit = false;
        private Action<OnInstantPlayStatusChangeResult> _onInstantPlayStatusChange = null;
        private Boolean _onInstantPlayStatusChangeInit = false;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<OnXScreenSizeChangeResult> onXScreenSizeChange
        {
            add {
                if (!_onXScreenSizeChangeInit)
                {
                    BridgeCore.RegisterAPI("onXScreenSizeChange", new EventCallback(Callback_onXScreenSizeChange));
                    _onXScreenSizeChangeInit = true;
                }
                _onXScreenSizeChange += value;
            }
            remove{
                _onXScreenSizeChange -= value;
            }
        }
        
        private void Callback_onXScreenSizeChange(UNBridgeContext context, JsonData jsonData)
        {
            OnXScreenSizeChangeResult result = jsonData.ToJObject<OnXScreenSizeChangeResult>();
            
            _onXScreenSizeChange?.Invoke(result);
        }
        
        public event Action<OnInstantPlayStatusChangeResult> onInstantPlayStatusChange
        {
            add {
                if (!_onInstantPlayStatusChangeInit)
                {
                    // Registered under its own name, so it is registered separately from
                    // onXScreenSizeChange.
                    BridgeCore.RegisterAPI("onInstantPlayStatusChange", new EventCallback(Callback_onInstantPlayStatusChange));
                    _onInstantPlayStatusChangeInit = true;
                }
                _onInstantPlayStatusChange += value;
            }
            remove{
                _onInstantPlayStatusChange -= value;
            }
        }
        
        private void Callback_onInstantPlayStatusChange(UNBridgeContext context, JsonData jsonData)
        {
            OnInstantPlayStatusChangeResult result = jsonData.ToJObject<OnInstantPlayStatusChangeResult>();
            
            _onInstantPlayStatusChange?.Invoke(result);
        }

		/// <summary>
		/// Live status query and live operation are separate bridge APIs; both return a failed
		/// result, without calling the bridge, when their parameter does not serialise.
		/// </summary>
		public async Task<CallResult<GetLiveStatusSuccessResult>> getLiveStatus(GetLiveStatusParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<GetLiveStatusSuccessResult>.CreateFailed(e);
			}
			return (await _callBridge.Call("getLiveStatus", jParam, 0L)).To<GetLiveStatusSuccessResult>();
		}

		public async Task<CallResult<OperateGameLiveSuccessResult>> operateGameLive(OperateGameLiveParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult<OperateGameLiveSuccessResult>.CreateFailed(e);
			}
			return (await _callBridge.Call("operateGameLive", jParam, 0L)).To<OperateGameLiveSuccessResult>();
		}

    }
    
    internal class INativeRealtimeLogManagerModuleImpl :INativeRealtimeLogManagerModule, INativeModule
    {
        ICallBridge _callBridge = null;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

		/// <summary>
		/// The three realtime-log calls take the same parameter type and differ only in the API
		/// name they send.
		/// </summary>
		public async Task<CallResult> addFilterMsg(OperateRealtimeLogParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult.CreateFailed(e);
			}
			return (await _callBridge.Call("addFilterMsg", jParam, 0L));
		}

		public async Task<CallResult> setFilterMsg(OperateRealtimeLogParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult.CreateFailed(e);
			}
			return (await _callBridge.Call("setFilterMsg", jParam, 0L));
		}

		public async Task<CallResult> sendRealtimeLog(OperateRealtimeLogParam param){
			JsonData jParam;
			try{
				jParam = param.ToJData();
			}catch(InvalidJFieldException e){
				 return CallResult.CreateFailed(e);
			}
			return (await _callBridge.Call("sendRealtimeLog", jParam, 0L));
		}

    }
    
    internal class INativeVibrateServiceModuleImpl :INativeVibrateServiceModule, INativeModule
    {
        ICallBridge _callBridge = null;
        

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }

		/// <summary>
		/// There is no parameter, so null is sent as the payload and there is no serialisation
		/// failure path.
		/// </summary>
		public async Task<CallResult<VibrateShortSuccessResult>> vibrateShort(){
			return (await _callBridge.Call("vibrateShort", null, 0L)).To<VibrateShortSuccessResult>();
		}

		public async Task<CallResult<VibrateLongSuccessResult>> vibrateLong(){
			return (await _callBridge.Call("vibrateLong", null, 0L)).To<VibrateLongSuccessResult>();
		}

    }
    
    internal class INativeNetworkServiceModuleImpl :INativeNetworkServiceModule, INativeModule
    {
        ICallBridge _callBridge = null;
        
        private Action<OnNetworkStatusChangeResult> _onNetworkStatusChange = null;
        private Boolean _onNetworkStatusChangeInit = false;
        /// <summary>
        /// Holds handlers of type OnNetworkWeakChangeResult, while the bridge event itself is
        /// registered under the name onNetworkLevelChange.
        /// </summary>
        private Action<OnNetworkWeakChangeResult> _onNetworkLevelChange = null;
        private Boolean _onNetworkLevelChangeInit = false;

        public void Init(INativeModuleManager manager, ICallBridge bridge)
        {
            _callBridge = bridge;
        }
        
        public event Action<OnNetworkStatusChangeResult> onNetworkStatusChange
        {
            add {
                if (!_onNetworkStatusChangeInit)
                {
                    BridgeCore.RegisterAPI("onNetworkStatusChange", new EventCallback(Callback_onNetworkStatusChange));
                    _onNetworkStatusChangeInit = true;
                }
                _onNetworkStatusChange += value;
            }
            remove{
                _onNetworkStatusChange -= value;
            }
        }
        
        private void Callback_onNetworkStatusChange(UNBridgeContext context, JsonData jsonData)
        {
            OnNetworkStatusChangeResult result = jsonData.ToJObject<OnNetworkStatusChangeResult>();
            
            _onNetworkStatusChange?.Invoke(result);
        }
        
        public event Action<OnNetworkWeakChangeResult> onNetworkLevelChange
        {
            add {
                if (!_onNetworkLevelChangeInit)
                {
                    // The name passed to BridgeCore is onNetworkLevelChange, although the payload
                    // is parsed as OnNetworkWeakChangeResult.
                    BridgeCore.RegisterAPI("onNetworkLevelChange", new EventCallback(Callback_onNetworkLevelChange));
                    _onNetworkLevelChangeInit = true;
                }
                _onNetworkLevelChange += value;
            }
            remove{
                _onNetworkLevelChange -= value;
            }
        }
        
        private void Callback_onNetworkLevelChange(UNBridgeContext context, JsonData jsonData)
        {
            OnNetworkWeakChangeResult result = jsonData.ToJObject<OnNetworkWeakChangeResult>();
            
            _onNetworkLevelChange?.Invoke(result);
        }

		/// <summary>
		/// Like the vibrate calls, this sends a null payload and maps the reply to
		/// GetNetworkSuccessResult.
		/// </summary>
		public async Task<CallResult<GetNetworkSuccessResult>> getNetworkType(){
			return (await _callBridge.Call("getNetworkType", null, 0L)).To<GetNetworkSuccessResult>();
		}

    }

}
