/*
 * Editor mock of game-to-game navigation. There is no host to jump to, so a navigation is logged,
 * recorded as the last navigation message and reported back at once as a return from the target
 * game. The slot list is the project's local navigate list (Resources/game) plus the entries set
 * through SetNavigateGameInfo; no server list is fetched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TTSDK
{
    internal class NavigateGameMock : TTNavigateGame
    {
        private const string TAG = "NavigateGameMock";

        private readonly List<NavigateGameInfo> m_AppId2Info = new List<NavigateGameInfo>();
        private string m_CpCustomizeMsg = "";
        private NavigateMsg m_LastNavigateMsg;

        public override void NavigateToTargetGame(int slotIndex,
            TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn,
            TTNavigateGame.OnNavigateGameFail onNavigateGameFail,
            string navigateExtraParam)
        {
            // An empty list or a slot out of range fails, as on the container.
            if (slotIndex < 0 || slotIndex >= m_AppId2Info.Count
                || !NavigateToGame(m_AppId2Info[slotIndex], onNavigateGameReturn, navigateExtraParam))
            {
                onNavigateGameFail?.Invoke();
            }
        }

        public override void GetLastNavigateMsg(TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn)
        {
            if (m_LastNavigateMsg != null)
            {
                onNavigateGameReturn?.Invoke(m_LastNavigateMsg.m_NavigateToAppId, m_LastNavigateMsg.m_PlayTime);
            }
        }

        /// <summary>
        /// The editor is never launched from another game.
        /// </summary>
        public override bool IsNavigateFromOtherGame(out string appId, out string navigateExtraParam)
        {
            appId = "";
            navigateExtraParam = "";
            return false;
        }

        internal override void Init()
        {
            JsonData localNavigateListJD = TTLocalNavigateList.GetLocalNavigateList();
            if (localNavigateListJD.IsArray)
            {
                foreach (JsonData j in localNavigateListJD)
                {
                    SetNavigateGameInfo(j.ContainsKey("navigate_app_id") ? (string)j["navigate_app_id"] : "",
                        null, "", "", "", "0", NavigateGameType.Local);
                }
            }
        }

        internal override bool NavigateToGame(NavigateGameInfo gameInfo, TTNavigateGame.OnNavigateGameReturn onNavigateGameReturn, string navigateExtraData)
        {
            // Navigating to the current game is refused, as on the container.
            if (gameInfo.m_AppId.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            int playTime = (int)Time.realtimeSinceStartup;
            m_LastNavigateMsg = new NavigateMsg
            {
                m_NavigateToAppId = gameInfo.m_AppId,
                m_PlayTime = playTime,
                m_CpCustomizMsg = m_CpCustomizeMsg
            };
            TTSDKLog.Info(TAG, "navigate to game: {0}, extraData: {1}", gameInfo.m_AppId, navigateExtraData);
            // The editor stays in this game, so the player is back at once.
            onNavigateGameReturn?.Invoke(gameInfo.m_AppId, playTime);
            return true;
        }

        internal override void SaveNavigateMsg()
        {
            // Only a game launched from another game saves its message, and the editor never is.
        }

        internal override void SetNavigateGameInfo(string appid, Dictionary<string, string> query, string extraData,
            string url, string videoText, string textColor, NavigateGameType navigateGameType)
        {
            if (string.IsNullOrEmpty(appid)
                || appid.Equals(TTSDKInner.s_ContainerEnv.GameAppId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            m_AppId2Info.Add(new NavigateGameInfo
            {
                m_NaviType = navigateGameType,
                m_AppId = appid,
                m_Query = query ?? new Dictionary<string, string>(),
                m_Url = url,
                m_VideoText = videoText,
                m_TextColor = Convert.ToUInt32(textColor, 16),
            });
        }

        internal override void SetNavigateMsg(string cpCustomizeMsg)
        {
            m_CpCustomizeMsg = cpCustomizeMsg;
            SaveNavigateMsg();
        }

        internal override void SetOnLaunchFromOtherGameCallback(OnLaunchFromOtherGame onLaunchFromOtherGame)
        {
            TTSDKInner.s_LaunchFromOtherGame = onLaunchFromOtherGame;
        }
    }
}
