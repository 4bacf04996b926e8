using System;
using TTSDK;
using TTSDK.UNBridgeLib;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    public class TTImageFileManagerImpl : TTImageFileManager
    {
        private const string TAG = "TTImageFileManagerImpl";
        private bool IsOnlinePath(string filePath)
        {
            return (filePath.StartsWith("http://") || filePath.StartsWith("https://"));
        }

        /// <summary>
        /// One shared instance serves all calls, because the class keeps no state between calls
        /// apart from the constant TAG.
        /// </summary>
        public static readonly TTImageFileManagerImpl Instance = new TTImageFileManagerImpl();

        #region 接口方法
        /// <summary>
        /// Accepts only local files. An empty path or an http(s) path is rejected through fail,
        /// with no complete callback. A path that passes is normalized by FixFilePath before the
        /// bridge call. On success the callback receives the literal "success" instead of any
        /// bridge data.
        /// </summary>
        public override void SaveImageToPhotosAlbum(TTSaveImageToPhotosAlbumParam param)
        {
            String filePath = param.filePath;
            if (string.IsNullOrEmpty(filePath))
            {
                string err = "SaveImageToPhotosAlbum - filePath is null or empty";
                param.fail?.Invoke(err);
                return;
            }
            filePath = param.filePath;
            if (IsOnlinePath(filePath))
            {
                string err = $"SaveImageToPhotosAlbum - filePath is online path, not supported. filePath:{filePath}";
                param.fail?.Invoke(err);
                return;
            }
            filePath = TTFileSystemManager.FixFilePath(filePath);
            JsonData body = new JsonData
            {
                ["filePath"] = filePath
            };

            // No extra argument follows the callback here, unlike the call in ChooseImage.
            UNBridge.Call("saveImageToPhotosAlbum", body, new BridgeCallBack
            {
                OnSuccess = jsonData =>
                {
                    param.success?.Invoke("success");
                    param.complete?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"saveImageToPhotosAlbum - BridgeCallBack.OnFail, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    param.fail?.Invoke(errorInfo.ErrMsg);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"saveImageToPhotosAlbum - BridgeCallBack.OnTimeout");
                    param.fail?.Invoke("call timeout");
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// Sends count and sourceType. A null or empty sourceType is sent as an empty JSON array
        /// instead of being left out, so the body always has that key.
        /// </summary>
        public override void ChooseImage(TTChooseImageParam param)
        {
            JsonData body = new JsonData
            {
                ["count"] = param.count
            };
            if (param.sourceType != null && param.sourceType.Length != 0)
            {
                JsonData sourceTypeArray = new JsonData();
                sourceTypeArray.SetJsonType(JsonType.Array);
                foreach (string source in param.sourceType)
                {
                    sourceTypeArray.Add(source);
                }
                body["sourceType"] = sourceTypeArray;
            }
            else
            {
                // A new JsonData has no type yet. Setting it to Array makes it go out as [] and
                // not as an absent value.
                body["sourceType"] = new JsonData();
                body["sourceType"].SetJsonType(JsonType.Array);
            }

            UNBridge.Call("chooseImage", body, new BridgeCallBack
            {
                OnSuccess = jsonData =>
                {
                    // The bridge payload is turned back into JSON text and mapped by field name
                    // onto the typed result before success is called.
                    TTChooseImageSuccessCallbackResult result = JsonMapper.ToObject<TTChooseImageSuccessCallbackResult>(jsonData.ToString());
                    param.success?.Invoke(result);
                    param.complete?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"chooseImage - BridgeCallBack.OnFail, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    param.fail?.Invoke(errorInfo.ErrMsg);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"chooseImage - BridgeCallBack.OnTimeout");
                    param.fail?.Invoke("call timeout");
                    param.complete?.Invoke();
                }
            },
            long.MaxValue);
        }

        public override void PreviewImage(TTPreviewImageParam param)
        {
            if (param.current == null || !IsOnlinePath(param.current))
            {
                param.current = "";
            }

            JsonData body = new JsonData
            {
                ["current"] = param.current
            };
            if (param.urls != null && param.urls.Length != 0)
            {
                JsonData urlsArray = new JsonData();
                urlsArray.SetJsonType(JsonType.Array);
                foreach(string url in param.urls)
                {
                    if (IsOnlinePath(url))
                    {
                        urlsArray.Add(url);
                    }
                }
                // Entries were supplied but none survived the filter, so the request is rejected;
                // this differs from having no urls at all.
                if (urlsArray.Count == 0)
                {
                    string err = $"PreviewImage - urls do not contain valid url";
                    param.fail?.Invoke(err);
                    return;
                }
                body["urls"] = urlsArray;
            }
            else
            {
                body["urls"] = new JsonData();
                body["urls"].SetJsonType(JsonType.Array);
            }

            UNBridge.Call("previewImage", body, new BridgeCallBack
            {
                OnSuccess = jsonData =>
                {
                    param.success?.Invoke("success");
                    param.complete?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"previewImage - BridgeCallBack.OnFail, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    param.fail?.Invoke(errorInfo.ErrMsg);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"previewImage - BridgeCallBack.OnTimeout");
                    param.fail?.Invoke("call timeout");
                    param.complete?.Invoke();
                }
            });
        }

        /// <summary>
        /// Unlike SaveImageToPhotosAlbum, an online src is allowed here and sent unchanged. Only a
        /// local path is passed through FixFilePath.
        /// </summary>
        public override void GetImageInfo(TTGetImageInfoParam param)
        {
            String src = param.src;
            if (string.IsNullOrEmpty(src))
            {
                string err = "GetImageInfo - src is null or empty";
                param.fail?.Invoke(err);
                return;
            }
            src = param.src;
            if (!IsOnlinePath(src))
            {
                src = TTFileSystemManager.FixFilePath(src);
            }

            JsonData body = new JsonData
            {
                ["src"] = src
            };

            UNBridge.Call("getImageInfo", body, new BridgeCallBack
            {
                OnSuccess = jsonData =>
                {
                    // The payload is mapped onto TTGetImageInfoSuccessCallbackResult the same way
                    // as in ChooseImage.
                    TTGetImageInfoSuccessCallbackResult result = JsonMapper.ToObject<TTGetImageInfoSuccessCallbackResult>(jsonData.ToString());
                    param.success?.Invoke(result);
                    param.complete?.Invoke();
                },
                OnFail = errorInfo =>
                {
                    TTSDKLog.Error(TAG, $"getImageInfo - BridgeCallBack.OnFail, code:{errorInfo.ErrorCode}, msg:{errorInfo.ErrMsg}");
                    param.fail?.Invoke(errorInfo.ErrMsg);
                    param.complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    TTSDKLog.Error(TAG, $"getImageInfo - BridgeCallBack.OnTimeout");
                    param.fail?.Invoke("call timeout");
                    param.complete?.Invoke();
                }
            });
        }
        #endregion
    }
}
