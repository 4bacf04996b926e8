/*
 * Downloads an MP3 into a Unity AudioClip with UnityWebRequest and reports the outcome in an
 * AudioResult rather than throwing. In the container runtime a cache header can be sent; the
 * request is then polled with Task.Yield until done, the clip is decoded, and the raw bytes are
 * kept if asked for.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK
{
    internal class TTNetwork
    {
        private const string CACHE_FILE_HEADER = "x-sc-cache-file";

        internal static async Task<AudioResult> HttpGetAudioClip(string url, bool needCache = false,
            bool keepRawBytes = false)
        {
            // Starts as a failure, so every early return reports FAIL unless the success path
            // overwrites it.
            var result = new AudioResult {errCode = ErrorCode.FAIL, errMsg = "fail"};
            using var request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG);
            if (TTUtils.IsContainerRuntime())
            {
                if (needCache)
                {
                    // Sent only when caching is asked for inside the container runtime; the header
                    // value is the bool's text, "True".
                    request.SetRequestHeader(CACHE_FILE_HEADER, needCache.ToString());
                }
            }

            var ret = request.SendWebRequest();
            // Yields on each pass instead of blocking the thread, resuming until the request
            // finishes or fails.
            while (!ret.isDone)
            {
                await Task.Yield();
            }

            if (request.result != UnityWebRequest.Result.Success)
            {
                result.errMsg = request.error;
                result.errCode = ErrorCode.FAIL;
                return result;
            }

            try
            {
                // Decoding can throw or return null; both cases return FAIL with a message
                // describing the conversion problem.
                var audioClip = DownloadHandlerAudioClip.GetContent(request);
                if (audioClip == null)
                {
                    result.errMsg = $"unable to convert AudioClip from request";
                    result.errCode = ErrorCode.FAIL;
                    return result;
                }

                if (keepRawBytes)
                {
                    // Raw downloaded bytes are kept only on request; otherwise data stays null.
                    result.data = request.downloadHandler?.data;
                }

                result.audioClip = audioClip;
                result.errCode = ErrorCode.OK;
                result.errMsg = "success";
            }
            catch (System.Exception e)
            {
                result.errMsg = $"convert AudioClip from request failed, {e}";
                result.errCode = ErrorCode.FAIL;
                return result;
            }


            return result;
        }

        internal enum ErrorCode
        {
            OK = 0,
            FAIL = -1,
        }

        internal class RequestResult
        {
            public ErrorCode errCode;
            public string errMsg = "ok";
            public byte[] data;
            public string text = "";
        }

        internal class AudioResult
        {
            public ErrorCode errCode;
            public string errMsg = "ok";
            public byte[] data;
            public AudioClip audioClip;
        }
    }
}
