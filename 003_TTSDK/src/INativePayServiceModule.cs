/*
 * Declares the native pay module, which exposes only the buy-gift callback event.
 */
using System;

namespace TTSDK
{
    /// <summary>
    /// 支付服务模块。
    /// </summary>
    [NativeModule]
    internal interface INativePayServiceModule
    {
        event Action<BuyGiftResult> onBuyGiftCallback;
    }
}
