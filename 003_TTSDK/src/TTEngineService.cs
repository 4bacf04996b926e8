/*
 * Sends a preferred frame rate to a native engine module. The public call wraps the fps in a
 * JSON-serializable parameter object and hands it to the module's setPreferredFramesPerSecond. The
 * module comes from NativeModuleManager through the private constructor, or is injected through
 * the internal one.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    [JObject]
    class SetPreferredFramesPerSecondParam : IJsonObject
    {
        [JField(Name = "fps")]
        public int Fps;

        /// <summary>
        /// Writes the value under "fps", the same key the JField attribute names, so both
        /// serialization paths agree.
        /// </summary>
        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("fps", Fps);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("fps", ref Fps);
        }
    }
    
    public class TTEngineServiceImpl : TTEngineService
    {
        private const string TAG = nameof(TTEngineServiceImpl);

        #region ---Singleton

        /// <summary>
        /// Static initializers run in textual order, so this is still null when Instance is
        /// initialized, and a new instance is created there.
        /// </summary>
        private static TTEngineServiceImpl _instance;
        
        /// <summary>
        /// TTEngineServiceImpl的共有实例
        /// </summary>
        public static TTEngineServiceImpl Instance = _instance ?? (_instance = new TTEngineServiceImpl());

        /// <summary>
        /// 私有构造函数
        /// </summary>
        TTEngineServiceImpl() : this(NativeModuleManager.Instance.Get<INativeEngineServiceModule>())
        {
        }

        #endregion

        private INativeEngineServiceModule _module;
        
        /// <summary>
        /// 用于测试的构造函数
        /// </summary>
        /// <param name="module"></param>
        internal TTEngineServiceImpl(INativeEngineServiceModule module)
        {
            _module = module;
        }

        public void SetPreferredFramesPerSecond(int fps)
        {
            // Forwards straight to the WebGL path; fps is passed on without any range check.
            SetPreferredFramesPerSecondForWebGL(fps);
        }

        internal void SetPreferredFramesPerSecondForWebGL(int fps)
        {
            var param = new SetPreferredFramesPerSecondParam
            {
                Fps = fps,
            };
            // A null module from the injecting constructor would make this call throw.
            _module.setPreferredFramesPerSecond(param);
        }
    }
}
