/*
 * Implements the favorite and revisit guides on top of the bridge, as a singleton reached through
 * InstanceHolder. ShowFavoriteGuide checks CanIUse, maps the style to type and position strings,
 * shortens long text and calls showFavouriteGuide. ShowRevisitGuide checks CanIUse and reports the
 * bridge outcome through its callback. Collect, CancelCollection and IsCollected do not call the
 * bridge and always report false.
 */
using System;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    internal sealed class TTFavoriteImpl : TTFavorite
    {
        private const string TAG = "TTFavoriteImpl";
        
        /// <summary>
        /// tip bar最大显示字符数
        /// </summary>
        private const int MAX_CHARACTER_COUNT = 12;
        
        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTFavoriteImpl s_Instance = new TTFavoriteImpl();
        }
            
        private TTFavoriteImpl()
        {
        }

        public static TTFavoriteImpl Instance => InstanceHolder.Instance.s_Instance;
        
        /// <summary>
        /// 引流收藏
        /// </summary>
        /// <param name="style">引导样式</param> 
        /// <param name="content">收藏引流描述</param> 
        public override void ShowFavoriteGuide(Style style = Style.BottomBar, string content = "")
        {
            if (!CanIUse.ShowFavoriteGuide)
            {
                ShowNotSupportMessage("TTFavorite.ShowFavoriteGuide");
                return;
            }
            // IsCollected here always returns false, so this check never stops the guide.
            if(IsCollected())
            {
                return;
            }
            JsonData param = new JsonData();
            // Style.Tip gives type "tip" and any other style gives "bar". Only Style.OverTab gives
            // position "overtab"; all others give "bottom".
            param["type"] = style == Style.Tip ? "tip" : "bar";
            param["position"] = style == Style.OverTab ? "overtab" : "bottom";
            if (content == null)
            {
                content = "";
            }

            // Text of 12 or more characters keeps its first 11 and gains "...". For example, a
            // 15-character text becomes 14 characters, and an 11-character text is sent unchanged.
            if (content.Length >= MAX_CHARACTER_COUNT)
            {
                content = content.Substring(0, MAX_CHARACTER_COUNT - 1) + "...";
            }
            param["content"] = content;
            // The timeout is Int64.MaxValue and no OnTimeout handler is set; success is ignored
            // and failure is only logged.
            UNBridge.Call("showFavouriteGuide", param, new BridgeCallBack
            {
                OnSuccess = (JsonData jsonData) => { },
                OnFail = (ErrorInfo errorInfo) => { TTSDKLog.Error(TAG, "showFavouriteGuide failed, errCode: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg); }
            }, Int64.MaxValue);
        }
        
        /// <summary>
        /// 跳转收藏页
        /// </summary> 
        public override void Collect(Action<bool> callback)
        {
            // Reports false at once without contacting the bridge.
            callback?.Invoke(false);
        }

        /// <summary>
        /// 触发引导用户主动取消小游戏收藏的交互
        /// </summary> 
        public override void CancelCollection(Action<bool> callback)
        {
            callback?.Invoke(false);
        }

        /// <summary>
        /// 判断是否已经收藏
        /// </summary> 
        public override bool IsCollected()
        {
            return false;
        }
    
        /// <summary>
        /// 关注引流
        /// </summary> 
        public override void ShowRevisitGuide(Action<bool> callback)
        {
            if (!CanIUse.ShowRevisitGuide)
            {
                ShowNotSupportMessage("TTFavorite.ShowRevisitGuide");
                // Callers get false both when the API is unavailable and when the bridge call
                // fails.
                callback?.Invoke(false);
                return;
            }
            UNBridge.Call("showRevisitGuide", null, new BridgeCallBack
            {
                OnSuccess = (JsonData _) => { callback?.Invoke(true); },
                OnFail = (ErrorInfo errorInfo) => { TTSDKLog.Error(TAG, "ShowRevisitGuide failed, errCode: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg); callback?.Invoke(false); }
            }, Int64.MaxValue);
        }
    }
}
