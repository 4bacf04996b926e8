/*
 * Declares the abstract compass API. Start and stop take parameter objects that carry ICallback
 * result types. OnCompassChanged and OffCompassChanged take a listener that receives an
 * OnCompassChangedResult holding a direction.
 */
using System;

namespace TTSDK
{
    public abstract class TTCompassManager
    {
        public abstract void StartCompass(TTStartCompassParam param);

        public abstract void StopCompass(TTStopCompassParam param);

        public abstract void OnCompassChanged(Action<OnCompassChangedResult> onCompassChanged);

        public abstract void OffCompassChanged(Action<OnCompassChangedResult> onCompassChanged);
    }

    public class TTStartCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
    }

    public class TTStopCompassParam : ICallback<GeneralCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
    }
    
    public class OnCompassChangedResult 
    {
        public double direction;
    }

}
