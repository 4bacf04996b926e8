using System;
using System.Threading.Tasks;
using TTSDK;

namespace TTSDK
{
    /// <summary>
    /// 设备管理模块。
    ///
    /// `NativeModule` 的头文件的命名空间会使用驼峰命名法（跟随 native 命名），而文件中的所有类型都会使用帕斯卡命名法（跟随 unity 命名）。
    ///
    /// 请不要在这里写任何 unity 相关的类型，例如 `Texture2D`。
    /// </summary>
    [NativeModule]
    internal interface INativeDeviceManagerModule
    {
        /// <summary>
        /// Member names stay camelCase to follow native naming, as the summary above requires.
        /// </summary>
        Task<CallResult<SuccessResult>> setDeviceOrientation(SetDeviceOrientationParam param);

        event Action<OnDeviceOrientationChangeResult> onDeviceOrientationChange;
    }
}
