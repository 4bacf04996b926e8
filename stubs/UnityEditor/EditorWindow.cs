// Stands in for UnityEditor.EditorWindow: GetWindow opens a window (one per type; creating it
// enables it); every frame's IMGUI pass of the host (UnityEngine.EngineLoop.EditorGUI) draws each
// open window through its OnGUI, as the editor repaints it; Close (or the editor quitting: CloseAll,
// EditorApplication.Exit, the end of the process) disables and destroys it. An ExitGUIException ends a window's pass quietly, other exceptions are
// logged.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
    public partial class EditorWindow : ScriptableObject
    {
        private static readonly List<EditorWindow> OpenWindows = new List<EditorWindow>();

        static EditorWindow()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                try { EditorApplication.Exit(0); }
                catch (Exception error) { Console.Error.WriteLine("Closing editor windows failed: " + error.Message); }
            };
        }

        public GUIContent titleContent { get; set; } = new GUIContent("");
        public Rect position { get; set; } = new Rect(0, 0, 640, 480);
        public Vector2 minSize { get; set; }

        public static T GetWindow<T>() where T : EditorWindow
        {
            return (T)GetWindow(typeof(T));
        }

        /// <summary>
        /// The open window of that type, or a new one, shown and enabled.
        /// </summary>
        public static EditorWindow GetWindow(Type type)
        {
            var window = OpenWindows.FirstOrDefault(w => w.GetType() == type);
            if (window != null) return window;
            window = (EditorWindow)CreateInstance(type);
            window.Show();
            return window;
        }

        public void Show()
        {
            EngineLoop.EditorGUI -= DrawAll;
            EngineLoop.EditorGUI += DrawAll;
            if (!OpenWindows.Contains(this)) OpenWindows.Add(this);
        }

        public void Close()
        {
            if (!OpenWindows.Remove(this)) return;
            DestroyImmediate(this);
        }

        public void ShowNotification(GUIContent notification)
        {
            Debug.Log("[" + titleContent.text + "] " + notification.text);
        }

        /// <summary>
        /// Closes every open window, as the editor does when it quits.
        /// </summary>
        public static void CloseAll()
        {
            foreach (var window in OpenWindows.ToArray()) window.Close();
        }

        private static void DrawAll()
        {
            foreach (var window in OpenWindows.ToArray())
            {
                if (!OpenWindows.Contains(window)) continue;
                // CallMessage logs other exceptions.
                try
                {
                    window.CallMessage("OnGUI");
                }
                catch (ExitGUIException)
                {
                }
            }
        }
    }
}
