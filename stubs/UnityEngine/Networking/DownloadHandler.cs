// Stands in for Unity's UnityEngine.Networking.DownloadHandler family (DownloadHandlerBuffer,
// DownloadHandlerAudioClip): what a UnityWebRequest does with the body it got.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        private byte[] _data;

        public byte[] data => _data;
        public string text => _data == null ? null : Encoding.UTF8.GetString(_data);

        /// <summary>
        /// Takes the whole body once the transfer ended; returns an error text when the handler
        /// can't process it.
        /// </summary>
        internal string Complete(byte[] body, bool succeeded)
        {
            _data = body;
            try
            {
                return ReceiveContent(body, succeeded);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        protected virtual string ReceiveContent(byte[] body, bool succeeded) => null;

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Dispose frees the handler's native
        /// memory.
        /// </summary>
        public virtual void Dispose() { }

        internal static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new NullReferenceException("Cannot get content from a null UnityWebRequest object");
            if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
            if (www.result == UnityWebRequest.Result.ProtocolError || www.result == UnityWebRequest.Result.ConnectionError)
                throw new InvalidOperationException(www.error);
            var handler = www.downloadHandler as T;
            if (handler == null) throw new InvalidOperationException("The UnityWebRequest's download handler is not of the expected type");
            return handler;
        }
    }

    public partial class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Decodes the body into an AudioClip of the given type (MPEG, WAV).</summary>
    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string _url;
        private readonly AudioType _audioType;

        public AudioClip audioClip { get; private set; }

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            _url = url;
            _audioType = audioType;
        }

        public DownloadHandlerAudioClip(Uri uri, AudioType audioType) : this(uri.AbsoluteUri, audioType) { }

        protected override string ReceiveContent(byte[] body, bool succeeded)
        {
            if (!succeeded) return null;
            string name = Path.GetFileNameWithoutExtension(new Uri(_url).LocalPath);
            audioClip = AudioClip.Decode(name, body, _audioType);
            return audioClip == null ? "Error: Cannot create FMOD::Sound instance for clip \"" + _url + "\"" : null;
        }

        public static AudioClip GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip;
    }
}
