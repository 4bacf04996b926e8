/*
 * Implements the invite panel call by failing at once: the callback, if given, gets false and a
 * fixed message, and Instance holds one shared object.
 */
namespace TTSDK
{
    /// <summary>
    /// 分享面板(mock)，实现分享API。
    /// </summary>
    internal class TTInviteMock : TTInvite
    {
        /// <summary>
        /// 分享邀请。
        /// <para>不支持（ 平台不支持 ）</para>
        /// </summary>
        public override void CreateInvitePanel(string roomId, JsonData query = null, JsonData extra = null, System.Action<bool, string> callback = null)
        {
            callback?.Invoke(false, "not support on mock mode");
        }

        public static TTInviteMock Instance = new TTInviteMock();
    }
}
