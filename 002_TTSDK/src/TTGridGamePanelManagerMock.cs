/*
 * Supplies a grid game panel manager whose panels do nothing: CreateGridGamePanel returns a new
 * private mock panel on each call, its constructor ignores every argument, and Show, Hide and
 * Destroy are empty.
 */
namespace TTSDK
{
    using TTSDK.UNBridgeLib.LitJson;

    /// <summary>
    /// TT Grid Game Panel Manager
    /// </summary>
    public class TTGridGamePanelManagerMock : TTGridGamePanelManager
    {
        /// <summary>
        /// Returns the manager held in the InstanceHolder field; the holder itself is obtained
        /// through SingletonBase.
        /// </summary>
        public static TTGridGamePanelManagerMock Instance => InstanceHolder.Instance.TTGridGamePanelInstance;

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public readonly TTGridGamePanelManagerMock TTGridGamePanelInstance = new TTGridGamePanelManagerMock();
        }

        private class TTGridGamePanelMock: TTGridGamePanelManager.TTGridGamePanel
        {
            public TTGridGamePanelMock(GridGamePanelCount gridCount, JsonData query, GridGamePanelSize size, JsonData position)
            {
            }

            public override void Show()
            {
            }

            public override void Hide()
            {
            }

            public override void Destroy()
            {
            }
        }
        
        public override TTGridGamePanel CreateGridGamePanel(GridGamePanelCount gridCount, JsonData query, GridGamePanelSize size, JsonData position)
        {
            return new TTGridGamePanelMock(gridCount, query, size, position);
        }
    }
}
