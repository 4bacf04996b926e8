// Stands in for Unity's UnityEngine.Networking.UnityWebRequest: the request is handed on to
// HttpClient (file:// urls are read from disk); its completion is observed on the thread that sent
// it, through the SynchronizationContext current at SendWebRequest, else in play mode on the frame
// loop, else (edit mode, no context) at once on the transfer thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError,
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan,
        };

        private readonly Dictionary<string, string> _requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> _responseHeaders;
        private CancellationTokenSource _cts;
        private UnityWebRequestAsyncOperation _operation;
        private bool _disposed;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public float uploadProgress { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        /// <summary>The string is form-url-encoded and sent as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(form))
            {
                byte[] payload = System.Text.Encoding.UTF8.GetBytes(EscapeURL(form));
                request.uploadHandler = new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" };
            }
            return request;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (formData != null)
            {
                byte[] body = formData.data;
                if (body.Length > 0)
                {
                    request.uploadHandler = new UploadHandlerRaw(body);
                }
                foreach (var header in formData.headers)
                {
                    request.SetRequestHeader(header.Key, header.Value);
                }
            }
            return request;
        }

        public static string EscapeURL(string s) => string.IsNullOrEmpty(s) ? s : WebUtility.UrlEncode(s);

        public static string UnEscapeURL(string s) => string.IsNullOrEmpty(s) ? s : WebUtility.UrlDecode(s);

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a request header with a null value");
            _requestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            string value;
            return _responseHeaders != null && _responseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            _operation = new UnityWebRequestAsyncOperation();
            _cts = new CancellationTokenSource();
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() => RunAsync(_cts.Token)).ContinueWith(t =>
            {
                var outcome = t.Result;
                if (context != null)
                {
                    context.Post(_ => Finish(outcome), null);
                }
                else if (EngineLoop.IsPlaying)
                {
                    EngineLoop.Post(() => Finish(outcome));
                }
                else
                {
                    Finish(outcome);
                }
            }, TaskScheduler.Default);
            return _operation;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (!isDone) _cts?.Cancel();
            downloadHandler?.Dispose();
            uploadHandler?.Dispose();
        }

        /// <summary>What the transfer thread found; applied on the sender's thread by Finish.</summary>
        private sealed class Outcome
        {
            public long code;
            public byte[] body;
            public Dictionary<string, string> headers;
            public Result result = Result.Success;
            public string error;
        }

        private async Task<Outcome> RunAsync(CancellationToken token)
        {
            var outcome = new Outcome();
            try
            {
                var target = new Uri(url);
                if (target.IsFile)
                {
                    outcome.body = await File.ReadAllBytesAsync(target.LocalPath, token);
                    outcome.code = 0;
                    outcome.headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    uploadProgress = 1f;
                    return outcome;
                }

                using (var message = new HttpRequestMessage(new HttpMethod(method), target))
                {
                    byte[] payload = uploadHandler?.data;
                    if (payload != null)
                    {
                        message.Content = new ByteArrayContent(payload);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type",
                            uploadHandler.contentType ?? "application/octet-stream");
                    }
                    foreach (var header in _requestHeaders)
                    {
                        if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (message.Content == null) message.Content = new ByteArrayContent(Array.Empty<byte>());
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }

                    using (var response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        uploadProgress = 1f;
                        outcome.code = (long)response.StatusCode;
                        outcome.headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (var header in response.Headers)
                            outcome.headers[header.Key] = string.Join(", ", header.Value);
                        foreach (var header in response.Content.Headers)
                            outcome.headers[header.Key] = string.Join(", ", header.Value);
                        outcome.body = await response.Content.ReadAsByteArrayAsync(token);
                        if (outcome.code >= 400)
                        {
                            outcome.result = Result.ProtocolError;
                            outcome.error = string.Format("HTTP/{0} {1} {2}", response.Version, outcome.code, response.ReasonPhrase);
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // The token is cancelled by Dispose on an unfinished request, yet here that is
                // reported as "Request timeout". Unity reports an aborted request as "Request
                // aborted".
                outcome.result = Result.ConnectionError;
                outcome.error = "Request timeout";
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                outcome.result = Result.ConnectionError;
                // Every HttpRequestException, IOException or access error becomes "Cannot connect
                // to destination host" here, including a host name that doesn't resolve. Unity
                // reports that case as "Cannot resolve destination host".
                outcome.error = e is UriFormatException ? "Malformed URL" : "Cannot connect to destination host";
            }
            return outcome;
        }

        private void Finish(Outcome outcome)
        {
            responseCode = outcome.code;
            _responseHeaders = outcome.headers;
            result = outcome.result;
            error = outcome.error;
            if (outcome.body != null && !_disposed)
            {
                if (downloadHandler != null)
                {
                    string processingError = downloadHandler.Complete(outcome.body, outcome.result == Result.Success);
                    if (processingError != null && result == Result.Success)
                    {
                        result = Result.DataProcessingError;
                        error = processingError;
                    }
                }
            }
            isDone = true;
            _operation.SetDone();
        }
    }
}
