using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace TTSDK.Tool
{
    /// <summary>
    /// Sends requests to a service and returns its reply along with a log trace id taken from the
    /// response headers. Get is a blocking HttpWebRequest call that returns text and passes errors
    /// through out parameters. The Post methods build a multipart WWWForm from form fields and file
    /// bytes, or a raw JSON body, send it with UnityWebRequest and await completion by yielding
    /// until the operation is done, reporting upload progress on each pass. Every async method
    /// starts from a RequestResult set to ErrCode -1 and "failed", and changes it to 0 and
    /// "success" with the body text and bytes only when the request succeeds.
    /// </summary>
    internal class HttpUtils
    {
        /// <summary>
        /// Describes one uploaded file: the path to read, the file name sent in the form (the
        /// path's own name when empty) and the form field key, which must not be empty.
        /// </summary>
        public struct FileItem
        {
            public FileItem(string filePath, string fileName, string fileKey)
            {
                this.filePath = filePath;
                this.fileName = fileName;
                this.fileKey = fileKey;
            }

            public string filePath;
            public string fileName;
            public string fileKey;
        }

        /// <summary>
        /// ErrCode is -1 on any failure and 0 on success; Text and Data are filled only on success,
        /// and LogTraceId holds the trace header, which can be empty or null when the header is
        /// missing.
        /// </summary>
        internal class RequestResult
        {
            public int ErrCode;

            public string ErrMsg = "ok";

            public string Text = "";

            public byte[] Data = null;

            public string LogTraceId = "";
        }

        /// <summary>
        /// Parameters are appended as a query string in dictionary order, for example {a=1, b="x"}
        /// gives url?a=1&amp;b=x; an empty dictionary leaves the URL unchanged.
        /// </summary>
        public static string Get(string url, Dictionary<string, object> reqParams,
            out string errMsg, out string logTraceId)
        {
            string result = "";
            errMsg = "";
            logTraceId = "";
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.Append(url);
            if (reqParams.Count > 0)
            {
                builder.Append("?");
                int i = 0;
                foreach (var kv in reqParams)
                {
                    if (i > 0)
                        builder.Append("&");
                    builder.AppendFormat("{0}={1}", kv.Key, System.Uri.EscapeDataString(System.Convert.ToString(kv.Value)));
                    i++;
                }
            }

            System.IO.Stream stream = null;
            try
            {
                // GetResponse blocks the calling thread until the reply arrives, and an error
                // status throws WebException, which ends in errMsg below.
                HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(builder.ToString());
                HttpWebResponse myRsp = (HttpWebResponse)myReq.GetResponse();
                // get trace id
                logTraceId = myRsp.GetResponseHeader(TTLogTraceIdHeader);
                // The second header name is read only when the first is missing or empty.
                if (string.IsNullOrEmpty(logTraceId))
                {
                    logTraceId = myRsp.GetResponseHeader(SCLogTraceIdHeader);
                }
                stream = myRsp.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (System.Exception e)
            {
                errMsg = e.Message;
            }
            finally
            {
                stream?.Close();
            }

            return result;
        }

        private const string TTLogTraceIdHeader = "X-Tt-Logid";
        private const string SCLogTraceIdHeader = "X-Sc-Log-Trace-Id";

        /// <summary>
        /// Each dictionary key is the form field name and each value is a file path. All paths are
        /// checked before anything is read, so one missing file returns the failed result without
        /// building or sending a request.
        /// </summary>
        public static async Task<RequestResult> PostFiles(string url, Dictionary<string, string> files,
            Dictionary<string, object> postParams = null,
            System.Action<float> uploadProgress = null)
        {
            RequestResult result = new RequestResult();
            result.ErrCode = -1;
            result.ErrMsg = "failed";
            foreach (var kv in files)
            {
                if (!File.Exists(kv.Value))
                {
                    Debug.LogError(kv.Value + " not exists");
                    return result;
                }
            }

            WWWForm form = new WWWForm();
            AddParams(form, postParams);
            foreach (var kv in files)
            {
                string fileName = null;
                // The sent file name depends on the path's ending: a path ending in "zip" is sent
                // as webgl.zip and one ending in "json" as ig.json; when no ending matches, the
                // null name makes AddBinaryParams use the file's own name.
                if (kv.Value.EndsWith("apk"))
                {
                    fileName = "main.apk";
                }

                if (kv.Value.EndsWith("zip"))
                {
                    fileName = "webgl.zip";
                }

                if (kv.Value.EndsWith("json"))
                {
                    fileName = "ig.json";
                }

                AddBinaryParams(form, kv.Value, fileName, kv.Key);
                fileName = null;
            }

            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                var ret = request.SendWebRequest();
                // Progress is reported only while the request is still running, so the callback
                // may never see a final value of 1.
                while (!ret.isDone)
                {
                    uploadProgress?.Invoke(request.uploadProgress);
                    // Task.Yield lets the editor keep running between polls instead of blocking on
                    // the request.
                    await Task.Yield();
                }

                // Unlike Get, only the first trace header name is read here and in the other Post
                // methods.
                result.LogTraceId = request.GetResponseHeader(TTLogTraceIdHeader);
                Debug.Log("trace_id: " + result.LogTraceId);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    result.ErrCode = -1;
                    result.ErrMsg = request.error;
                }
                else
                {
                    result.ErrCode = 0;
                    result.ErrMsg = "success";
                    result.Text = request.downloadHandler.text;
                    result.Data = request.downloadHandler.data;
                }
            }

            return result;
        }

        /// <summary>
        /// An empty filename sends the file under its own name, and the default field key is
        /// "file".
        /// </summary>
        public static async Task<RequestResult> PostFile(string url, string filePath, string filename = "",
            string fileKey = "file",
            Dictionary<string, object> postParams = null, System.Action<float> uploadProgress = null)
        {
            RequestResult result = new RequestResult();
            result.ErrCode = -1;
            result.ErrMsg = "failed";
            if (!File.Exists(filePath))
            {
                Debug.LogError(filePath + " not exists");
                return result;
            }

            WWWForm form = new WWWForm();
            AddParams(form, postParams);
            AddBinaryParams(form, filePath, filename, fileKey);

            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                var ret = request.SendWebRequest();
                while (!ret.isDone)
                {
                    uploadProgress?.Invoke(request.uploadProgress);
                    await Task.Yield();
                }

                result.LogTraceId = request.GetResponseHeader(TTLogTraceIdHeader);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    result.ErrCode = -1;
                    result.ErrMsg = request.error;
                }
                else
                {
                    result.ErrCode = 0;
                    result.ErrMsg = "success";
                    result.Text = request.downloadHandler.text;
                    result.Data = request.downloadHandler.data;
                }
            }

            return result;
        }

        /// <summary>
        /// Files are checked one by one while the form is being built, so a missing path or empty
        /// key returns the failed result without sending anything, even if earlier files were
        /// already read.
        /// </summary>
        public static async Task<RequestResult> PostFiles(string url, FileItem[] files,
            Dictionary<string, object> postParams = null,
            System.Action<float> uploadProgress = null)
        {
            RequestResult result = new RequestResult();
            result.ErrCode = -1;
            result.ErrMsg = "failed";
            WWWForm form = new WWWForm();
            AddParams(form, postParams);
            if (files != null)
            {
                for (int i = 0; i < files.Length; ++i)
                {
                    if (!File.Exists(files[i].filePath))
                    {
                        Debug.LogError(files[i].filePath + " not exists");
                        return result;
                    }

                    if (string.IsNullOrEmpty(files[i].fileKey))
                    {
                        Debug.LogError("key is empty, file path: " + files[i].filePath);
                        return result;
                    }

                    if (string.IsNullOrEmpty(files[i].fileName))
                    {
                        // Writes into the caller's array element, so after the call the caller's
                        // FileItem holds the file name that was filled in.
                        files[i].fileName = Path.GetFileName(files[i].filePath);
                    }

                    AddBinaryParams(form, files[i].filePath, files[i].fileName, files[i].fileKey);
                }
            }

            using (UnityWebRequest request = UnityWebRequest.Post(url, form))
            {
                var ret = request.SendWebRequest();
                while (!ret.isDone)
                {
                    uploadProgress?.Invoke(request.uploadProgress);
                    await Task.Yield();
                }

                result.LogTraceId = request.GetResponseHeader(TTLogTraceIdHeader);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    result.ErrCode = -1;
                    result.ErrMsg = request.error;
                }
                else
                {
                    result.ErrCode = 0;
                    result.ErrMsg = "success";
                    result.Text = request.downloadHandler.text;
                    result.Data = request.downloadHandler.data;
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the parameters as a JSON object in the request body; a null dictionary sends {}.
        /// No progress callback is taken, and the loop only yields until the request finishes.
        /// </summary>
        public static async Task<RequestResult> PostJson(string url, Dictionary<string, object> postParams = null)
        {
            string jsonString = GetJsonString(postParams);
            RequestResult result = new RequestResult();
            result.ErrCode = -1;
            result.ErrMsg = "failed";
            using (UnityWebRequest request = new UnityWebRequest(url, "POST"))
            {
                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonString);
                request.uploadHandler = new UploadHandlerRaw(bodyRaw);
                request.downloadHandler = new DownloadHandlerBuffer();
                // post 数据需要为 json 格式
                request.SetRequestHeader("Content-Type", "application/json");
                var ret = request.SendWebRequest();
                while (!ret.isDone)
                {
                    await Task.Yield();
                }

                result.LogTraceId = request.GetResponseHeader(TTLogTraceIdHeader);
                if (request.result != UnityWebRequest.Result.Success)
                {
                    result.ErrCode = -1;
                    result.ErrMsg = request.error;
                }
                else
                {
                    result.ErrCode = 0;
                    result.ErrMsg = "success";
                    result.Text = request.downloadHandler.text;
                    result.Data = request.downloadHandler.data;
                }
            }

            return result;
        }

        /// <summary>
        /// The whole file is read into memory before it is added, so large build files are held in
        /// full while the form is sent.
        /// </summary>
        private static void AddBinaryParams(WWWForm form, string filePath, string filename = null, string key = "file")
        {
            byte[] data = File.ReadAllBytes(filePath);
            if (string.IsNullOrEmpty(filename))
            {
                filename = Path.GetFileName(filePath);
            }

            form.AddBinaryData(key, data, filename);
        }

        /// <summary>
        /// Only int, long and string values become form fields; values of any other type are left
        /// out, and a null dictionary adds nothing.
        /// </summary>
        private static void AddParams(WWWForm form, Dictionary<string, object> otherParams)
        {
            if (otherParams == null)
            {
                return;
            }

            foreach (var key in otherParams.Keys)
            {
                var value = otherParams[key];
                if (value == null)
                {
                    continue;
                }

                var type = value.GetType();
                if (type == typeof(int))
                {
                    form.AddField(key, (int)value);
                }
                else if (type == typeof(long))
                {
                    form.AddField(key, value.ToString());
                }
                else if (type == typeof(string))
                {
                    form.AddField(key, value.ToString());
                }
            }
        }

        /// <summary>
        /// Writes keys and values in dictionary order; string values are escaped and wrapped in
        /// quotes, null and bool values are written as JSON literals, and other values use their
        /// ToString text, so {a=1, b="x"} gives {"a":1,"b":"x"}.
        /// </summary>
        private static string GetJsonString(Dictionary<string, object> dictParams)
        {
            if (dictParams == null)
            {
                return "{}";
            }

            // Create JSON Object
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("{");
            int i = 0;
            foreach (var kv in dictParams)
            {
                sb.Append("\"").Append(kv.Key).Append("\"").Append(":");
                if (kv.Value is string)
                {
                    // Is String
                    sb.Append(Builder.QuoteJsonString((string)kv.Value));
                }
                else if (kv.Value == null)
                {
                    sb.Append("null");
                }
                else if (kv.Value is bool)
                {
                    sb.Append((bool)kv.Value ? "true" : "false");
                }
                else
                {
                    // Without Qoutes
                    sb.Append(kv.Value);
                }

                // The comma is written after every pair except the last, comparing the running
                // count with Count - 1.
                if (i++ < dictParams.Count - 1)
                {
                    sb.Append(",");
                }
            }

            sb.Append("}");
            return sb.ToString();
        }
    }
}
