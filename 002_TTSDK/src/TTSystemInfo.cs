using System;
using UnityEngine;

namespace TTSDK
{
    /// <summary>
    /// 本地设备信息
    /// </summary>
    [Serializable]
    public class TTSystemInfo
    {
        /// <summary>
        /// 客户端类型 
        /// 抖音：Obbevan
        /// 火山：Hotsoon
        /// </summary>
        public string hostName;

        /// <summary>
        /// 客户端版本
        /// </summary>
        public string hostVersion;

        /// <summary>
        /// 抖音小游戏 SDK 版本号
        /// </summary>
        [SerializeField]
        private string scVersion;

        /// <summary>
        /// 抖音小游戏 SDK 版本号
        /// </summary>
        public string ttVersion { get => scVersion; internal set => scVersion = value; }

        /// <summary>
        /// 设备品牌
        /// </summary>
        public string brand;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string model;

        /// <summary>
        /// 操作系统平台
        /// </summary>
        public string platform;

        /// <summary>
        /// 设备系统版本
        /// </summary>
        public string system;

        /// <summary>
        /// 设备语言
        /// </summary>
        public string language;

        /// <summary>
        /// SDK 版本号
        /// </summary>
        public string sdkVersion;

        /// <summary>
        /// 设备像素比
        /// </summary>
        public double pixelRatio;

        /// <summary>
        /// 可用竖向窗口高度
        /// </summary>
        public int screenHeight;

        /// <summary>
        /// 可用横向窗口宽度
        /// </summary>
        public int screenWidth;

        /// <summary>
        /// 状态栏高度
        /// </summary>
        public int statusBarHeight;

        /// <summary>
        /// 安全区适配布局
        /// </summary>
        public SafeArea safeArea;

        /// <summary>
        /// 设备评分
        /// </summary>
        public DeviceScore deviceScore;

        /// <summary>
        /// 设备方向
        /// </summary>
        public TTDeviceOrientation deviceOrientation;
    }
}
