// Stands in for Unity's player loop and editor update: the host (example/) drives it one frame
// per call. Not a Unity API: the stand-in's own entry points for the host and the UnityEditor
// stand-in (play mode, frames, queued clicks and typed values for the IMGUI pass, last screen).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        private static string s_ProjectPath;
        private static readonly MainThreadContext s_Context = new MainThreadContext();
        private static bool s_InFrame;
        private static bool s_QuitRequested;

        /// <summary>The Unity project folder (Assets/, Library/); Application.dataPath etc. derive from it.</summary>
        public static string ProjectPath
        {
            get => s_ProjectPath ?? System.IO.Directory.GetCurrentDirectory();
            set { s_ProjectPath = value == null ? null : System.IO.Path.GetFullPath(value); PlayerPrefs.Reload(); }
        }

        public static bool IsPlaying { get; private set; }

        /// <summary>Raised during each frame's IMGUI pass after the play-mode OnGUIs (editor windows draw here).</summary>
        public static event Action EditorGUI;

        /// <summary>Lines drawn by the last IMGUI pass.</summary>
        public static IReadOnlyList<string> LastScreen => IMGUIRecorder.LastScreen;

        public static void QueueClick(string label) => IMGUIRecorder.QueueClick(label);

        public static void TypeValue(string label, string value) => IMGUIRecorder.TypeValue(label, value);

        /// <summary>Queues an action for the main thread; it runs in the next frame (any thread may call).</summary>
        public static void Post(Action action) => s_Context.Post(_ => action(), null);

        /// <summary>Puts the engine back to its first state: edit mode, an empty scene, no queued input.</summary>
        public static void Reset()
        {
            if (IsPlaying) ExitPlayMode();
            Scene.Clear();
            Coroutines.Clear();
            s_Context.Clear();
            IMGUIRecorder.Reset();
            EditorGUI = null;
            Time.Reset();
            Application.ResetState();
            s_QuitRequested = false;
        }

        /// <summary>Enters play mode: installs the main-thread SynchronizationContext and runs the
        /// [RuntimeInitializeOnLoadMethod]s of the given assemblies, in Unity's load-type order.</summary>
        public static void EnterPlayMode(IEnumerable<Assembly> assemblies)
        {
            if (IsPlaying) return;
            using (s_Context.Enter())
            {
                IsPlaying = true;
                s_QuitRequested = false;
                Time.StartPlay();
                var methods = new List<(int order, MethodInfo m)>();
                foreach (var asm in assemblies.Where(a => a != null).Distinct())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                            if (attr != null && m.GetParameters().Length == 0 && !m.ContainsGenericParameters) methods.Add((Order(attr.loadType), m));
                        }
                }
                foreach (var (_, m) in methods.OrderBy(x => x.order))
                {
                    try { m.Invoke(null, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
            }
        }

        private static int Order(RuntimeInitializeLoadType t)
        {
            switch (t)
            {
                case RuntimeInitializeLoadType.SubsystemRegistration: return 0;
                case RuntimeInitializeLoadType.AfterAssembliesLoaded: return 1;
                case RuntimeInitializeLoadType.BeforeSplashScreen: return 2;
                case RuntimeInitializeLoadType.BeforeSceneLoad: return 3;
                default: return 4;
            }
        }

        /// <summary>Leaves play mode: Application.quitting, OnApplicationQuit, OnDisable, OnDestroy; the scene is cleared.</summary>
        public static void ExitPlayMode()
        {
            if (!IsPlaying) return;
            if (s_InFrame) { s_QuitRequested = true; return; }
            using (s_Context.Enter())
            {
                s_QuitRequested = false;
                try { Application.RaiseQuitting(); } catch (Exception e) { Debug.LogException(e); }
                foreach (var go in Scene.All.ToArray())
                    foreach (var c in go.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb) mb.Message("OnApplicationQuit");
                Scene.Clear();
                Coroutines.Clear();
                IsPlaying = false;
                Time.StopPlay();
            }
        }

        /// <summary>Runs one frame. In play mode: Start, Update, coroutines, LateUpdate, the IMGUI pass
        /// (OnGUI, then EditorGUI), end-of-frame coroutines and destroys. In edit mode only the IMGUI
        /// pass of the editor windows. Both pump the main-thread SynchronizationContext.</summary>
        public static void Frame()
        {
            using (s_Context.Enter())
            {
                s_InFrame = true;
                try
                {
                    Time.BeginFrame(IsPlaying);
                    if (IsPlaying)
                    {
                        foreach (var mb in Scene.Behaviours())
                            if (!mb.m_Started && mb) { mb.m_Started = true; mb.Message("Start"); }
                        foreach (var mb in Scene.Behaviours())
                            if (mb.m_Started && mb && mb.isActiveAndEnabled) mb.Message("Update");
                        Coroutines.Run(false);
                        s_Context.Pump();
                        foreach (var mb in Scene.Behaviours())
                            if (mb.m_Started && mb && mb.isActiveAndEnabled) mb.Message("LateUpdate");
                    }
                    else s_Context.Pump();
                    GUIPass();
                    if (IsPlaying)
                    {
                        Coroutines.Run(true);
                        Scene.ProcessDestroys();
                    }
                }
                finally { s_InFrame = false; }
                if (s_QuitRequested) ExitPlayMode();
                Time.EndFrame();
            }
        }

        private static void GUIPass()
        {
            IMGUIRecorder.BeginPass();
            try
            {
                if (IsPlaying)
                {
                    // The one play-mode pass per frame draws what is shown, so it is the frame's Repaint
                    // event; editor windows keep the Layout event BeginPass set.
                    Event.current = new Event { type = EventType.Repaint };
                    foreach (var mb in Scene.Behaviours())
                    {
                        if (!mb || !mb.isActiveAndEnabled || !mb.HasMessage("OnGUI")) continue;
                        try { mb.Message("OnGUI"); }
                        catch (ExitGUIException) { }
                        GUI.ResetState();
                    }
                    Event.current = new Event { type = EventType.Layout };
                }
                var editor = EditorGUI;
                if (editor != null)
                    foreach (Action d in editor.GetInvocationList())
                    {
                        try { d(); }
                        catch (ExitGUIException) { }
                        catch (Exception e) { Debug.LogException(e); }
                        GUI.ResetState();
                    }
            }
            finally { IMGUIRecorder.EndPass(); }
        }

        /// <summary>The main-thread context (Unity's UnitySynchronizationContext): posts run in the frame loop.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object, ManualResetEventSlim)> _queue = new Queue<(SendOrPostCallback, object, ManualResetEventSlim)>();
            private Thread _mainThread;

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue) _queue.Enqueue((d, state, null));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _mainThread) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    lock (_queue) _queue.Enqueue((d, state, done));
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;

            internal void Clear() { lock (_queue) _queue.Clear(); }

            internal void Pump()
            {
                int n;
                lock (_queue) n = _queue.Count;
                for (int i = 0; i < n; i++)
                {
                    (SendOrPostCallback d, object state, ManualResetEventSlim done) item;
                    lock (_queue) { if (_queue.Count == 0) break; item = _queue.Dequeue(); }
                    try { item.d(item.state); }
                    catch (Exception e) { Debug.LogException(e); }
                    finally { item.done?.Set(); }
                }
            }

            internal IDisposable Enter()
            {
                var previous = Current;
                _mainThread = Thread.CurrentThread;
                SetSynchronizationContext(this);
                return new Restore(previous);
            }

            private sealed class Restore : IDisposable
            {
                private readonly SynchronizationContext _previous;
                public Restore(SynchronizationContext previous) { _previous = previous; }
                public void Dispose() => SetSynchronizationContext(_previous);
            }
        }
    }
}
