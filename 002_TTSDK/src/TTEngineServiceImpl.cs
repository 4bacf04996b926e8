/*
 * Passes a requested frame rate to the native engine-service module. SetPreferredFramesPerSecond
 * wraps the value in a parameter object whose only field is written and read under the key fps.
 * The module comes from NativeModuleManager or is supplied through the internal constructor.
 */
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    [JObject]
    internal class SetPreferredFramesPerSecondParam : IJsonObject
    {
        [JField(Name = "fps")]
        public int Fps;

        public virtual void WriteJson(IJsonWriter writer)
        {
            writer.Write("fps", Fps);
        }

        public virtual void ReadJson(IJsonReader reader)
        {
            reader.Read("fps", ref Fps);
        }
    }

    /// <summary>
    /// internal
    /// </summary>
    public class TTEngineServiceImpl : TTEngineService
    {
        private const string TAG = "TTEngineServiceImpl";
        private static TTEngineServiceImpl _instance;
        /// <summary>
        /// _instance is still null when this static initialiser runs, so it builds one instance
        /// through the private constructor and stores it in both fields.
        /// </summary>
        public static TTEngineServiceImpl Instance = _instance ?? (_instance = new TTEngineServiceImpl());

         private INativeEngineServiceModule _module;

        private TTEngineServiceImpl(): this(NativeModuleManager.Instance.Get<INativeEngineServiceModule>()) {}
        internal TTEngineServiceImpl(INativeEngineServiceModule module)
        {
            this._module = module;
        }

        public void SetPreferredFramesPerSecond(int fps)
        {
            SetPreferredFramesPerSecondForWebGL(fps);
        }

        internal void SetPreferredFramesPerSecondForWebGL(int fps)
        {
            _module.setPreferredFramesPerSecond(new SetPreferredFramesPerSecondParam() { Fps = fps });
        }
    }
}
