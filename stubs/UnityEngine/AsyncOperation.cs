// Stands in for Unity's UnityEngine.AsyncOperation: an operation that finishes later; a coroutine
// can yield it, and `completed` is raised on the main thread (frame loop) once it is done.
using System;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;
        private Action<AsyncOperation> _completed;
        private bool _completedRaised;
        private readonly object _lock = new object();

        public bool isDone => _isDone;

        public event Action<AsyncOperation> completed
        {
            add
            {
                bool now;
                lock (_lock) { now = _completedRaised; if (!now) _completed += value; }
                if (now) value?.Invoke(this);
            }
            remove { lock (_lock) { _completed -= value; } }
        }

        /// <summary>Marks the operation done (any thread); `completed` runs on the next frame.</summary>
        protected internal void SetDone()
        {
            _isDone = true;
            EngineLoop.Post(RaiseCompleted);
        }

        private void RaiseCompleted()
        {
            Action<AsyncOperation> handlers;
            lock (_lock)
            {
                if (_completedRaised) return;
                _completedRaised = true;
                handlers = _completed;
                _completed = null;
            }
            handlers?.Invoke(this);
        }
    }
}
