// Stands in for Unity's uGUI and event system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events, Canvas, RectTransform): plain components holding their fields; nothing is
// rendered and no input reaches them (the host has no pointer); UnityEvent invokes its listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    /// <summary>Listeners kept in two lists as Unity does: persistent (set in the inspector, each with a
    /// call state) and runtime (AddListener).</summary>
    [Serializable]
    public abstract partial class UnityEventBase
    {
        internal sealed class Persistent { public Delegate Call; public UnityEventCallState State = UnityEventCallState.RuntimeOnly; }
        internal readonly List<Persistent> m_Persistent = new List<Persistent>();
        internal readonly List<Delegate> m_Runtime = new List<Delegate>();

        public int GetPersistentEventCount() => m_Persistent.Count;
        public UnityEventCallState GetPersistentListenerState(int index) => m_Persistent[index].State;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { if (index >= 0 && index < m_Persistent.Count) m_Persistent[index].State = state; }
        public void RemoveAllListeners() => m_Runtime.Clear();

        protected void InvokeAll(params object[] args)
        {
            // Only listeners set to Off are skipped, so RuntimeOnly ones also run outside play
            // mode. Unity calls RuntimeOnly listeners in play mode only.
            var calls = m_Persistent.Where(p => p.State != UnityEventCallState.Off).Select(p => p.Call).Concat(m_Runtime.ToArray()).ToArray();
            foreach (var d in calls)
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => m_Runtime.Add(call);
        public void Invoke() => InvokeAll();
    }
}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public partial class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get; set; }
        /// <summary>
        /// The z part reads and writes position here, where Unity uses localPosition.z.
        /// </summary>
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, position.z); set { anchoredPosition = new Vector2(value.x, value.y); position = new Vector3(position.x, position.y, value.z); } }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
    }

    public partial class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        public static EventSystem current
        {
            // Destroyed and disabled systems are passed over in favour of the first active one.
            // Unity's getter just returns the first system in its list, or null.
            get { s_Systems.RemoveAll(e => !e); return s_Systems.FirstOrDefault(e => e.isActiveAndEnabled) ?? s_Systems.FirstOrDefault(); }
            // A system that is not yet in the list is inserted here. Unity logs an error instead
            // and leaves the current system unchanged.
            set { if (value != null) { s_Systems.Remove(value); s_Systems.Insert(0, value); } }
        }

        /// <summary>
        /// Nothing in this stub sets it, so it stays null.
        /// </summary>
        public GameObject currentSelectedGameObject { get; private set; }

        protected override void OnEnable() { base.OnEnable(); if (!s_Systems.Contains(this)) s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }
    }

    /// <summary>Unity's input source of the event system: by default the Input class (no device here).</summary>
    public partial class BaseInput : UIBehaviour
    {
        public virtual bool mousePresent => Input.mousePresent;
        public virtual bool touchSupported => Input.touchSupported;
        public virtual int touchCount => Input.touchCount;
        public virtual Touch GetTouch(int index) => Input.GetTouch(index);
    }

    [RequireComponent(typeof(EventSystem))]
    public abstract partial class BaseInputModule : UIBehaviour
    {
        public BaseInput inputOverride { get; set; }
    }

    public abstract partial class PointerInputModule : BaseInputModule { }

    public partial class StandaloneInputModule : PointerInputModule { }

    public abstract partial class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract partial class MaskableGraphic : Graphic
    {
    }

    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
    }

    public partial class Image : MaskableGraphic
    {
    }

    public partial class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public Transition transition { get; set; } = Transition.ColorTint;
    }

    public partial class Button : Selectable
    {
        [Serializable]
        public partial class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    [RequireComponent(typeof(Canvas))]
    public partial class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    [RequireComponent(typeof(Canvas))]
    public partial class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }
}
