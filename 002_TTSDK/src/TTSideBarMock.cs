using TTSDK.UNBridgeLib.LitJson;
using System;

namespace TTSDK
{
    public class TTSideBarMock : TTSideBar
    {
        /// <summary>
        /// One shared instance is exposed, since the class holds no state besides a constant.
        /// </summary>
        public static readonly TTSideBarMock Instance = new TTSideBarMock();
        private const string TAG = "TTSideBarMock";
        
        public override void CheckScene(TTSideBar.SceneEnum scene, Action<bool> success, Action complete, Action<int, string> error)
        {
            // Always reports the scene as unavailable by passing false.
            success?.Invoke(false);
            complete?.Invoke();
        }

        public override void NavigateToScene(TTSideBar.SceneEnum scene, Action success, Action complete, Action<int, string> error)
        {
            success?.Invoke();
            complete?.Invoke();
        }

        public override void NavigateToSceneV2(JsonData data, Action success, Action complete, Action<int, string> error)
        {
            success?.Invoke();
            complete?.Invoke();
        }

        public override void RequestPromotionActivity(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error)
        {
            // Success receives an empty JsonData, not real activity data.
            success?.Invoke(new JsonData());
            complete?.Invoke();
        }

		public override void ReceiveCoupon(JsonData data, Action<JsonData> success, Action complete, Action<int, string> error) {
			// As with the promotion request, success receives an empty JsonData.
			success?.Invoke(new JsonData());
			complete?.Invoke();
        }
    }
}
