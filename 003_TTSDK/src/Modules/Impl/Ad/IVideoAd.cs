using System;

namespace TTSDK.Modules.Impl.Ad
{
    internal interface IVideoAd
    {
        string Id { get; }

        AdState State { get; }

#if UNITY_EDITOR
        event Action<AdState> OnStateChange;
#endif
    }
}
