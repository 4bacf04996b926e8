// Stands in for Unity's UnityEngine.AudioClip: a clip decoded from a downloaded file knows its
// samples, channels, frequency and length (MP3 read with NLayer, WAV from its header); no sound
// data is kept for playback, as there is no sound device.
using System;
using System.IO;
using NLayer;

namespace UnityEngine
{
    public enum AudioDataLoadState
    {
        Unloaded = 0,
        Loading = 1,
        Loaded = 2,
        Failed = 3,
    }

    public partial class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public AudioDataLoadState loadState { get; private set; }

        private AudioClip() { }

        /// <summary>
        /// Unity frees the clip's decoded sample data here, but this stub holds no sample data, so
        /// it only marks the clip Unloaded and returns true.
        /// </summary>
        public bool UnloadAudioData()
        {
            loadState = AudioDataLoadState.Unloaded;
            return true;
        }

        /// <summary>Reads the clip's format and length from the file bytes; null when they can't be read.</summary>
        internal static AudioClip Decode(string name, byte[] bytes, AudioType type)
        {
            if (bytes == null || bytes.Length == 0) return null;
            if (type == AudioType.WAV || (type == AudioType.UNKNOWN && IsWav(bytes))) return DecodeWav(name, bytes);
            if (type == AudioType.MPEG || type == AudioType.UNKNOWN) return DecodeMpeg(name, bytes);
            return null;
        }

        private static AudioClip DecodeMpeg(string name, byte[] bytes)
        {
            try
            {
                using (var file = new MpegFile(new MemoryStream(bytes, false)))
                {
                    if (file.SampleRate <= 0 || file.Channels <= 0) return null;
                    long sampleCount = (long)Math.Round(file.Duration.TotalSeconds * file.SampleRate);
                    if (sampleCount <= 0) return null;
                    return new AudioClip
                    {
                        name = name,
                        samples = (int)sampleCount,
                        channels = file.Channels,
                        frequency = file.SampleRate,
                        loadState = AudioDataLoadState.Loaded,
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsWav(byte[] b) =>
            b.Length >= 12 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F' && b[8] == 'W' && b[9] == 'A' && b[10] == 'V' && b[11] == 'E';

        private static AudioClip DecodeWav(string name, byte[] b)
        {
            if (!IsWav(b)) return null;
            int channels = 0, rate = 0, blockAlign = 0;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (size < 0) return null;
                if (id == "fmt " && pos + 8 + 16 <= b.Length)
                {
                    channels = BitConverter.ToInt16(b, pos + 10);
                    rate = BitConverter.ToInt32(b, pos + 12);
                    blockAlign = BitConverter.ToInt16(b, pos + 20);
                }
                else if (id == "data")
                {
                    if (channels <= 0 || rate <= 0 || blockAlign <= 0) return null;
                    int dataSize = (int)Math.Min((long)size, b.Length - pos - 8);
                    return new AudioClip
                    {
                        name = name,
                        samples = dataSize / blockAlign,
                        channels = channels,
                        frequency = rate,
                        loadState = AudioDataLoadState.Loaded,
                    };
                }
                pos += 8 + size + (size & 1);
            }
            return null;
        }
    }
}
