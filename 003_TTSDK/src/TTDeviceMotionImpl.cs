/*
 * Passes device motion readings from the host bridge to the singleton's OnDeviceMotionChange
 * delegate, and starts or stops that stream. Creating the static Instance runs the private
 * constructor, which registers the listener for onDeviceMotionChange, so registration happens
 * once, when the class is first used. Start and Stop each send one bridge call and report the
 * outcome to an optional MotionCallback. In every branch OnComplete is called before OnSuccess or
 * OnFailed.
 */
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 手机系统在三个方位轴线上进行移动和旋转事件的监听
    /// </summary>
    public class TTDeviceMotionImpl : TTDeviceMotion
    {
        private const string TAG = "TTDeviceMotionImpl";

        private const string ON_DEVICE_MOTION_CHANGE = "onDeviceMotionChange";

        public static readonly TTDeviceMotionImpl Instance = new TTDeviceMotionImpl();

        internal class OnDeviceMotionChangeListener : IBridgeAPI
        {
            /// <summary>
            /// Held so that each event reaches the delegate on the instance that registered this
            /// listener.
            /// </summary>
            private TTDeviceMotionImpl _impl;

            public OnDeviceMotionChangeListener(TTDeviceMotionImpl impl)
            {
                this._impl = impl;
            }

            
            public void OnCall(UNBridgeContext context, JsonData jsonData)
            {
                double alpha = 0;
                double beta = 0;
                double gamma = 0;
                // A null payload still fires the delegate, with all three axes at 0.
                if (jsonData != null)
                {
                    // Each axis defaults to 0 when it is missing or not a number; integer
                    // values without a decimal point are read as their numeric value.
                    if (jsonData.ContainsKey("alpha")) {
                        alpha = ReadAxis(jsonData["alpha"]);
                    }
                    if (jsonData.ContainsKey("beta")) {
                        beta = ReadAxis(jsonData["beta"]);
                    }
                    if (jsonData.ContainsKey("gamma")) {
                        gamma = ReadAxis(jsonData["gamma"]);
                    }
                }

                _impl.OnDeviceMotionChange?.Invoke(alpha, beta, gamma);
            }

            /// <summary>
            /// Unlike the accelerometer handler, this never throws on a wrong kind: strings,
            /// booleans and other kinds give 0.
            /// </summary>
            private static double ReadAxis(JsonData value)
            {
                if (value == null) return 0;
                if (value.IsDouble) return (double) value;
                if (value.IsInt) return (int) value;
                if (value.IsLong) return (long) value;
                return 0;
            }
        }

        /// <summary>
        /// Private, so the only instance is the static Instance, and the event is registered just
        /// once.
        /// </summary>
        TTDeviceMotionImpl() {
            UNBridge.RegisterAPI(ON_DEVICE_MOTION_CHANGE, new OnDeviceMotionChangeListener(this));
        }
        
        public override void StartDeviceMotionListening(Interval interval = Interval.normal, MotionCallback callback = null)
        {
            // The interval is sent as the enum member's name; for example, Interval.normal becomes
            // "normal".
            JsonData param = new JsonData() {
                ["interval"] = new JsonData (interval.ToString()),
            };

            UNBridge.Call ("startDeviceMotionListening", param, new BridgeCallBack {
                OnSuccess = (JsonData _) => {
                    callback?.OnComplete();
                    callback?.OnSuccess();
                },
                OnFail    = (ErrorInfo errorInfo) => {
                    callback?.OnComplete();
                    callback?.OnFailed(errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () => {
                    callback?.OnComplete();
                    // A timeout is reported with code -1 and a fixed message that names the bridge
                    // method.
                    callback?.OnFailed(-1, "call startDeviceMotionListening timeout");
                }
            });
        }
        
        
        public override void StopDeviceMotionListening(MotionCallback callback = null)
        {
            UNBridge.Call ("stopDeviceMotionListening", null, new BridgeCallBack {
                OnSuccess = (JsonData _) => {
                    callback?.OnComplete();
                    callback?.OnSuccess();
                },
                OnFail    = (ErrorInfo errorInfo) => {
                    callback?.OnComplete();
                    callback?.OnFailed(errorInfo.ErrorCode, errorInfo.ErrMsg);
                },
                OnTimeout = () => {
                    callback?.OnComplete();
                    callback?.OnFailed(-1, "call stopDeviceMotionListening timeout");
                }
            });
        }
    }
}
