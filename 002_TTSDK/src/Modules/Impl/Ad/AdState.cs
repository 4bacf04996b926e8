/*
 * Lists the states that a video ad reports through IVideoAd.State.
 */
namespace TTSDK.Modules.Impl.Ad
{
    enum AdState
    {
        None,
        Loading,
        Loaded,
        Closed,
        Error,
        Destroyed
    }
}
