/*
 * Base of the tool's editor windows: holds the shared StarkBuilderSettings object the window edits,
 * the common button style, and the app id checks the window's fields use. The settings are loaded
 * when the window is enabled and saved again when it is disabled (closed, or the editor quits).
 */
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;

namespace TTSDK.Tool
{
    internal class StarkBaseWindow : EditorWindow
    {
        /// <summary>
        /// 小游戏 AppId：只含字母、数字或下划线
        /// </summary>
        private static readonly Regex AppIdRegex = new Regex("^[0-9a-zA-Z_]+$");

        protected StarkBuilderSettings settings;

        protected GUIStyle buttonStyle;

        protected virtual void OnEnable()
        {
            settings = StarkBuilderSettings.Instance;
        }

        protected virtual void OnDisable()
        {
            if (settings != null)
                settings.Save();
        }

        protected void InitStyles()
        {
            buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontSize = 14;
            buttonStyle.fontStyle = FontStyle.Bold;
        }

        protected static bool IsEmptyString(string str)
        {
            return string.IsNullOrEmpty(str) || str.Trim().Length == 0;
        }

        protected static bool CheckAppIdValid(string appId)
        {
            return !IsEmptyString(appId) && AppIdRegex.IsMatch(appId.Trim());
        }
    }
}
