using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 平台判断相关
    /// </summary>
    public static class TTPlatform
    {

        /// <summary>
        /// Cached after the first call to IsTuanjie; the None value means it has not been
        /// computed yet.
        /// </summary>
        private static EngineDistribution _engineDistribution;

        public static bool IsTuanjie()
        {
            if (_engineDistribution == EngineDistribution.None)
            {
                // The engine is treated as Tuanjie when the version string contains a "t"
                // anywhere; otherwise it is Unity. The result is computed once and reused.
                _engineDistribution = Application.unityVersion.Contains("t") ? EngineDistribution.Tuanjie : EngineDistribution.Unity;
            }
            return _engineDistribution == EngineDistribution.Tuanjie;
        }
        
        public static bool IsWebGL()
        {
            RuntimePlatform platform = Application.platform;
            // WebGLPlayer always counts as WebGL. GLESEmulation counts only on Tuanjie.
            return platform == RuntimePlatform.WebGLPlayer || 
                (IsTuanjie() && platform == RuntimePlatform.GLESEmulation);
        }
        
        public static bool IsAndroid()
        {
            return false;
        }
    }
}
