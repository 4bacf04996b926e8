using System;

namespace TTSDK
{
    /// <summary>
    /// Version metadata on an API: the minimum Android container and client versions it needs,
    /// the WebGL method it maps to, and whether it is supported on WebGL. Read only as metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
    internal sealed class TTVersionAttribute : Attribute
    {
        public string MinTTContainerAndroidVersion { get; set; }

        public string WebGLMethod { get; set; }

        public string MinClientVersion { get; set; }

        public bool IsSupportWebGL { get; set; }
    }
}
