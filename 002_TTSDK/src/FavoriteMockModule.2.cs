/*
 * Simulates the favorite (collect) feature without the real container. When the Favorite mock flag
 * is set, each call refills the shared MockAction dictionary with one success entry and one cancel
 * entry and passes it to the MockUIUtil singleton; the entry that runs invokes the callback and,
 * for a successful Collect or CancelCollection, updates m_IsCollect. Without the flag, each call
 * succeeds at once. IsCollected only reads that in-memory flag.
 */
using System;
using System.Collections.Generic;

namespace TTSDK
{
    public class FavoriteMockModule : TTFavorite, IMockModule
    {
        /// <summary>
        /// Changed by a successful Collect or CancelCollection. It is not stored, so it resets to
        /// false on each new instance.
        /// </summary>
        private bool m_IsCollect;

        /// <summary>
        /// All methods share this one dictionary, so it only ever holds the choices from the most
        /// recent call.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();
        public Dictionary<string, Action> MockAction => m_MockAction;

        public override void CancelCollection(Action<bool> callback)
        {
            if (MockSetting.HasFlag(MockModule.Favorite))
            {
                // Clearing first is required because Dictionary.Add throws on a duplicate key, so
                // a second Collect would otherwise fail on "Collect-成功".
                MockAction.Clear();

                MockAction.Add("CancelCollection-成功", () =>
                {
                    // The callback runs before m_IsCollect is updated, so calling IsCollected
                    // inside the callback still returns the old value.
                    callback?.Invoke(true);
                    m_IsCollect = false;
                });
                MockAction.Add("CancelCollection-取消", () =>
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

                MockAction.Add("Collect-成功", () =>
                {
                    // Same order as in CancelCollection: the callback sees IsCollected as false
                    // until it returns.
                    callback?.Invoke(true);
                    m_IsCollect = true;
                });
                MockAction.Add("Collect-取消", () =>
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
                
                // The revisit guide only reports the choice and leaves m_IsCollect unchanged.
                MockAction.Add("ShowRevisitGuide-成功", () => { callback?.Invoke(true); });
                MockAction.Add("ShowRevisitGuide-取消", () => { callback?.Invoke(false); });

                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Favorite);
            }
            else
            {
                callback?.Invoke(true);
            }
        }
    }
}
