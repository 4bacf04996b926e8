/*
 * Exposes a video ad's identifier and its current AdState, both read-only.
 */
namespace TTSDK.Modules.Impl.Ad
{
    interface IVideoAd
    {
        string Id { get; }

        AdState State { get; }
    }
}
