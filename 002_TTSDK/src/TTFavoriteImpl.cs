/*
 * Builds and sends the host request that shows a favourites guide, and answers the collection
 * calls locally. ShowFavoriteGuide maps the Style choice onto a type and a position field,
 * shortens long content, and hands the JSON to UNBridge with callbacks that only log. Collect,
 * CancelCollection and IsCollected never reach the host: they log a warning and report false.
 * ShowRevisitGuide sends a request without data and reports its outcome to the callback. The
 * single instance is built through a nested SingletonBase holder, and the private constructor
 * keeps other code from creating more.
 */
using System;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal sealed class TTFavoriteImpl : TTFavorite
    {
        private const string TAG = "TTFavoriteImpl";

        private const int MAX_CHARACTER_COUNT = 12;

        public static TTFavoriteImpl Instance => InstanceHolder.Instance.s_Instance;

        private TTFavoriteImpl()
        {
        }

        public override void ShowFavoriteGuide(Style style = Style.BottomBar, string content = "")
        {
            if (IsCollected())
            {
                TTSDKLog.Warning(TAG, "game is collected");
                return;
            }

            JsonData jsonData = new JsonData();
            // Style maps as: Tip gives type tip at bottom, BottomBar gives bar at bottom, TopBar
            // gives bar at overtab.
            if (style == Style.Tip)
            {
                jsonData["type"] = "tip";
            }
            else
            {
                jsonData["type"] = "bar";
            }

            if (style == Style.TopBar)
            {
                jsonData["position"] = "overtab";
            }
            else
            {
                jsonData["position"] = "bottom";
            }

            // null becomes empty so the Length check below cannot throw.
            if (content == null) content = "";
            // Content of 12 or more characters keeps its first 11 and gains "...": a 12-character
            // text becomes 14 characters long, while an 11-character text is sent unchanged.
            if (content.Length >= MAX_CHARACTER_COUNT)
            {
                content = content.Substring(0, MAX_CHARACTER_COUNT-1) + "...";
            }

            jsonData["content"] = content;

            TTSDKLog.Debug(TAG, "ShowFavoriteGuide dispatch");
            // long.MaxValue is passed as the timeout, the largest value the parameter allows.
            UNBridge.Call("showFavouriteGuide", jsonData, new BridgeCallBack
            {
                OnSuccess = (data) => { TTSDKLog.Info(TAG, "showFavouriteGuide success"); },
                OnFail = (errorInfo) =>
                {
                    TTSDKLog.Error(TAG, "showFavouriteGuide failed, errCode: {0}, errMsg: {1}",
                        errorInfo.ErrorCode, errorInfo.ErrMsg);
                }
            }, long.MaxValue);
        }

        public override void Collect(Action<bool> callback)
        {
            TTSDKLog.Warning($"{TAG}", "当前接口不能在WebGL下使用");
            callback?.Invoke(false);
        }

        public override void CancelCollection(Action<bool> callback)
        {
            TTSDKLog.Warning($"{TAG}", "当前接口不能在WebGL下使用");
            callback?.Invoke(false);
        }

        public override bool IsCollected()
        {
            TTSDKLog.Warning($"{TAG}", "当前接口不能在WebGL下使用");
            return false;
        }

        public override void ShowRevisitGuide(Action<bool> callback)
        {
            TTSDKLog.Debug($"{TAG}", "showRevisitGuide called");
            UNBridge.Call("showRevisitGuide", null, new BridgeCallBack()
            {
                OnSuccess = _ => { TTSDKLog.Info($"{TAG}", "ShowRevisitGuide success"); callback?.Invoke(true); },
                OnFail = (errorInfo) => { TTSDKLog.Error(TAG, "ShowRevisitGuide failed, errCode: {0}, errMsg: {1}",
                    errorInfo.ErrorCode, errorInfo.ErrMsg); callback?.Invoke(false); }
            }, long.MaxValue);
        }

        private class InstanceHolder: SingletonBase<InstanceHolder>
        {
            public TTFavoriteImpl s_Instance = new TTFavoriteImpl();
        }
    }
}
