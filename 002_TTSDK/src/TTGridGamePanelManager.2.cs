/*
 * Declares an abstract grid game panel ad API with no implementation. A manager creates a panel
 * object from a slot count, a query JSON, a size and a position JSON, and each panel exposes show,
 * hide and destroy. Changes of state are reported through a public delegate field that receives
 * the state, a message and an app name. TTVersion attributes pair each call with a minimum Android
 * container version and a WebGL method name.
 */
using System;
using AOT;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

    namespace TTSDK
    {

    /// <summary>
    /// This marker attribute can only be placed on classes and carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    class DllMonoBehaviourAttribute : Attribute
    {
    }
 /// <summary>
/// 坑位游戏广告
/// </summary>
        public abstract class TTGridGamePanelManager
        {
            /// <summary>
            /// 坑位广告状态方法回调
            /// </summary>
            /// <param name="state">状态</param>
            /// <param name="errMsg">提示信息</param>
            /// <param name="appName">应用名称</param>
            public delegate void OnGridGamePanelStateChange(GridGamePanelState state, string errMsg, string appName);
            /// <summary>
            /// 状态回调事件
            /// </summary>
            public OnGridGamePanelStateChange OnGridGamePanelStateChangeHandler;

            /// <summary>
            /// 定义坑位个数
            /// </summary>
            public enum GridGamePanelCount
            {
                /// <summary>
                /// Each value equals the number of slots, so a cast gives the count directly; for
                /// example, (int)GridGamePanelCount.Nine is 9.
                /// </summary>
                One = 1,
                Four = 4,
                Nine = 9
            }
            /// <summary>
            /// 定义坑位大小
            /// </summary>
            public enum GridGamePanelSize
            {
                /// <summary>
                /// The values run from 1 for the smallest size to 3 for the largest.
                /// </summary>
                Small = 1,
                Medium = 2,
                Large = 3
            }

            /// <summary>
            /// 广告状态
            /// </summary>
            public enum GridGamePanelState
            {
                /// <summary>
                /// The values start at 1, so default(GridGamePanelState), which is 0, matches no
                /// named state.
                /// </summary>
                Show = 1,
                Close = 2,
                Error = 3,
                Click = 4
            }
            /// <summary>
            /// 创建坑位游戏广告对象(限TT Android 抖音游戏盒平台 & LITE版本 )
            /// </summary>
            /// <param name="gridCount">定义广告个数</param>
            /// <param name="query">透传参数</param>
            /// <param name="size">定义广告组件UI大小</param>
            /// <param name="position">广告位置</param>
            /// <returns></returns>
            [TTVersion(MinTTContainerAndroidVersion = "3.4", WebGLMethod = "createGridGamePanel")]
            public abstract TTGridGamePanel CreateGridGamePanel(GridGamePanelCount gridCount, JsonData query, GridGamePanelSize size, JsonData position);

            /// <summary>
            /// The nested panel's calls require container version 5.42.0, which is higher than the
            /// 3.4 required for CreateGridGamePanel.
            /// </summary>
            public abstract class TTGridGamePanel
            {

                /// <summary>
                /// 显示坑位组件
                /// </summary>
                [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.show")]
                public abstract void Show();

                /// <summary>
                /// 隐藏坑位组件
                /// </summary>
                [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.hide")]
                public abstract void Hide();

                /// <summary>
                /// 销毁坑位组件
                /// </summary>
                [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.destroy")]
                public abstract void Destroy();

            }
        }
    }
