/*
 * Declares the compass API as an abstract class for a platform subclass to implement. Start and
 * stop calls take parameter objects that carry only callbacks, and heading updates reach listeners
 * registered with OnCompassChanged as OnCompassChangedResult values.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTStartCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {

    }
    public class TTStopCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    { }

    public class OnCompassChangedResult
    {
        public double direction;
    }
    public abstract class TTCompassManager
    {
        public abstract void StartCompass(TTStartCompassParam param);
        public abstract void StopCompass(TTStopCompassParam param);
        public abstract void OnCompassChanged(Action<OnCompassChangedResult> onCompassChanged);
        public abstract void OffCompassChanged(Action<OnCompassChangedResult> onCompassChanged);
    }
}
