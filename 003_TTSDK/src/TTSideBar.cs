/*
 * Declares the side bar and promotion operations that a platform implementation must provide. Each
 * takes success, complete and error callbacks, and error receives an int and a string. The
 * TTVersion attribute on each operation records a minimum Android container version and a WebGL
 * method name; NavigateToScene and NavigateToSceneV2 share the navigateToScene method.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public abstract class TTSideBar
    {
        public enum SceneEnum
        {
            SideBar = 0,
        }

        [TTVersion(MinTTContainerAndroidVersion = "5.48.0", WebGLMethod = "checkScene")]
        public abstract void CheckScene(SceneEnum scene, Action<bool> success, Action complete, Action<int, string> error);


        [TTVersion(MinTTContainerAndroidVersion = "5.48.0", WebGLMethod = "navigateToScene")]
        public abstract void NavigateToScene(SceneEnum scene, Action success, Action complete, Action<int, string> error);

        /// <summary>
        /// NavigateToScene V2
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.48.0", WebGLMethod = "navigateToScene")]
        public abstract void NavigateToSceneV2(JsonData data, Action success, Action complete, Action<int, string> error);

        /// <summary>
        /// The promotion calls need an older minimum version than the scene calls, and they return
        /// raw JsonData on success.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", WebGLMethod = "requestPromotionActivity")]
        public abstract void RequestPromotionActivity(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error);

        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", WebGLMethod = "receiveCoupon")]
        public abstract void ReceiveCoupon(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error);
    }
}
