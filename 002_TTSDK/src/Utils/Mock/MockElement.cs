/*
 * Base for UI elements in the editor mock window. Subclasses draw themselves in OnGUI, receive
 * their container through Init, and register once with the MockUIUtil singleton via
 * AddToContainer. Dispose only marks the element invalid.
 */
namespace TTSDK.Utils.Mock
{
    /// <summary>
    /// Mock平台中的UI的基类
    /// </summary>
    internal abstract class MockElement : IMockElement, System.IDisposable
    {
        /// <summary>
        /// 是否已经无效
        /// </summary>
        public bool Invalid { get; private set; }

        protected IMockElementContainer Container;

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool Visible { get; set; } = true;

        public bool RequiresBackground { get; set; } = true;

        private bool _added = false;

        protected void AddToContainer()
        {
            // Repeat calls return early, and the flag is never cleared, so an element is added at
            // most once.
            if (_added) return;
            _added = true;
            TTSingletonBehaviour<MockUIUtil>.Instance.AddElement(this);
        }

        // 布局
        public abstract void OnGUI();

        public virtual void Init(IMockElementContainer container)
        {
            Container = container;
        }


        public virtual void OnRemoved()
        {
        }

        /// <summary>
        /// 销毁元素
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag; nothing is released or removed here.
            Invalid = true;
        }
    }
}
