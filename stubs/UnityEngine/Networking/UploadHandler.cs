// Stands in for Unity's UnityEngine.Networking.UploadHandler and UploadHandlerRaw: the bytes a
// UnityWebRequest sends as its body.
using System;

namespace UnityEngine.Networking
{
    public partial class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }

        public virtual void Dispose() { }
    }

    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data ?? Array.Empty<byte>();
        }
    }
}
