/*
 * Plain data types for the game club data request. The parameter carries success, fail and
 * complete delegates. The success result pairs an error message with a TTGetGameClubData record of
 * follow date and daily like, comment and share counts. Preserve keeps that record from Unity's
 * code stripping.
 */
using System;
using UnityEngine.Scripting;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;
using UnityEngine.Assertions;

namespace TTSDK
{
    /// <summary>
    /// 该示例只表现用户互动相关的数据
    /// </summary>
    [Preserve]
    public class TTGetGameClubData
    {
        public string followDate;   //关注日期
        public int todayLikeCount;  //当天游戏圈点赞数量
        public int todayLikePostCount;  //当天点赞游戏圈内容发帖数
        public int todayCommentCount;   //当天游戏圈评论数量
        public int todaySharePostCount; //当天分享游戏圈数量
        public string[] todayLikePostId;    //当天点赞游戏圈内容贴的id
    }

    public class TTGetGameClubDataParam
    {
        public Action<TTGetGameClubDataSuccessCallbackResult> success;
        public Action<ErrorInfo> fail;
        public Action complete;
    }

    public class TTGetGameClubDataSuccessCallbackResult
    {
        public string errMsg;  //错误信息
        public TTGetGameClubData data;
    }
}
