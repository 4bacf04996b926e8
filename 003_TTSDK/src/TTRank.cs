using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine.Scripting;

namespace TTSDK
{
    /// <summary>
    /// Friend ranking API. SetImRankDataV2 and GetImRankListV2 report through a bool-and-string
    /// callback, which may be null. GetImRankDataV2 delivers parsed RankData or an error message.
    /// In RankData, SelfItem and SelfUserInfo may be null when the player has no entry.
    /// SelfRankResItem.PrivateSetting allows a private account only when it is 1.
    /// </summary>
    public abstract class TTRank
    {
        /// <summary>
        /// RankData is a class passed by ref, so the handler can replace the object the caller's
        /// variable points to as well as change its fields.
        /// </summary>
        public delegate void OnGetRankDataSuccessCallback(ref RankData rankData);
        /// <summary>
        /// Receives only a message string; no error code reaches the caller.
        /// </summary>
        public delegate void OnGetRankDataFailCallback(string errMsg);

        /// <summary>
        /// 上报关系链榜单数据
        /// </summary>
        /// <param name="paramJson">数据</param>
        /// <param name="action">回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0",WebGLMethod = "setImRankDataV2")]
        public abstract void SetImRankDataV2(JsonData paramJson, System.Action<bool, string> action = null);

        /// <summary>
        /// 获取返回关系链榜单列表
        /// </summary>
        /// <param name="paramJson">数据</param>
        /// <param name="action">回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0", WebGLMethod = "getImRankListV2")]
        public abstract void GetImRankListV2(JsonData paramJson, System.Action<bool, string> action = null);

        /// <summary>
        /// 获取关系链数据
        /// </summary>
        /// <param name="paramJson">请求参数</param>
        /// <param name="onGetRankDataSuccessCallback">成功回调</param>
        /// <param name="onGetRankDataFailCallback">失败回调</param>
        [TTVersion(MinTTContainerAndroidVersion = "6.1.0", WebGLMethod = "getImRankDataV2")]
        public abstract void GetImRankDataV2(JsonData paramJson, OnGetRankDataSuccessCallback onGetRankDataSuccessCallback, OnGetRankDataFailCallback onGetRankDataFailCallback);

        /// <summary>
        /// 榜单数据
        /// </summary>
        public class RankData
        {
            /// <summary>
            /// 排行信息
            /// </summary>
            public List<RankResItem> Items;

            /// <summary>
            /// 自己的排行信息 , 如果有的话
            /// </summary>
            public SelfRankResItem SelfItem;

            /// <summary>
            /// 页码
            /// </summary>
            public int PageNum;

            /// <summary>
            /// 总数
            /// </summary>
            public int TotalNum;

            /// <summary>
            /// 自己的用户信息 , 如果有的话
            /// </summary>
            public UserInfo SelfUserInfo;
        }
        
        /// <summary>
        /// 具体的排行信息
        /// </summary>
        public class RankResItem
        {
            /// <summary>
            /// 数据类型
            /// </summary>
            public int DataType;
            
            /// <summary>
            /// 数据值
            /// </summary>
            public string Value;
            
            /// <summary>
            /// 优先级
            /// </summary>
            public int Priority;
            
            /// <summary>
            /// 额外分数
            /// </summary>
            public string Extra;
            
            /// <summary>
            /// 用户id
            /// </summary>
            public string OpenId;
            
            /// <summary>
            /// 用户sec id
            /// </summary>
            public string SecUid;
            
            /// <summary>
            /// 头像
            /// </summary>
            public string UserImg;
            
            /// <summary>
            /// 昵称
            /// </summary>
            public string Nickname;
            
            /// <summary>
            /// 上报时间
            /// </summary>
            public long UTime;
        }
        
        /// <summary>
        /// 只有自己的信息
        /// </summary>
        public class SelfRankResItem
        {
            /// <summary>
            /// 具体的排行信息
            /// </summary>
            public RankResItem Item;
            
            /// <summary>
            /// 我的排名
            /// </summary>
            public int Rank;
            
            /// <summary>
            /// 设置权限，1：允许设为私有账户，其它值：不允许
            /// </summary>
            public int PrivateSetting;
        }

        /// <summary>
        /// 用户信息
        /// </summary>
        public class UserInfo
        {
            /// <summary>
            /// 用户openid
            /// </summary>
            public string OpenId;
            
            /// <summary>
            /// 用户secUid
            /// </summary>
            public string SecUid;
            
            /// <summary>
            /// 用户头像
            /// </summary>
            public string UserImg;
            
            /// <summary>
            /// 用户昵称
            /// </summary>
            public string Nickname;
        }
    }
}
