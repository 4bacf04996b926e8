using System;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;


namespace TTSDK
{
    public class TTUserTag
    {
        public int status;
        public string tagId;
        public string templateId;
    }

    public class TTSetGroupTagParam
    {
        /// <summary>
        /// 接口调用成功的回调函数。
        /// </summary>
        public Action<TTSetGroupTagSuccessCallbackResult> success;

        /// <summary>
        /// 接口调用失败的回调函数。
        /// </summary>
        public Action<ErrorInfo> fail;

        /// <summary>
        /// 调用结束的回调函数（调用成功、失败都会执行）。
        /// </summary>
        public Action complete;

        /// <summary>
        /// 玩法的开放id
        /// </summary>
        public string openId;

        /// <summary>
        /// 玩法 id，传入1的倍数即可
        /// </summary>
        public string tagId;

        /// <summary>
        /// 1：set 2：unset
        /// </summary>
        public int status;

        /// <summary>
        /// 开发者联系运营配置的模板id，玩法和tag 的关系对应id 的集合，目前传空
        /// </summary>
        public string templateId;
    }

    public class TTSetGroupTagSuccessCallbackResult
    {
        /// <summary>
        /// 调用结果
        /// </summary>
        public string errMsg;
        public bool isSanboxRequest;
    }

    public class TTGetUserGroupTagInfoParam
    {

        /// <summary>
        ///  接口调用成功的回调函数。
        /// </summary>
        public Action<TTGetUserGroupTagSuccessCallbackResult> success;

        /// <summary>
        /// 接口调用失败的回调函数。
        /// </summary>
        public Action<ErrorInfo> fail;

        /// <summary>
        ///  调用结束的回调函数（调用成功、失败都会执行）。
        /// </summary>
        public Action complete;

        public string openId;  // 玩法的开放id
        /// <summary>
        /// Nullable, unlike the int in TTSetGroupTagParam, so the filter can be left out.
        /// </summary>
        public int? status;    // 1：set 2：unset
        public string templateId;   // 开发者联系运营配置的模板id，玩法和tag 的关系对应id 的集合，目前传空
    }

    public class TTGetUserGroupTagSuccessCallbackResult
    {
        /// <summary>
        /// 调用结果
        /// </summary>
        public string errMsg;
        public TTUserTag[] userGroupTags;
    }
}
