/*
 * Declares the contract for a game recommendation grid panel. A manager creates panels from a cell
 * count, a size, a query and a position, and each panel it returns can be shown, hidden and
 * destroyed. Lifecycle events from every panel reach callers through one shared state-change
 * delegate field. Concrete behavior comes from subclasses; this type holds only the shared enums,
 * the delegate and the abstract entry points.
 */
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 小游戏九宫格管理器
    /// </summary>
    public abstract class TTGridGamePanelManager
    {
        /// <summary>
        /// 小游戏九宫格状态监听委托
        /// </summary>
        /// <param name="state">状态</param>
        /// <param name="errMsg">错误信息(可选)</param>
        /// <param name="appName">跳转的APP名(可选)</param>
        public delegate void OnGridGamePanelStateChange(GridGamePanelState state, string errMsg, string appName);
        
        /// <summary>
        /// One delegate slot shared by every panel this manager creates. Assigning it with =
        /// replaces earlier listeners, while += adds to them, and it stays null until something
        /// assigns it.
        /// </summary>
        public OnGridGamePanelStateChange OnGridGamePanelStateChangeHandler; // 小游戏九宫格状态回调

        /// <summary>
        /// 小游戏九宫格面板宫格数
        /// </summary>
        public enum GridGamePanelCount {
            /// <summary>
            /// Each underlying value equals its number of cells (1, 4, 9), so casting to int gives
            /// the count directly.
            /// </summary>
            One = 1,    // 1宫格
            Four = 4,   // 四宫格
            Nine = 9    // 九宫格
        }
        
        /// <summary>
        /// 小游戏九宫格面板尺寸
        /// </summary>
        public enum GridGamePanelSize {
            /// <summary>
            /// Sizes grow with their value, from Small = 1 to Large = 3; because numbering starts
            /// at 1, default(GridGamePanelSize) is 0 and names no member.
            /// </summary>
            Small = 1,   // 小
            Medium = 2,  // 中
            Large = 3    // 大
        }
        
        /// <summary>
        /// 小游戏九宫格面板状态
        /// </summary>
        public enum GridGamePanelState {
            /// <summary>
            /// Numbering starts at 1, so a zero state is not a named member; all four states go
            /// through the same delegate, so one handler has to tell them apart.
            /// </summary>
            Show = 1,    // 展示
            Close = 2,   // 关闭
            Error = 3,   // 错误
            Click = 4    // 点击
        }

        /// <summary>
        /// 创建小游戏九宫格组件
        /// </summary>
        /// <param name="gridCount">宫格样式</param>
        /// <param name="query">参数</param>
        /// <param name="size">面板尺寸</param>
        /// <param name="position">坐标(基于container容器，left、top、width、height单位均为dp)</param>
        [TTVersion(MinTTContainerAndroidVersion = "3.4", WebGLMethod = "createGridGamePanel")]
        public abstract TTGridGamePanel CreateGridGamePanel(GridGamePanelCount gridCount, JsonData query, GridGamePanelSize size, JsonData position);

        /// <summary>
        /// 小游戏九宫格面板
        /// </summary>
        public abstract class TTGridGamePanel
        {
            /// <summary>
            /// 展示面板
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.show")]
            public abstract void Show();
            
            /// <summary>
            /// 隐藏面板
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.hide")]
            public abstract void Hide();
            
            /// <summary>
            /// 销毁面板
            /// </summary>
            [TTVersion(MinTTContainerAndroidVersion = "5.42.0", WebGLMethod = "GridGamePanel.destroy")]
            public abstract void Destroy();
        }
    }
}
