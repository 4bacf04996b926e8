/*
 * Sends network requests through the bridge's "request" call and turns the asynchronous reply into
 * success or fail callbacks. Request checks platform support and then hands off to InnerRequest.
 * InnerRequest and InnerRequestV2 build the same requestOption JSON with defaults, attach a
 * BridgeCallBack with success, failure and timeout handlers, and return an id from a shared static
 * counter. The two differ only in how they hand back data: Response keeps JSON data as text, while
 * ResponseJobj parses it into a JsonData. A refused options object, a non-"success" state, a
 * bridge error and a timeout all reach fail, but an unsupported platform or a null url only return
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public sealed class TTRequestImpl : TTRequest
    {
        /// <summary>
        /// Shared by every request made through both methods; only calls that reach MixCall consume
        /// an id, and the first such call gets 0.
        /// </summary>
        private static int requestId = 0;
        /// <summary>
        /// Request timeout
        /// </summary>
        private const int REQUEST_CALLBACK_TIMEOUT_MILLISECONDS = 120000;
        private static readonly string TAG = "TTRequestImpl";
        /// <summary>
        /// TTRequestImpl Instance
        /// </summary>
        public static TTRequestImpl Instance
        {
            get
            {
                return InstanceHolder.Instance.s_Instance;
            }
        }

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTRequestImpl s_Instance = new TTRequestImpl();
        }

        /// <summary>
        /// Initiate a network request
        /// <para>
        /// platform limit: 10 request concurrency limit for Android/iOS
        /// </para>
        /// </summary>
        /// <param name="url">Target URL</param>
        /// <param name="options">Curl request options</param>
        /// <param name="success">Request success callback function</param>
        /// <param name="fail">Request failure callback function</param>
        public override int Request(string url, InnerOptions options, Action<Response> success, Action<Response> fail)
        {
            // Returns -1 without calling fail; InnerRequest repeats the same check, so calling it
            // directly gets the same guard.
            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }
            return InnerRequest(url, options, success, fail);
        }

        /// <summary>
        /// Initiate a network request
        /// <para>
        /// platform limit: 10 request concurrency limit for Android/iOS
        /// </para>
        /// </summary>
        /// <param name="url">Target URL</param>
        /// <param name="options">Curl request options</param>
        /// <param name="success">Request success callback function</param>
        /// <param name="fail">Request failure callback function</param>
        public override int InnerRequest(string url, InnerOptions options, Action<Response> success, Action<Response> fail)
        {
            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }

            // A null url logs and returns -1 without invoking fail, unlike null options just
            // below.
            if (url is null)
            {
                TTSDKLog.Error("Url is null");
                return -1;
            }

            if (options is null)
            {
                TTSDKLog.Error("Request options are null");
                fail?.Invoke(new Response { ErrMsg = "options is null" });
                return -1;
            }

            var requestOption = new JsonData
            {
                ["url"] = url ?? "",
            };
            // Method is left out when null, so no method key is sent; Data falls back to an empty
            // string.
            if (options.Method != null)
            {
                requestOption["method"] = options.Method;
            }
            requestOption["data"] = options.Data ?? "";

            // A caller header is used only when it is a non-null JsonData with a real type; a bare
            // new JsonData() has type None and gets the default Content-Type application/json
            // header.
            if (options.Header is not null && options.Header.GetJsonType() != JsonType.None)
            {
                requestOption["header"] = options.Header;
            }
            else
            {
                requestOption["header"] = new JsonData() {
                    ["Content-Type"] = "application/json"
                };
            }
            
            // The dataType stored here is read again inside the success handler, so it decides how
            // the reply's "data" is treated.
            requestOption["dataType"] = options.DataType ?? "json";
            requestOption["responseType"] = options.ResponseType ?? "text"; // valid value: arraybuffer/text
            requestOption["withCommonParams"] = options.WithCommonParams;
            requestOption["usePrefetchCache"] = options.UsePrefetchCache;
            requestOption["appendHostCookie"] = options.AppendHostCookie;
            requestOption["useTTNet"] = options.UseTTNet;
            requestOption["useCloud"] = options.UseCloud;

            // The three handlers below cover a reply, a bridge-level failure and a timeout; all of
            // them close over success, fail and requestOption.
            UNBridgeLib.BridgeCallBack bridgeCallBack = new UNBridgeLib.BridgeCallBack();
            bridgeCallBack.OnSuccess = jsonData => {
                // A bridge reply still counts as failed unless its state is exactly "success"; any
                // other state goes to fail with only errMsg copied.
                if (((string)jsonData["state"] == "success"))
                {
                    Response response = new();
                    Dictionary<string, string> headers = new();
                    if (jsonData.ContainsKey("header"))
                    {
                        var headerData = jsonData["header"];
                        if (headerData is not null)
                        {
                            // Header values are flattened with ToString; a null value is kept as a
                            // null entry, so the key remains visible to the caller.
                            foreach (var key in headerData.Keys)
                            {
                                if (headerData[key] is not null)
                                {
                                    headers.Add(key, headerData[key].ToString());
                                }
                                else
                                {
                                    headers.Add(key, null);
                                }
                            }
                        }
                    }
                    response.Header = headers;
                    
                    if (jsonData.ContainsKey("data") && jsonData["data"] != null)
                    {
                        // With dataType "json" the parsed value is serialized back to text, so an
                        // object {"a":1} arrives as the string {"a":1}; any other dataType casts
                        // the value straight to string.
                        if ((string)requestOption["dataType"] == "json")
                        {
                            response.Data = jsonData["data"].ToJson();
                        }
                        else
                        {
                            response.Data = (string)jsonData["data"];
                        }
                    }
                    
                    if (jsonData.ContainsKey("statusCode") && jsonData["statusCode"] != null)
                    {
                        // These casts take the bridge's value as an int and a bool; a different
                        // JSON type throws inside the handler, and neither success nor fail is
                        // invoked.
                        response.StatusCode = (int)jsonData["statusCode"];
                    }
                    
                    if (jsonData.ContainsKey("isPrefetch") && jsonData["isPrefetch"] != null)
                    {
                        response.IsPrefetch = (bool)jsonData["isPrefetch"];
                    }
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                    {
                        response.ErrMsg = (string)jsonData["errMsg"];
                    }
                    
                    if (jsonData.ContainsKey("prefetchDetail") && jsonData["prefetchDetail"] != null)
                    {
                        response.PrefetchDetail = (int)jsonData["prefetchDetail"];
                    }
                    
                    // success is reached only after every optional field has been copied; fields
                    // the reply lacks keep their Response defaults.
                    success?.Invoke(response);
                }
                else
                {
                    Response response = new Response();
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                    {
                        response.ErrMsg = (string)jsonData["errMsg"];
                    }
                    fail?.Invoke(response);
                }
            };
            // Only ErrMsg reaches the caller; ErrorCode appears only in the log line.
            bridgeCallBack.OnFail = (ErrorInfo errorInfo) => {
                Response response = new Response();
                response.ErrMsg = errorInfo.ErrMsg;
                TTSDKLog.Error(TAG, "Request failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                fail?.Invoke(response);
            };

            // Tied to the REQUEST_CALLBACK_TIMEOUT_MILLISECONDS value passed to MixCall below,
            // which is 120000 ms, or two minutes.
            bridgeCallBack.OnTimeout = () =>
            {
                TTSDKLog.Error(TAG, "Request bridge callback timed out");
                fail?.Invoke(new Response { ErrMsg = "request timeout" });
            };
            // The options are nested under a "requestOption" key; the returned id is not included,
            // so it means nothing to the bridge.
            var data = new JsonData { ["requestOption"] = requestOption };
            UNBridge.MixCall("request", data, bridgeCallBack, REQUEST_CALLBACK_TIMEOUT_MILLISECONDS);
            // Interlocked.Increment returns the new value, so subtracting 1 yields the value
            // before the increment: concurrent first and second calls get 0 and 1 with no
            // duplicates.
            return Interlocked.Increment (ref requestId) - 1;
        }

        /// <summary>
        /// Same checks, defaults and flow as InnerRequest, but the reply is delivered as
        /// ResponseJobj, whose JSON data is kept as a parsed JsonData and not as text.
        /// </summary>
        internal override int InnerRequestV2(string url, InnerOptions options, Action<ResponseJobj> success, Action<ResponseJobj> fail)
        {
            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }

            if (url is null)
            {
                TTSDKLog.Error("Url is null");
                return -1;
            }

            if (options is null)
            {
                TTSDKLog.Error("Request options are null");
                fail?.Invoke(new ResponseJobj { ErrMsg = "options is null" });
                return -1;
            }

            var requestOption = new JsonData
            {
                ["url"] = url ?? "",
            };
            if (options.Method != null)
            {
                requestOption["method"] = options.Method;
            }
            requestOption["data"] = options.Data ?? "";
            

            if (options.Header is not null && options.Header.GetJsonType() != JsonType.None)
            {
                requestOption["header"] = options.Header;
            }
            else
            {
                requestOption["header"] = new JsonData() {
                    ["Content-Type"] = "application/json"
                };
            }
            
            requestOption["dataType"] = options.DataType ?? "json";
            requestOption["responseType"] = options.ResponseType ?? "text"; // valid value: arraybuffer/text
            requestOption["withCommonParams"] = options.WithCommonParams;
            requestOption["usePrefetchCache"] = options.UsePrefetchCache;
            requestOption["appendHostCookie"] = options.AppendHostCookie;
            requestOption["useTTNet"] = options.UseTTNet;
            requestOption["useCloud"] = options.UseCloud;

            UNBridgeLib.BridgeCallBack bridgeCallBack = new UNBridgeLib.BridgeCallBack();
            bridgeCallBack.OnSuccess = jsonData => {
                if (((string)jsonData["state"] == "success"))
                {
                    ResponseJobj response = new();
                    Dictionary<string, string> headers = new();
                    if (jsonData.ContainsKey("header"))
                    {
                        var headerData = jsonData["header"];
                        if (headerData is not null)
                        {
                            foreach (var key in headerData.Keys)
                            {
                                if (headerData[key] is not null)
                                {
                                    headers.Add(key, headerData[key].ToString());
                                }
                                else
                                {
                                    headers.Add(key, null);
                                }
                            }
                        }
                    }
                    response.Header = headers;
                    
                    if (jsonData.ContainsKey("data") && jsonData["data"] != null)
                    {
                        if ((string)requestOption["dataType"] == "json")
                        {
                            // A payload that does not parse is kept as received, as the editor
                            // mock does, and the request is still reported through success.
                            try
                            {
                                // Objects and arrays are serialized and reparsed into a new
                                // JsonData; other values go through ToString first, so a string
                                // holding {"a":1} becomes an object with key a.
                                string s = (jsonData["data"].IsObject || jsonData["data"].IsArray) ? jsonData["data"].ToJson() : jsonData["data"].ToString();
                                response.Data = JsonMapper.ToObject(s);
                            }
                            catch (Exception e)
                            {
                                TTSDKLog.Error(TAG, "Parse response data failed: {0}", e.Message);
                                // The original node is stored as it came, and only the exception
                                // message is logged.
                                response.Data = jsonData["data"];
                            }
                        }
                        else
                        {
                            // The non-json path still stores a plain string, cast from the reply
                            // value.
                            response.Data = (string)jsonData["data"];
                        }
                    }
                    
                    if (jsonData.ContainsKey("statusCode") && jsonData["statusCode"] != null)
                    {
                        response.StatusCode = (int)jsonData["statusCode"];
                    }
                    
                    if (jsonData.ContainsKey("isPrefetch") && jsonData["isPrefetch"] != null)
                    {
                        response.IsPrefetch = (bool)jsonData["isPrefetch"];
                    }
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                    {
                        response.ErrMsg = (string)jsonData["errMsg"];
                    }
                    
                    if (jsonData.ContainsKey("prefetchDetail") && jsonData["prefetchDetail"] != null)
                    {
                        response.PrefetchDetail = (int)jsonData["prefetchDetail"];
                    }
                    
                    success?.Invoke(response);
                }
                else
                {
                    ResponseJobj response = new ResponseJobj();
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                    {
                        response.ErrMsg = (string)jsonData["errMsg"];
                    }
                    fail?.Invoke(response);
                }
            };
            bridgeCallBack.OnFail = (ErrorInfo errorInfo) => {
                ResponseJobj response = new ResponseJobj();
                response.ErrMsg = errorInfo.ErrMsg;
                TTSDKLog.Error(TAG, "Request failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                fail?.Invoke(response);
            };

            bridgeCallBack.OnTimeout = () =>
            {
                TTSDKLog.Error(TAG, "Request bridge callback timed out");
                fail?.Invoke(new ResponseJobj { ErrMsg = "request timeout" });
            };
            var data = new JsonData { ["requestOption"] = requestOption };
            UNBridge.MixCall("request", data, bridgeCallBack, REQUEST_CALLBACK_TIMEOUT_MILLISECONDS);
            // Uses the same counter as InnerRequest, so ids from both methods form one sequence.
            return Interlocked.Increment (ref requestId) - 1;
        }
    }

}
