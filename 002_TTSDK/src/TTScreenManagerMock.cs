/*
 * Editor mock of the screen manager: keep-screen-on is only logged; brightness is kept in memory
 * for this play session, starts at 1 (brightest) and only values in 0..1 are accepted, as in
 * TTScreenManagerImpl.
 */
using System;

namespace TTSDK
{
    internal class TTScreenManagerMock : TTScreenManager
    {
        private const string TAG = "TTScreenManagerMock";

        public static readonly TTScreenManagerMock Instance = new TTScreenManagerMock();

        private double m_Brightness = 1;

        public override void SetKeepScreenOn(bool keepScreenOn, Action successCallback = null, Action<string> failCallback = null)
        {
            TTSDKLog.Info(TAG, "SetKeepScreenOn: {0}", keepScreenOn);
            successCallback?.Invoke();
        }

        public override void GetScreenBrightness(Action<double> successCallback = null, Action<string> failCallback = null)
        {
            successCallback?.Invoke(m_Brightness);
        }

        public override void SetScreenBrightness(float value, Action successCallback = null, Action<string> failCallback = null)
        {
            if (value < 0 || value > 1)
            {
                failCallback?.Invoke("SetScreenBrightness value is invalid");
                return;
            }

            m_Brightness = value;
            successCallback?.Invoke();
        }
    }
}
