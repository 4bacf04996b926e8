using System;

namespace TTSDK
{
    /// <summary>
    /// Editor mock modules that MockSetting switches on and off; one bit each.
    /// </summary>
    [Flags]
    public enum MockModule
    {
        None = 0,
        FollowObbevan = 1 << 0,
        Shortcut = 1 << 1,
        Ad = 1 << 2,
        Favorite = 1 << 3,
        GameRecorder = 1 << 4,
        Share = 1 << 5,
        Account = 1 << 6,
        Host = 1 << 7,
        CapsuleBtn = 1 << 8,
        Pay = 1 << 9,
        NavigateToVideo = 1 << 10,
    }

    /// <summary>
    /// Marks a class as an editor mock of a platform module.
    /// </summary>
    public interface IMockModule
    {
    }
}
