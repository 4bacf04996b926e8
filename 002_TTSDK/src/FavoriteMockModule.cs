namespace TTSDK
{
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using TTSDK.UNBridgeLib.LitJson;


    public class FavoriteMockModule : TTFavorite, IMockModule
    {

        /// <summary>
        /// One dictionary is reused by every call and cleared first. Clearing it discards the
        /// choices of any earlier request, so only the latest request's choices remain in it.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();

        public Dictionary<string, Action> MockAction => m_MockAction;

        private bool m_IsCollect = false;
        public override void CancelCollection(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.Favorite))
            {
                MockAction.Clear();
                MockAction.Add("CancelCollection-成功", delegate ()
                {
                    callback?.Invoke(true);
                    m_IsCollect = false;
                });
                MockAction.Add("CancelCollection-取消", delegate ()
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Favorite);
            }
            else
            {
                m_IsCollect = false;
                callback?.Invoke(true);
            }
        }

        public override void Collect(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.Favorite))
            {
                MockAction.Clear();
                MockAction.Add("Collect-成功", delegate ()
                {
                    callback?.Invoke(true);
                    m_IsCollect = true;
                });
                MockAction.Add("Collect-取消", delegate ()
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Favorite);
            }
            else
            {
                m_IsCollect = true;
                callback?.Invoke(true);
            }
        }

        public override bool IsCollected()
        {
            return m_IsCollect;
        }

        public override void ShowFavoriteGuide(Style style = Style.BottomBar, string content = "")
        {

        }

        public override void ShowRevisitGuide(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.Favorite))
            {
                MockAction.Clear();
                MockAction.Add("ShowRevisitGuide-成功", delegate ()
                {
                    callback?.Invoke(true);
                });
                MockAction.Add("ShowRevisitGuide-取消", delegate ()
                {
                    callback?.Invoke(false);
                });
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Favorite);
            }
            else
            {
                callback?.Invoke(true);
            }
        }
    }
}
