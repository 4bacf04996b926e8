namespace TTSDK.Tool
{
    /// <summary>
    /// 字符串常量
    /// </summary>
    internal class Events
    {
        /// <summary>
        /// 点击预览开始编译Unity工程
        /// </summary>
        internal const string EventClickIdePublish = "starksdk_tools_click_ide_publish";
        /// <summary>
        /// 点击真机预览开始导出xCode工程
        /// </summary>
        internal const string EventClickStarkPublish = "starksdk_tools_click_stark_publish";
        /// <summary>
        /// 点击正式发布开始提交审核
        /// </summary>
        internal const string EventSubmitPublishTask = "starksdk_tools_submit_publish_task";
        /// <summary>
        /// 打开StarkSDK工具窗口
        /// </summary>
        internal const string EventOpenWindow = "starksdk_tools_open_window";
        /// <summary>
        /// 安卓点击编译Apk
        /// </summary>
        internal const string EventBuildApk = "starksdk_tools_build_apk";
        /// <summary>
        /// 安卓真机预览点击launch game
        /// </summary>
        internal const string EventLaunchGame = "starksdk_tools_launch_game";
        /// <summary>
        /// 安卓正式发布点击上传安装包
        /// </summary>
        internal const string EventPostApk = "starksdk_tools_post_apk";
        /// <summary>
        /// 点击发布小游戏发布成功
        /// </summary>
        internal const string EventPublishState = "starksdk_tools_publish_state";
    }
}
