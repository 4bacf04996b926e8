/*
 * Declares the friend ranking interface: storing a player's score, fetching a ranking list and
 * reading ranking data. The first two report back with a success flag and a string.
 * GetImRankDataV2 instead delivers a RankData. That RankData holds RankResItem entries, the
 * player's SelfRankResItem and SelfUserInfo, and paging totals.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 抖音小游戏开放数据域排行榜接口
    /// </summary>
    public abstract class TTRank
    {
        /// <summary>
        /// Holds one ranking entry: a string Value with DataType, Priority and Extra, plus identity
        /// and display fields for its player.
        /// </summary>
        public class RankResItem
        {
            /// <summary>
            /// 仅 DataType = 3 数据为 56 位时有效
            /// </summary>
            public int DataType;
            public string Value;
            public int Priority;
            public string Extra;
            public string OpenId;
            public string SecUid;
            public string UserImg;
            public string Nickname;
            public long UTime;
        }

        /// <summary>
        /// Wraps the player's own RankResItem together with a Rank and a PrivateSetting value.
        /// </summary>
        public class SelfRankResItem
        {
            public RankResItem Item;
            public int Rank;
            public int PrivateSetting;
        }

        /// <summary>
        /// Holds the same four identity fields as RankResItem, without any ranking data.
        /// </summary>
        public class UserInfo
        {
            public string OpenId;
            public string SecUid;
            public string UserImg;
            public string Nickname;
        }

        /// <summary>
        /// Items holds the listed entries, while SelfItem and SelfUserInfo describe the current
        /// player separately from that list.
        /// </summary>
        public class RankData
        {
            public List<RankResItem> Items;
            public SelfRankResItem SelfItem;
            public int PageNum;
            public int TotalNum;
            /// <summary>
            /// 当前登录用户自己信息
            /// </summary>
            public UserInfo SelfUserInfo;
        }
        
        /// <summary>
        /// rankData is passed by ref, so the callback can replace the caller's RankData reference
        /// as well as change its fields.
        /// </summary>
        public delegate void OnGetRankDataSuccessCallback(ref RankData rankData);
        /// <summary>
        /// Failures arrive as a message string only.
        /// </summary>
        public delegate void OnGetRankDataFailCallback(string errMsg);

        /// <summary>
        /// 设置玩家分数。
        /// </summary>
        /// <param name="paramJson"></param>
        /// <param name="action"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0",
                   WebGLMethod = "setImRankDataV2")]
        public abstract void SetImRankDataV2(JsonData paramJson,
                                             Action<bool, string> action = null);

        /// <summary>
        /// 拉取排行榜
        /// </summary>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0",
                   WebGLMethod = "getImRankListV2")]
        public abstract void GetImRankListV2(JsonData paramJson,
                                             Action<bool, string> action = null);

        /// <summary>
        /// 尝试从本地文件获取数据并反序列化
        /// </summary>
        /// <param name="paramJson"></param>
        /// <param name="onGetRankDataSuccessCallback"></param>
        /// <param name="onGetRankDataFailCallback"></param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0",
                   WebGLMethod = "getImRankDataV2")]
        public abstract void GetImRankDataV2(JsonData paramJson,
                                             OnGetRankDataSuccessCallback onGetRankDataSuccessCallback,
                                             OnGetRankDataFailCallback onGetRankDataFailCallback);
    }
}
