/*
 * Mock device-motion service whose start and stop calls ignore their options and, when given a
 * callback, immediately call OnComplete and then OnSuccess, in that order. A shared instance is
 * exposed through Instance.
 */
namespace TTSDK
{
    public class TTDeviceMotionMock:TTDeviceMotion
    {
        public static TTDeviceMotionMock Instance = new TTDeviceMotionMock();

        public override void StartDeviceMotionListening(Interval interval = Interval.normal, MotionCallback callback = null)
        {
            if (callback!=null)
            {
                callback.OnComplete();
                callback.OnSuccess();
            }
        }

        public override void StopDeviceMotionListening(MotionCallback callback = null)
        {
            if (callback != null)
            {
                callback.OnComplete();
                callback.OnSuccess();
            }
        }
    }
}
