// Stand-in for the app container's JS side (see README): not the container itself.
// The C library built from container.c exports the "__Internal" functions the SDK's bridge
// (WebGlUtils) declares and hands every call to Handle below; Install makes "__Internal" resolve to it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ContainerStub
{
    public static class AppContainer
    {
        private const string LibraryName = "libttcontainer.so";
        private static readonly object Sync = new object();
        private static IntPtr s_Library;

        /// <summary>Registers the stand-in for the "__Internal" externs; the host calls it when play mode starts.</summary>
        public static unsafe void Install()
        {
            lock (Sync)
            {
                if (s_Library == IntPtr.Zero)
                {
                    var sdk = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "TTSDK")
                              ?? Assembly.Load("TTSDK");
                    var library = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(AppContainer).Assembly.Location), LibraryName));
                    NativeLibrary.SetDllImportResolver(sdk, (name, assembly, path) => name == "__Internal" ? library : IntPtr.Zero);
                    var setHandler = (delegate* unmanaged[Cdecl]<delegate* unmanaged[Cdecl]<IntPtr, int, IntPtr, IntPtr>, void>)
                        NativeLibrary.GetExport(library, "ContainerSetHandler");
                    setHandler(&Handle);
                    s_Library = library;
                }
            }

            // Each play starts the app anew: what the container kept in memory is gone.
            ContainerApis.Reset();
        }

        /// <summary>
        /// The user enters ("feedEnter") or leaves ("feedExit") the game from a feed card: the
        /// container tells the game through its onFeedStatusChange API.
        /// </summary>
        public static void SendFeedStatus(string type)
        {
            ContainerApis.SendFeedStatus(type);
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static IntPtr Handle(IntPtr function, int argc, IntPtr argv)
        {
            try
            {
                var args = new string[argc];
                for (var i = 0; i < argc; i++)
                {
                    args[i] = Marshal.PtrToStringUTF8(Marshal.ReadIntPtr(argv, i * IntPtr.Size));
                }

                var result = ContainerApis.Handle(Marshal.PtrToStringUTF8(function), args);
                // Allocated with malloc on this machine, as the C side and the marshaller free it.
                return result == null ? IntPtr.Zero : Marshal.StringToCoTaskMemUTF8(result);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[container] " + e);
                return IntPtr.Zero;
            }
        }
    }
}
