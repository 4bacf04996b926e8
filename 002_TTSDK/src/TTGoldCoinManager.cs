using System;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 抖音小游戏金币服务
    /// </summary>
    public abstract class TTGoldCoinManager
    {
        /// <summary>
        /// 向金币服务请求订单
        /// </summary>
        /// <param name="paramJson">提交给服务端的额外信息，会让开发者服务器透传给金币服务后台</param>
        /// <param name="successCallback">请求成功的回调</param>
        /// <param name="completeCallback">完成（调用成功、失败之前）的回调</param>
        /// <param name="errorCallback">调用失败的回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0",
                   WebGLMethod = "requestGoldOrder")]
        public abstract void RequestGoldOrder(JsonData paramJson,
                                              Action<JsonData> successCallback,
                                              Action completeCallback,
                                              Action<int, string> errorCallback);
    }
}
