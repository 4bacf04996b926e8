namespace TTSDK
{
    /// <summary>
    /// Which engine the SDK runs under.
    /// </summary>
    internal static class TTSDKType
    {
        /// <summary>
        /// True in the WebGL mini-game, where the game runs mixed into the host's JS engine.
        /// </summary>
        internal static bool IsMixEngine()
        {
            return TTPlatform.IsWebGL();
        }
    }
}
