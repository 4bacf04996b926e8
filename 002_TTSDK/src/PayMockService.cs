/*
 * Simulates payment. Both RequestGamePayment overloads report an error at once when the Pay mock
 * flag is off; otherwise they fill the shared labelled-action table and show it through
 * MockUIUtil, where two choices report failure and two do nothing. OnBuyGift answers immediately
 * with a fixed BuyGiftResult.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// 支付模块Mock service
    /// </summary>
    internal class PayMockService : TTPayService, IMockModule
    {
        /// <summary>
        /// Both overloads use this table and clear it before adding, so the fixed labels never
        /// collide in Dictionary.Add and only the latest request's options are shown.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, System.Action>();
        public Dictionary<string, Action> MockAction { get => m_MockAction; }

        public override void PayModuleInit()
        {
        }

        public override void RequestGamePayment(Dictionary<string, object> orderInfo, System.Action successCallback = null, System.Action<int, string> errCallback = null)
        {
            if (!MockSetting.HasFlag(MockModule.Pay))
            {
                errCallback?.Invoke(-1, "Mock Pay Error!");
                return;
            }

            this.m_MockAction.Clear();
            this.m_MockAction.Add("支付失败-1", () =>
            {
                errCallback?.Invoke(-1, "Mock Pay Error!");
            });

            this.m_MockAction.Add("支付失败-2", () =>
            {
                errCallback?.Invoke(-1, "Mock Pay Error!");
            });

            // Neither overload offers a success choice; this entry and the next invoke nothing, so
            // choosing them leaves the caller unnotified.
            this.m_MockAction.Add("支付结果用户可以和自己的服务器查询", () =>
            {
            });

            this.m_MockAction.Add("关闭当前Mock界面", () =>
            {
            });

            TTSingletonBehaviour<MockUIUtil>.Instance.Show(this.m_MockAction, MockModule.Pay);
        }

        public override void RequestGamePayment(RequestGamePaymentParam param)
        {
            // One ErrorInfo is built up front and used by every failure path, so all failures
            // carry the same code and message.
            ErrorInfo fail = new ErrorInfo() { ErrMsg = "test", ErrorCode = -1, ErrorType = ErrorType.U };
            if (!MockSetting.HasFlag(MockModule.Pay))
            {
                param.Fail?.Invoke(fail);
                return;
            }

            this.m_MockAction.Clear();
            this.m_MockAction.Add("支付失败-1", () =>
            {
                param.Fail?.Invoke(fail);
            });

            this.m_MockAction.Add("支付失败-2", () =>
            {
                param.Fail?.Invoke(fail);
            });

            this.m_MockAction.Add("支付结果用户可以和自己的服务器查询", () =>
            {
            });

            this.m_MockAction.Add("关闭当前Mock界面", () =>
            {
            });

            TTSingletonBehaviour<MockUIUtil>.Instance.Show(this.m_MockAction, MockModule.Pay);
        }

        public override void OnBuyGift(BuyGiftCallback callback)
        {
            var r = new BuyGiftResult()
            {
                GiftId = "xxxx",
                Name = "Mock",
                OrderAmount = 100,
            };
            callback?.Invoke(r);
        }

    }
}
