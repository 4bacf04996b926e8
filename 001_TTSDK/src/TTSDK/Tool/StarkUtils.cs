/*
 * Reports which SDK version is installed in the project, as a string for display. It checks the
 * plugin folder under Assets for a compiled assembly, then a runtime assembly, then a source file,
 * in that order, and the first match decides how the version is found. For an assembly, it loads
 * it by name and reads the static public Version field of the API interface type by reflection.
 * Fixed strings mark source-only, missing or unreadable installs, and any exception is logged as a
 * warning before "null" is returned.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace TTSDK.Tool
{
    internal class StarkUtils
    {
        /// <summary>
        /// 获取工程中 starksdk 的版本
        /// </summary>
        /// <returns></returns>
        internal static string GetStarkSDKVersion()
        {
            try
            {
                Assembly assembly = null;
                if (File.Exists(Application.dataPath + "/Plugins/com.fenvadex.starksdk/starksdk.dll"))
                {
                    // Loading by display name relies on the assembly being resolvable by that name
                    // in the editor's domain; a failure throws and ends in the catch block.
                    assembly = Assembly.Load("starksdk, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null");
                }
                else if (File.Exists(Application.dataPath + "/Plugins/com.fenvadex.starksdk/Runtime/starksdkRuntime.dll"))
                {
                    assembly = Assembly.Load("starksdkRuntime, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null");
                }
                else if (File.Exists(Application.dataPath + "/Plugins/com.fenvadex.starksdk/StarkAPI.cs"))
                {
                    return "Source Code";
                }
                else
                {
                    return "Without StarkSDK";
                }

                // Only the SDK class is checked here; if the interface type or its field is
                // missing, the null dereference below throws and the method returns "null".
                var type = assembly.GetType("StarkSDKSpace.StarkSDK");
                if (type == null)
                {
                    return "Error Version";
                }
                var staticType = assembly.GetType("StarkSDKSpace.IStarkAPI");
                var fieldInfo = staticType.GetField("Version", BindingFlags.Public | BindingFlags.Static);
                var fieldVal = fieldInfo.GetValue(null);
                // A Version field holding a non-string value gives null here rather than "null".
                return fieldVal as string;
                
            }
            catch (Exception e)
            {
                Debug.LogWarning(string.Format("GetStarkSDKVersion failed: {0}", e));
            }

            return "null";
        }
    }
}
