/*
 * Posts a JSON string to a host with a service header and needAuth forced to false, then calls
 * exactly one of two callbacks. Post_NoAuth passes the async worker to
 * AsyncCallbackContract.Observe; the worker reports success with the response body, or failure
 * with an integer code.
 */
using System;
using UnityEngine.Networking;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    internal class TTRPC
    {
        internal delegate void OnRPCFail(int errorCode);
        internal delegate void OnRPCSuccess(string result);

        internal static void Post_NoAuth(string host, string service, string data, OnRPCSuccess onRPCSuccess, OnRPCFail onRPCFail)
        {
            AsyncCallbackContract.Observe(() => PostNoAuthAsync(host, service, data, onRPCSuccess, onRPCFail), nameof(TTRPC), nameof(Post_NoAuth));
        }

        private static async System.Threading.Tasks.Task PostNoAuthAsync(string host, string service, string data, OnRPCSuccess onRPCSuccess, OnRPCFail onRPCFail)
        {
            // An empty or null host fails at once with code 0, and nothing is sent.
            if (string.IsNullOrEmpty(host))
            {
                onRPCFail?.Invoke(0);
                return;
            }
            int responseCode = 0;
            string responseText = null;
            bool success = false;
            try
            {
                using (UnityWebRequest request = UnityCompatibility.PostWwwForm(host, data))
                {
                    request.SetRequestHeader("service", service);
                    request.SetRequestHeader("needAuth", "false"); // header的needAuth强制为false
                    request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");

                    // The raw uploader sends the UTF-8 bytes of data, with null sent as an empty
                    // body.
                    request.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(data ?? string.Empty));
                    await request.SendWebRequest();

                    responseCode = (int)request.responseCode;
                    // All three checks must pass, so a 201 reply counts as failure and reports
                    // 201.
                    success = (request.responseCode == 200 && request.isDone && request.result == UnityWebRequest.Result.Success);
                    if (success)
                    {
                        responseText = request.downloadHandler == null ? string.Empty : request.downloadHandler.text;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the exception comes before the status is read, responseCode stays 0, the same
                // code an empty host gives.
                TTSDKLog.Exception(nameof(TTRPC), ex);
            }

            // The callbacks run outside the try block, so an exception thrown inside a callback is
            // not caught or logged here.
            if (success)
            {
                onRPCSuccess?.Invoke(responseText);
            }
            else
            {
                onRPCFail?.Invoke(responseCode);
            }
        }
    }
}
