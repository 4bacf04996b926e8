// Stands in for UnityEditor.EditorUtility: modal dialogs and progress bars of the editor. A dialog
// prints its title and message and is answered by the host's queued click on one of its button
// labels (ok when its label is queued, else cancel when that one is, else ok); a progress bar prints its title, text and progress, and
// a cancelable one reports cancelled when the host queued a click on "Cancel"; a folder or file panel
// answers with the value the host typed for its title (empty, as when cancelled, without one).
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static partial class EditorUtility
    {
        private static string _progress;

        public static bool DisplayDialog(string title, string message, string ok)
        {
            return DisplayDialog(title, message, ok, "");
        }

        public static bool DisplayDialog(string title, string message, string ok, string cancel)
        {
            Console.WriteLine("[Dialog] " + title + ": " + message + " [" + ok + (string.IsNullOrEmpty(cancel) ? "" : "] [" + cancel) + "]");
            if (!IMGUIRecorder.TakeClick(ok) && !string.IsNullOrEmpty(cancel) && IMGUIRecorder.TakeClick(cancel))
            {
                Console.WriteLine("[Dialog] -> " + cancel);
                return false;
            }
            Console.WriteLine("[Dialog] -> " + ok);
            return true;
        }

        public static void DisplayProgressBar(string title, string info, float progress)
        {
            var line = "[Progress] " + title + ": " + info + " (" + progress.ToString("0.##") + ")";
            if (line == _progress) return;
            _progress = line;
            Console.WriteLine(line);
        }

        public static bool DisplayCancelableProgressBar(string title, string info, float progress)
        {
            DisplayProgressBar(title, info, progress);
            return IMGUIRecorder.TakeClick("Cancel");
        }

        public static void ClearProgressBar()
        {
            _progress = null;
        }

        public static string SaveFolderPanel(string title, string folder, string defaultName)
        {
            return Panel(title);
        }

        public static string OpenFilePanel(string title, string directory, string extension)
        {
            return Panel(title);
        }

        private static string Panel(string title)
        {
            IMGUIRecorder.TakeTyped(title, out var answer);
            answer = answer ?? "";
            Console.WriteLine("[Panel] " + title + " -> " + (answer.Length == 0 ? "(cancelled)" : answer));
            return answer;
        }

        /// <summary>
        /// Marks an asset changed, so AssetDatabase.SaveAssets writes it.
        /// </summary>
        public static void SetDirty(Object target)
        {
            if (target != null) AssetDatabase.Dirty.Add(target);
        }
    }
}
