using System;

namespace TTSDK
{
    class TTGyroscopeMock : TTGyroscope
    {

        public static TTGyroscopeMock Instance => SingletonBase<InstanceHolder>.Instance.TTGyroscopeInstance;

        class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public readonly TTGyroscopeMock TTGyroscopeInstance = new TTGyroscopeMock();
        }

        private TTGyroscopeMock() { }

        public override void StartGyroscope(double interval = 50.0, Action<bool, string> statusCallback = null)
        {
            statusCallback?.Invoke(false, "not support on mock mode");
        }


        public override void StopGyroscope(Action<bool, string> statusCallback = null)
        {
            statusCallback?.Invoke(false, "not support on mock mode");
        }
    }
}
