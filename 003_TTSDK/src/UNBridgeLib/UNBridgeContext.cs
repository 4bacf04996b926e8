using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK.UNBridgeLib
{
    /// <summary>
    /// One call of a registered API from the container. The API answers the container through
    /// CallBackResult or CallBackFailed; a call the container made without a callback id takes no
    /// answer.
    /// </summary>
    public class UNBridgeContext
    {
        /// <summary>
        /// Message type of WebGlUtils.CallNative that carries an answer back to the container.
        /// </summary>
        private const int TypeCallback = 3;

        private readonly string _target;
        private readonly string _callbackId;

        internal UNBridgeContext(string target, string callbackId)
        {
            _target = target;
            _callbackId = callbackId;
        }

        public void CallBackResult(JsonData data)
        {
            Reply(new JsonData
            {
                ["code"] = 0,
                ["data"] = data,
            });
        }

        public void CallBackFailed(int code, string failMsg)
        {
            Reply(new JsonData
            {
                ["code"] = code,
                ["errMsg"] = failMsg,
            });
        }

        private void Reply(JsonData result)
        {
            if (string.IsNullOrEmpty(_callbackId))
            {
                return;
            }

            WebGlUtils.CallNative(TypeCallback, _target, result, _callbackId);
        }
    }
}
