/*
 * Sends a real HTTP request for each request call and reports the outcome through the game's
 * delegates. Request forwards to InnerRequest. InnerRequest and InnerRequestV2 both go through
 * Send and differ only in the response object they build: the raw string body, or that body parsed
 * as JsonData. Send checks the arguments, takes an id from a shared counter, starts SendAsync
 * without awaiting it and returns the id at once. SendAsync builds the message, sends it through
 * one shared HttpClient, collects the status, headers and body, and then calls exactly one of the
 * two delegates.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// 编辑器下的网络请求：用 HttpClient 发出真实的 HTTP 请求（方法、请求头、Data 作为请求体），
    /// 有 HTTP 响应即走 success（带状态码、响应头、响应体），连不上或超时走 fail。
    /// 回调在发起请求时的同步上下文（播放模式下即主线程）上执行。
    /// </summary>
    public class RequestMockModule : TTRequest
    {
        private const string TAG = "RequestMockModule";
        private const int REQUEST_TIMEOUT_MILLISECONDS = 120000;

        /// <summary>
        /// Shared by every instance and thread; the first request gets id 1, and -1 is left free to
        /// mean a rejected call.
        /// </summary>
        private static int requestId = 0;

        /// <summary>
        /// One client serves all requests. When the 120000 ms timeout passes, SendAsync throws
        /// TaskCanceledException, which is reported as "request timeout".
        /// </summary>
        private static readonly HttpClient s_Client = new HttpClient
        {
            Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MILLISECONDS)
        };

        public override int Request(string url, InnerOptions options, Action<Response> success, Action<Response> fail)
        {
            return InnerRequest(url, options, success, fail);
        }

        public override int InnerRequest(string url, InnerOptions options, Action<Response> success, Action<Response> fail)
        {
            // Any HTTP answer lands here, including statuses such as 404 or 500, always with
            // ErrMsg "request:ok"; only a transport error or timeout reaches fail.
            return Send(url, options,
                (statusCode, header, body) => success?.Invoke(new Response { StatusCode = statusCode, Header = header, Data = body, ErrMsg = "request:ok" }),
                errMsg => fail?.Invoke(new Response { ErrMsg = errMsg }));
        }

        internal override int InnerRequestV2(string url, InnerOptions options, Action<ResponseJobj> success, Action<ResponseJobj> fail)
        {
            return Send(url, options,
                (statusCode, header, body) => success?.Invoke(new ResponseJobj { StatusCode = statusCode, Header = header, Data = ParseData(body), ErrMsg = "request:ok" }),
                errMsg => fail?.Invoke(new ResponseJobj { ErrMsg = errMsg }));
        }

        /// <summary>
        /// Turns the body into a JsonData tree when it is JSON text; if LitJson throws, as for
        /// plain text or HTML, the raw string is wrapped in a JsonData instead.
        /// </summary>
        private static JsonData ParseData(string body)
        {
            try
            {
                return JsonMapper.ToObject(body);
            }
            catch (Exception)
            {
                return new JsonData(body);
            }
        }

        private static int Send(string url, InnerOptions options,
            Action<int, Dictionary<string, string>, string> onResponse, Action<string> onFail)
        {
            // A null url returns -1 and calls neither delegate, whereas null options also report
            // "options is null" to fail.
            if (url is null)
            {
                TTSDKLog.Error("Url is null");
                return -1;
            }

            if (options is null)
            {
                TTSDKLog.Error("Request options are null");
                onFail("options is null");
                return -1;
            }

            // Interlocked keeps ids unique when requests start on several threads at once.
            var id = Interlocked.Increment(ref requestId);
            // The task is discarded because SendAsync catches every exception itself, both from
            // the request and from the game's callback.
            _ = SendAsync(id, url, options, onResponse, onFail);
            return id;
        }

        private static async Task SendAsync(int id, string url, InnerOptions options,
            Action<int, Dictionary<string, string>, string> onResponse, Action<string> onFail)
        {
            Action callback;
            try
            {
                // An empty or missing method means GET; "post" becomes POST. A method string that
                // HttpMethod rejects throws, and the request ends in fail with "request:fail" and
                // the message.
                var method = new HttpMethod(string.IsNullOrEmpty(options.Method) ? "GET" : options.Method.ToUpperInvariant());
                using var request = new HttpRequestMessage(method, url);
                // Data is the body of methods that carry one; for GET and HEAD it is ignored, the
                // parameters being on the url.
                if (method != HttpMethod.Get && method != HttpMethod.Head)
                {
                    request.Content = new StringContent(options.Data ?? "", Encoding.UTF8);
                    // StringContent sets its own Content-Type; clearing it leaves the header loop
                    // as the only source, so a caller's Content-Type is not added beside a default
                    // one.
                    request.Content.Headers.ContentType = null;
                }

                // When no headers are given, or Header holds nothing, only Content-Type
                // application/json is sent; headers that are given replace this default entirely.
                var headers = options.Header is not null && options.Header.GetJsonType() != JsonType.None
                    ? options.Header
                    : new JsonData { ["Content-Type"] = "application/json" };
                foreach (var key in headers.Keys)
                {
                    var value = headers[key]?.ToString();
                    // Request headers refuse content headers such as Content-Type, so those go
                    // onto the content; for GET and HEAD there is no content and such headers are
                    // dropped.
                    if (!request.Headers.TryAddWithoutValidation(key, value))
                    {
                        request.Content?.Headers.TryAddWithoutValidation(key, value);
                    }
                }

                using var response = await s_Client.SendAsync(request);
                var statusCode = (int)response.StatusCode;
                var header = new Dictionary<string, string>();
                // Repeated values join with ", "; content headers come second, so on a shared name
                // the content value wins.
                foreach (var item in response.Headers)
                {
                    header[item.Key] = string.Join(", ", item.Value);
                }
                foreach (var item in response.Content.Headers)
                {
                    header[item.Key] = string.Join(", ", item.Value);
                }
                var body = await response.Content.ReadAsStringAsync();
                TTSDKLog.Debug(TAG, "Request {0} done, statusCode: {1}", id, statusCode);
                callback = () => onResponse(statusCode, header, body);
            }
            catch (Exception e)
            {
                // HttpClient signals its timeout as TaskCanceledException; every other exception
                // keeps its own message after "request:fail ".
                var errMsg = e is TaskCanceledException ? "request timeout" : "request:fail " + e.Message;
                TTSDKLog.Error(TAG, "Request {0} failed, errMsg: {1}", id, errMsg);
                callback = () => onFail(errMsg);
            }

            // The callback runs outside the first try, so an exception thrown by a success
            // delegate is never taken for a network failure and cannot trigger fail as well.
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // Nothing awaits this task, so an exception from the game's callback is logged here.
                TTSDKLog.Exception(TAG, e);
            }
        }
    }
}
