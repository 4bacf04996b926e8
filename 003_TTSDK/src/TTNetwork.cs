/*
 * Downloads an MP3 over HTTP with UnityWebRequest and returns the decoded AudioClip, optionally
 * together with the raw bytes. The request is polled with Task.Yield until it is done. Every
 * outcome is reported through the errCode and errMsg of the result, not by throwing.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK
{
    internal class TTNetwork
    {
        internal class RequestResult
        {
            /// <summary>
            /// The defaults describe a successful result.
            /// </summary>
            public ErrorCode errCode = 0;
            public string errMsg = "ok";
            public string text = "";
            public byte[] data;
        }
        
        internal class AudioResult
        {
            public ErrorCode errCode = 0;
            public string errMsg = "ok";
            public AudioClip audioClip;
            public byte[] data;
        }

        internal enum ErrorCode
        {
            OK = 0,
            FAIL = -1,
        }

        private const string CACHE_FILE_HEADER = "x-sc-cache-file";

        /// <summary>
        /// The result starts as FAIL with the message "fail" and becomes OK only after a clip is
        /// obtained.
        /// </summary>
        internal static async Task<AudioResult> HttpGetAudioClip(string url, bool needCache = false, bool keepRawBytes = false)
        {
            AudioResult result = new AudioResult();
            result.errCode = ErrorCode.FAIL;
            result.errMsg = "fail";
            
            using (var request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                // The cache header is sent only in the container runtime when caching is
                // requested, and its value is then "True" from bool.ToString.
                if (TTUtils.IsContainerRuntime())
                {
                    if (needCache)
                    {
                        request.SetRequestHeader(CACHE_FILE_HEADER, needCache.ToString());
                    }
                }
                var ret = request.SendWebRequest();
                // Yielding inside the loop lets the caller's context keep running while the
                // request is in flight, instead of blocking it.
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
                    // Decoding can throw; the catch turns that into a FAIL result whose message
                    // includes the exception text.
                    var clip = DownloadHandlerAudioClip.GetContent(request);
                    if (clip == null)
                    {
                        result.errMsg = "unable to convert AudioClip from request";
                        result.errCode = ErrorCode.FAIL;
                        return result;
                    }
                    else
                    {
                        if (keepRawBytes)
                        {
                            // Raw bytes are kept only when requested; otherwise data stays null.
                            result.data = request.downloadHandler?.data;
                        }

                        result.audioClip = clip;
                        result.errCode = ErrorCode.OK;
                        result.errMsg = "success";
                        return result;
                    }
                }
                catch (Exception e)
                {
                    result.errMsg = $"convert AudioClip from request failed, {e}";
                    result.errCode = ErrorCode.FAIL;
                    return result;
                }
            }
        }
    }
}
