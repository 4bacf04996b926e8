/*
 * Defines the cross-game navigation API and the records it works with. NavigateGameInfo describes
 * one target: web or game jump, app id, query, url, video text and text colour. NavigateMsg holds
 * what is kept about the last jump: the target app id, a play time and the developer's custom
 * message. TTNavigateGame is abstract. Its public methods start a jump, read back the last jump
 * and report whether this launch came from another game, while its internal members let the SDK
 * set the target, store the message and set the launch-from-other-game callback.
 */
using UnityEngine;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class NavigateGameInfo
    {
        //小游戏导量类型，有两种web跳转与游戏跳转
        public NavigateGameType m_NaviType;

        //目标游戏的Id
        public string m_AppId;

        public Dictionary<string, string> m_Query;

        public string m_Url;

        //视频文本
        public string m_VideoText;

        // 视频文本色值
        public uint m_TextColor;

        /// <summary>
        /// Joins the fields with colons for logging; the query dictionary is not included.
        /// </summary>
        public override string ToString()
        {
            return m_NaviType.ToString() + " : " + m_AppId + " : " + m_Url + " : " + m_VideoText + " ："+ m_TextColor;
        }
    }

    /// <summary>
    /// Both string fields start empty rather than null, so readers can use them without a null
    /// check.
    /// </summary>
    internal class NavigateMsg
    {
        //导量目标 appid
        public string m_NavigateToAppId = "";

        // 保存时间
        public int m_PlayTime;

        // 业务数据
        public string m_CpCustomizMsg = "";

        public override string ToString()
        {
            return m_NavigateToAppId + " : " + m_PlayTime.ToString() + " : " + m_CpCustomizMsg;
        }
    }
    public abstract class TTNavigateGame
    {
        /// <summary>
        /// 游戏导量接口
        /// </summary>
        /// <param name="slotIndex">用于区分不同跳转配置的广告位的ID</param>
        /// <param name="onNavigateGameReturn">导量成功后返回当前小游戏的委托</param>
        /// <param name="onNavigateGameFail">导量失败回调 暂时只有表示导量失败 不会告知具体失败原因</param>
        /// <param name="navigateExtraParam">导量时透传的额外参数</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract void NavigateToTargetGame(int slotIndex, 
            OnNavigateGameReturn onNavigateGameReturn, 
                OnNavigateGameFail onNavigateGameFail, string navigateExtraParam);
        /// <summary>
        /// 获取上一次导量信息
        /// </summary>
        /// <param name="onNavigateGameReturn">回调 导量目标游戏的appId及运行时长</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract void GetLastNavigateMsg(OnNavigateGameReturn onNavigateGameReturn);

        /// <summary>
        /// 获取是否是导量进入的，若是，则需要上报 onGameLaunchFromOtherSuccess
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract bool IsNavigateFromOtherGame(out string appId, out string navigateExtraParam);

        internal abstract void Init();

        /// <summary>
        /// 返回是否可直接跳转
        /// 不可直接跳转：
        ///     1.播放激励视频 bool: true 可跳转  false 不可直接跳转需要播放视频进行下载
        /// </summary>
        /// <param name="gameInfo"></param>
        /// <returns></returns>
        internal abstract bool NavigateToGame(NavigateGameInfo gameInfo, OnNavigateGameReturn onNavigateGameReturn, string navigateExtraData);

        internal abstract void SaveNavigateMsg();

        /// <summary>
        /// The colour arrives here as a string, although NavigateGameInfo keeps m_TextColor as a
        /// uint.
        /// </summary>
        internal abstract void SetNavigateGameInfo(string appid, Dictionary<string, string> query, string extraData,
        string url, string videoText, string textColor, NavigateGameType navigateGameType);

        internal abstract void SetNavigateMsg(string cpCustomizeMsg);

        internal abstract void SetOnLaunchFromOtherGameCallback(OnLaunchFromOtherGame onLaunchFromOtherGame);

        /// <summary>
        /// This is the delegate type that SetOnLaunchFromOtherGameCallback stores; it receives one
        /// extra-data string.
        /// </summary>
        internal delegate void OnLaunchFromOtherGame(string extraData);
        /// <summary>
        /// 成功回调
        /// </summary>
        /// <param name="appId">appId 若为导量 则为导量目的地的appId</param>
        /// <param name="time">游戏在跳出前已经运行的时长(跳入其他游戏game)</param>
        public delegate void OnNavigateGameReturn(string appId, int time);

        /// <summary>
        /// 失败回调
        /// </summary>
        public delegate void OnNavigateGameFail();
        /// <summary>
        /// 视频关闭回调
        /// </summary>
        public delegate void OnVideoClose();
    }


}
