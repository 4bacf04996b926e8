/*
 * Provides a mock gyroscope whose start and stop both report failure with "not support on mock
 * mode". The single instance lives in the nested InstanceHolder and is reached through
 * SingletonBase. The private constructor stops other code from creating more.
 */
using System;

namespace TTSDK
{
    internal class TTGyroscopeMock : TTGyroscope
    {
        
        private TTGyroscopeMock() { }

        public static TTGyroscopeMock Instance => SingletonBase<InstanceHolder>.Instance.TTGyroscopeInstance;


        /// <summary>
        /// As a nested class, the holder can call the private constructor, which lets it own the
        /// only instance.
        /// </summary>
        private class InstanceHolder:SingletonBase<InstanceHolder>
        {
            public readonly TTGyroscopeMock TTGyroscopeInstance = new TTGyroscopeMock();
        }

        public override void StartGyroscope(double interval = 50, Action<bool, string> statusCallback = null)
        {
            statusCallback?.Invoke(false, "not support on mock mode");
        }

        public override void StopGyroscope(Action<bool, string> statusCallback = null)
        {
            statusCallback?.Invoke(false, "not support on mock mode");
        }
    }
}
