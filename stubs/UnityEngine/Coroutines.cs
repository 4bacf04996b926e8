// Stands in for Unity's coroutine machinery: YieldInstruction, Coroutine,
// WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction; the
// frame loop (EngineLoop) steps the running coroutines once per frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public abstract partial class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public partial class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until) return true;
                _until = -1f;
                return false;
            }
        }
        public override void Reset() { _until = -1f; }
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal bool m_Done;
        internal int m_SteppedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_Running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co) { co.m_Done = true; s_Running.Remove(co); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_Running.ToArray())
                if (co.m_Owner == (object)owner) Stop(co);
        }

        internal static void Clear()
        {
            foreach (var co in s_Running) co.m_Done = true;
            s_Running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over; endOfFrame: only those waiting for WaitForEndOfFrame.</summary>
        internal static void Run(bool endOfFrame)
        {
            foreach (var co in s_Running.ToArray())
            {
                if (co.m_Done) continue;
                if (!co.m_Owner || !co.m_Owner.gameObject.activeInHierarchy) { Stop(co); continue; }
                if ((co.m_Wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && co.m_SteppedFrame == Time.frameCount) continue;
                if (!Ready(co)) continue;
                Step(co);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes on the next frame. Unity instead holds a
                // WaitForSeconds for its time and a WaitForFixedUpdate until the next physics
                // step.
                default: return true;
            }
        }

        private static void Step(Coroutine co)
        {
            co.m_SteppedFrame = Time.frameCount;
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Stop(co);
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Stop(co); return; }
                    continue;
                }
                object y = top.Current;
                co.m_Wait = y;
                if (y is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting) continue;
                    co.m_Stack.Push(custom);
                    return;
                }
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                return;
            }
        }
    }
}
