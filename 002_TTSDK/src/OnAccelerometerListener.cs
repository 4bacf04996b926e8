/*
 * Holds a settable delegate that receives each accelerometer reading as its x, y and z components.
 */
using TTSDK.UNBridgeLib.LitJson;


namespace TTSDK
{
    /// <summary>
    /// 手机加速度传感器监听类方法
    /// </summary>
    public class OnAccelerometerListener
    {
        public OnAccelerometerChangedDelegate OnAccelerometerChanged { get; set; }
        public delegate void OnAccelerometerChangedDelegate(double x, double y, double z);
    }
}
