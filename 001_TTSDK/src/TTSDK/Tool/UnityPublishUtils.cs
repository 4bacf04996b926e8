/*
 * Scripting defines a mini-game build needs in its build target group.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;

namespace TTSDK.Tool
{
    internal static class UnityPublishUtils
    {
        /// <summary>
        /// Turns on the SDK's WebGL code for the build.
        /// </summary>
        private const string WebGLEnabledDefine = "TTSDK_WEBGL_ENABLED";

        /// <summary>
        /// Adds the SDK's defines to the group's list; the list is written only when it changes.
        /// </summary>
        internal static void SetScriptingDefineSymbols(BuildTargetGroup group)
        {
            var current = PlayerSettings.GetScriptingDefineSymbolsForGroup(group) ?? string.Empty;
            var symbols = new List<string>(current.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            if (symbols.Contains(WebGLEnabledDefine)) return;
            symbols.Add(WebGLEnabledDefine);
            PlayerSettings.SetScriptingDefineSymbolsForGroup(group, string.Join(";", symbols));
            Debug.Log($"[TTSDK] Scripting Define {WebGLEnabledDefine} added (group={group})");
        }
    }
}
