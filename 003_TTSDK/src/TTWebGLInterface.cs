/*
 * The container's font function, reached through "__Internal" as a Unity WebGL plug-in reaches
 * its JS: it answers with the system font's asset bundle bytes through the callback.
 */
using System;
using System.Runtime.InteropServices;

namespace TTSDK
{
    internal delegate void GetFontDataDelegate(IntPtr pBuffer, int length);

    internal static class TTWebGLInterface
    {
        [DllImport("__Internal")]
        internal static extern void StarkGetSystemFont(GetFontDataDelegate callback);
    }
}
