/*
 * Sends a JSON POST without authentication and reports either the response body or an integer
 * failure code through delegates. Post_NoAuth hands the async work to
 * AsyncCallbackContract.Observe, tagged with class and method names. Exactly one callback runs per
 * call.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Threading.Tasks;

namespace TTSDK
{
    internal class TTRPC
    {
        internal delegate void OnRPCSuccess(string result);
        internal delegate void OnRPCFail(int errorCode);

        internal static void Post_NoAuth(string host, string service, string data, OnRPCSuccess onRPCSuccess, OnRPCFail onRPCFail)
        {
            AsyncCallbackContract.Observe(() => PostNoAuthAsync(host, service, data, onRPCSuccess, onRPCFail), nameof(TTRPC), nameof(Post_NoAuth));
        }

        private static async Task PostNoAuthAsync(string host, string service, string data, OnRPCSuccess onRPCSuccess, OnRPCFail onRPCFail)
        {
            if (string.IsNullOrEmpty(host))
            {
                // An empty host fails at once with code 0, and no request is made.
                onRPCFail?.Invoke(0);
                return;
            }

            string resInfo = null;
            int responseCode = 0;
            bool isSuccess = false;

            try
            {
                using UnityWebRequest request = UnityCompatibility.PostWwwForm(host, data);
                request.SetRequestHeader("service", service);
                request.SetRequestHeader("needAuth", "false");
                request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
                // Replaces the body built by PostWwwForm with the raw UTF-8 bytes of data, and a
                // null data becomes an empty body.
                request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data ?? string.Empty));

                await request.SendWebRequest();

                responseCode = (int)request.responseCode;
                // Only HTTP 200 together with a Success result counts, so a 404 reaches onRPCFail
                // with 404.
                isSuccess = request.responseCode == 200 && request.isDone &&
                            request.result == UnityWebRequest.Result.Success;
                if (isSuccess)
                {
                    resInfo = request.downloadHandler == null ? string.Empty : request.downloadHandler.text;
                }
            }
            catch (Exception e)
            {
                // After an exception responseCode keeps whatever was last read, which is 0 if no
                // response arrived.
                TTSDKLog.Exception(nameof(TTRPC), e);
            }

            // The callbacks run outside the try, so an exception they throw is not caught by the
            // catch above.
            if (isSuccess)
            {
                onRPCSuccess?.Invoke(resInfo);
            }
            else
            {
                onRPCFail?.Invoke(responseCode);
            }
        }
    }
}
