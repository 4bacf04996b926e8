/*
 * Declares the abstract API for jumping to other games. Public members navigate by slot index,
 * fetch the last navigate message, and report through out parameters whether this game was
 * launched from another one. Internal members initialize the API, navigate to a given
 * NavigateGameInfo, set and save the navigate message, configure the target game's details, and
 * register the callback for being launched from another game. The nested delegates define the
 * callback shapes.
 */
using System.Collections.Generic;

namespace TTSDK
{
    public abstract class TTNavigateGame
    {
        internal delegate void OnLaunchFromOtherGame(string extraData);

        /// <summary>
        /// Receives the app ID of the game navigated to and an int time value.
        /// </summary>
        public delegate void OnNavigateGameReturn(string appId, int time);
        public delegate void OnNavigateGameFail();
        public delegate void OnVideoClose();

        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract void NavigateToTargetGame(int slotIndex,
            OnNavigateGameReturn onNavigateGameReturn, OnNavigateGameFail onNavigateGameFail,
            string navigateExtraParam);

        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract void GetLastNavigateMsg(OnNavigateGameReturn onNavigateGameReturn);

        /// <summary>
        /// Returns the launch state and supplies the source app ID and extra parameter through out
        /// arguments.
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "3.14")]
        public abstract bool IsNavigateFromOtherGame(out string appId, out string navigateExtraParam);

        internal abstract void Init();

        internal abstract bool NavigateToGame(NavigateGameInfo gameInfo, OnNavigateGameReturn onNavigateGameReturn,
            string navigateExtraData);

        internal abstract void SetNavigateMsg(string cpCustomizeMsg);

        internal abstract void SaveNavigateMsg();

        internal abstract void SetNavigateGameInfo(string appid, Dictionary<string, string> query,
            string extraData, string url, string videoText, string textColor,
            NavigateGameType navigateGameType);

        internal abstract void SetOnLaunchFromOtherGameCallback(OnLaunchFromOtherGame onLaunchFromOtherGame);
    }
}
