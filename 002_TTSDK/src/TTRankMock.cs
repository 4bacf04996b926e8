/*
 * Implements the rank API for mock mode: each of the three calls fails at once through its
 * callback with a fixed not-supported message, and does nothing when no callback is given.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTRankMock : TTRank
    {
        public static readonly TTRankMock Instance = new TTRankMock();

        private const string TAG = "TTRankMock";

        public override void SetImRankDataV2(JsonData paramJson, Action<bool, string> action = null)
        {
            action?.Invoke(false, "not support on mock mode");
        }

        public override void GetImRankListV2(JsonData paramJson, Action<bool, string> action = null)
        {
            action?.Invoke(false, "not support on mock mode");
        }

        /// <summary>
        /// Only the fail callback is used; the success callback is never invoked.
        /// </summary>
        public override void GetImRankDataV2(JsonData paramJson,
            OnGetRankDataSuccessCallback onGetRankDataSuccessCallback,
            OnGetRankDataFailCallback onGetRankDataFailCallback)
        {
            onGetRankDataFailCallback?.Invoke("not support on mock mode");
        }
    }
}
