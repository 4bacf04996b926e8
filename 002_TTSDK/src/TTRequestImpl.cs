using TTSDK.UNBridgeLib.LitJson;
using System;
using System.Collections.Generic;
using System.Threading;


#if TTSDK_LOG_DEBUG
using TTSDK;
#endif

namespace TTSDK
{
    public sealed class TTRequestImpl : TTRequest
    {
        public static TTRequestImpl Instance
        {
            get
            {
                return InstanceHolder.Instance.s_Instance;
            }
        }

        private static readonly string TAG = "TTRequestImpl";
        private static int requestId = 0;
        private const int REQUEST_CALLBACK_TIMEOUT_MILLISECONDS = 120000;

        private class InstanceHolder : SingletonBase<InstanceHolder>
        {
            public TTRequestImpl s_Instance = new TTRequestImpl();
        }

        public override int Request(string url, InnerOptions options, System.Action<Response> success, System.Action<Response> fail)
        {
            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }
            return InnerRequest(url, options, success, fail);
        }

        public override int InnerRequest(string url, InnerOptions options, System.Action<Response> success, System.Action<Response> fail)
        {
            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }

            if (url == null)
            {
                TTSDKLog.Error("Url is null");
                return -1;
            }

            if (options == null)
            {
                TTSDKLog.Error("Request options are null");

                fail?.Invoke(new Response
                {
                    ErrMsg = "options is null",
                });

                return -1;
            }

            JsonData requestOption = new JsonData();
            requestOption["url"] = url ?? "";
            if (options.Method != null)
                requestOption["method"] = options.Method;
            requestOption["data"] = options.Data ?? "";
            if (options.Header != null && options.Header.GetJsonType() != JsonType.None) requestOption["header"] = options.Header;
            else
            {
                JsonData header = new JsonData();
                header["Content-Type"] = "application/json";
                requestOption["header"] = header;
            }
            requestOption["dataType"] = options.DataType ?? "json";
            requestOption["responseType"] = options.ResponseType ?? "text";
            requestOption["withCommonParams"] = options.WithCommonParams;
            requestOption["usePrefetchCache"] = options.UsePrefetchCache;
            requestOption["appendHostCookie"] = options.AppendHostCookie;

            requestOption["useTTNet"] = options.UseTTNet;
            requestOption["useCloud"] = options.UseCloud;

            if (options.UseTTNet || options.UseCloud)
            {
                TTSDKLog.Debug("TTRequestImpl InnerRequest");
            }
            else
            {
                TTSDKLog.Debug("TTRequestImpl Request");
            }


            BridgeCallBack bridgeCallback = new BridgeCallBack();
            // OnSuccess
            bridgeCallback.OnSuccess = (jsonData) =>
            {

                TTSDKLog.Info(TAG, "Request callback received");

                string state = (string)jsonData["state"];
                if (state == "success")
                {
                    Response rsp = new Response();
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    if (jsonData.ContainsKey("header"))
                    {
                        JsonData headerData = jsonData["header"];
                        if (headerData != null)
                        {
                            foreach (var item in headerData.Keys)
                            {
                                if (headerData[item] != null)
                                    header.Add(item, headerData[item].ToString());
                                else
                                    header.Add(item, null);
                            }
                        }
                    }
                    rsp.Header = header;
                    if (jsonData.ContainsKey("data") && jsonData["data"] != null)
                    {
                        if ((string)requestOption["dataType"] == "json")
                            rsp.Data = jsonData["data"].ToJson();
                        else
                            rsp.Data = (string)jsonData["data"];

                    }
                    if (jsonData.ContainsKey("statusCode") && jsonData["statusCode"] != null)
                        rsp.StatusCode = (int)jsonData["statusCode"];
                    if (jsonData.ContainsKey("isPrefetch") && jsonData["isPrefetch"] != null)
                        rsp.IsPrefetch = (bool)jsonData["isPrefetch"];
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                        rsp.ErrMsg = (string)jsonData["errMsg"];
                    // 兼容加字段
                    if (jsonData.ContainsKey("prefetchDetail") && jsonData["prefetchDetail"] != null)
                        rsp.PrefetchDetail = (int)jsonData["prefetchDetail"];
                    TTSDKLog.Info(TAG, "Request success ");
                    success?.Invoke(rsp);
                }
                else
                {
                    Response rsp = new Response();
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                        rsp.ErrMsg = (string)jsonData["errMsg"];

                    TTSDKLog.Info(TAG, "Request cancelled");
                    fail?.Invoke(rsp);
                }


            };

            // OnFail
            bridgeCallback.OnFail = (errorInfo) =>
            {
                Response rsp = new Response();
                rsp.ErrMsg = errorInfo.ErrMsg;
                TTSDKLog.Error(TAG, "Request failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                fail?.Invoke(rsp);
            };

            bridgeCallback.OnTimeout = () =>
            {
                TTSDKLog.Error(TAG, "Request bridge callback timed out");
                fail?.Invoke(new Response
                {
                    ErrMsg = "request timeout",
                });
            };

            // 调用JSAPI
            TTSDKLog.Debug(TAG, "Dispatch request");
            JsonData param = new JsonData();
            param["requestOption"] = requestOption;
            string taskId = UNBridge.MixCall("request", param, bridgeCallback, REQUEST_CALLBACK_TIMEOUT_MILLISECONDS);
            TTSDKLog.Debug(TAG, "Request taskid {0}", taskId);

            int currentId = Interlocked.Increment(ref requestId) - 1;
            TTSDKLog.Debug(TAG, "return requestId {0}", currentId);
            return currentId;
        }

        internal override int InnerRequestV2(string url, InnerOptions options, System.Action<ResponseJobj> success, System.Action<ResponseJobj> fail)
        {

            if (!CanIUse.Request)
            {
                ITTAPI.ShowNotSupportMessage("TTRequest.Request");
                return -1;
            }

            if (url == null)
            {
                TTSDKLog.Error("Url is null");
                return -1;
            }

            if (options == null)
            {
                TTSDKLog.Error("Request options are null");

                fail?.Invoke(new ResponseJobj
                {
                    ErrMsg = "options is null",
                });

                return -1;
            }

            JsonData requestOption = new JsonData();
            requestOption["url"] = url ?? "";
            if (options.Method != null)
                requestOption["method"] = options.Method;
            requestOption["data"] = options.Data ?? "";
            if (options.Header != null && options.Header.GetJsonType() != JsonType.None) requestOption["header"] = options.Header;
            else
            {
                JsonData header = new JsonData();
                header["Content-Type"] = "application/json";
                requestOption["header"] = header;
            }
            requestOption["dataType"] = options.DataType ?? "json";
            requestOption["responseType"] = options.ResponseType ?? "text";
            requestOption["withCommonParams"] = options.WithCommonParams;
            requestOption["usePrefetchCache"] = options.UsePrefetchCache;
            requestOption["appendHostCookie"] = options.AppendHostCookie;

            requestOption["useTTNet"] = options.UseTTNet;
            requestOption["useCloud"] = options.UseCloud;

            if (options.UseTTNet || options.UseCloud)
            {
                TTSDKLog.Debug("TTRequestImpl InnerRequest");
            }
            else
            {
                TTSDKLog.Debug("TTRequestImpl Request");
            }

            BridgeCallBack bridgeCallback = new BridgeCallBack();
            // OnSuccess
            bridgeCallback.OnSuccess = (jsonData) =>
            {

                TTSDKLog.Info(TAG, "Request callback received");

                string state = (string)jsonData["state"];
                if (state == "success")
                {
                    ResponseJobj rsp = new ResponseJobj();
                    Dictionary<string, string> header = new Dictionary<string, string>();
                    if (jsonData.ContainsKey("header"))
                    {
                        JsonData headerData = jsonData["header"];
                        if (headerData != null)
                        {
                            foreach (var item in headerData.Keys)
                            {
                                if (headerData[item] != null)
                                    header.Add(item, headerData[item].ToString());
                                else
                                    header.Add(item, null);
                            }
                        }
                    }
                    rsp.Header = header;
                    if (jsonData.ContainsKey("data") && jsonData["data"] != null)
                    {
                        if ((string)requestOption["dataType"] == "json")
                        {
                            try
                            {
                                var dataStr = jsonData["data"];
                                var retJData = JsonMapper.ToObject((dataStr.IsObject || dataStr.IsArray) ? dataStr.ToJson() : dataStr.ToString());


                                rsp.Data = retJData;
                            }
                            catch (Exception ex)
                            {
                                TTSDKLog.Error(TAG, "parse data error-->{0}", ex.Message);
                                rsp.Data = jsonData["data"];
                            }
                        }
                        else
                        {
                            rsp.Data = (string)jsonData["data"];
                        }

                    }
                    if (jsonData.ContainsKey("statusCode") && jsonData["statusCode"] != null)
                        rsp.StatusCode = (int)jsonData["statusCode"];
                    if (jsonData.ContainsKey("isPrefetch") && jsonData["isPrefetch"] != null)
                        rsp.IsPrefetch = (bool)jsonData["isPrefetch"];
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                        rsp.ErrMsg = (string)jsonData["errMsg"];
                    // 兼容加字段
                    if (jsonData.ContainsKey("prefetchDetail") && jsonData["prefetchDetail"] != null)
                        rsp.PrefetchDetail = (int)jsonData["prefetchDetail"];
                    TTSDKLog.Info(TAG, "Request success ");
                    success?.Invoke(rsp);
                }
                else
                {
                    ResponseJobj rsp = new ResponseJobj();
                    if (jsonData.ContainsKey("errMsg") && jsonData["errMsg"] != null)
                        rsp.ErrMsg = (string)jsonData["errMsg"];

                    TTSDKLog.Info(TAG, "Request cancelled");
                    fail?.Invoke(rsp);
                }


            };

            // OnFail
            bridgeCallback.OnFail = (errorInfo) =>
            {
                ResponseJobj rsp = new ResponseJobj();
                rsp.ErrMsg = errorInfo.ErrMsg;
                TTSDKLog.Error(TAG, "Request failed, err: {0}, errMsg: {1}", errorInfo.ErrorCode, errorInfo.ErrMsg);
                fail?.Invoke(rsp);
            };

            bridgeCallback.OnTimeout = () =>
            {
                TTSDKLog.Error(TAG, "Request bridge callback timed out");
                fail?.Invoke(new ResponseJobj
                {
                    ErrMsg = "request timeout",
                });
            };

            // 调用JSAPI
            TTSDKLog.Debug(TAG, "Dispatch request");
            JsonData param = new JsonData();
            param["requestOption"] = requestOption;
            string taskId = UNBridge.MixCall("request", param, bridgeCallback, REQUEST_CALLBACK_TIMEOUT_MILLISECONDS);
            TTSDKLog.Debug(TAG, "Request taskid {0}", taskId);

            int currentId = Interlocked.Increment(ref requestId) - 1;
            TTSDKLog.Debug(TAG, "return requestId {0}", currentId);
            return currentId;
        }

    }
}
