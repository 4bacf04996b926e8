/*
 * Declares the HTTP request API as an abstract class, together with its option and response types.
 * Request and InnerRequest share one signature and return an integer task id. InnerRequestV2
 * differs only in delivering the response body as parsed JsonData through ResponseJobj, instead of
 * a string through Response. InnerOptions extends Options with the UseTTNet and UseCloud switches,
 * and its copy constructor turns a plain Options value into the InnerOptions these methods take.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;


namespace TTSDK
{
    public abstract class TTRequest
    {
        /// <summary>
        /// 发起HTTP请求
        /// </summary>
        /// <param name="url">发送请求的地址</param>
        /// <param name="options">请求的参数</param>
        /// <param name="success">接口调用成功的回调函数</param>
        /// <param name="fail">接口调用失败的回调函数</param>
        /// <returns>正整数表示该请求任务的ID，用于需要中断请求的场景。</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", WebGLMethod="request")]
        public abstract int Request(string url,
            TTRequest.InnerOptions options,
                System.Action<TTRequest.Response> success,
                    System.Action<TTRequest.Response> fail);

        /// <summary>
        /// 发起HTTP请求
        /// </summary>
        /// <param name="url">发送请求的地址</param>
        /// <param name="options">请求的参数</param>
        /// <param name="success">接口调用成功的回调函数</param>
        /// <returns>正整数表示该请求任务的ID，用于需要中断请求的场景。</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", WebGLMethod="innerRequest")]
        public abstract int InnerRequest(string url,
            TTRequest.InnerOptions options,
                System.Action<TTRequest.Response> success,
                    System.Action<TTRequest.Response> fail);
        /// <summary>
        /// 发起HTTP请求
        /// </summary>
        /// <param name="url">发送请求的地址</param>
        /// <param name="options">请求的参数</param>
        /// <param name="success">接口调用成功的回调函数</param>
        /// <returns>正整数表示该请求任务的ID，用于需要中断请求的场景。</returns>
        [TTVersion(MinTTContainerAndroidVersion = "5.27.0", WebGLMethod="innerRequest")]
        internal abstract int InnerRequestV2(string url,
            TTRequest.InnerOptions options,
            System.Action<TTRequest.ResponseJobj> success,
            System.Action<TTRequest.ResponseJobj> fail);

        public class InnerOptions: Options
        {
            public bool UseTTNet;
            public bool UseCloud;

            public InnerOptions() {}

            /// <summary>
            /// Copies all eight Options fields, while UseTTNet and UseCloud stay false. Header
            /// copies a reference to the same JsonData, so editing one object's headers also
            /// changes the other's.
            /// </summary>
            public InnerOptions(Options options)
            {
                Method = options.Method;
                Data = options.Data;
                Header = options.Header;
                DataType = options.DataType;
                ResponseType = options.ResponseType;
                WithCommonParams = options.WithCommonParams;
                UsePrefetchCache = options.UsePrefetchCache;
                AppendHostCookie = options.AppendHostCookie;
            }
        }

        public class Options
        {
            public string Method;
            //url所有的参数直接放到了url上，data只传方法需要的参数，如post需要的参数，如果是get可以直接忽略
            //备注：Data的优先级会比Url中的参数优先级高
            public string Data;
            /// <summary>
            /// Each Options starts with its own empty JsonData, so headers can be added without
            /// creating one first.
            /// </summary>
            public JsonData Header = new JsonData();
            public string DataType;
            public string ResponseType;
            public bool WithCommonParams;
            public bool UsePrefetchCache;
            public bool AppendHostCookie;
        }

        public class Response
        {
            public Dictionary<string, string> Header ;
            public int StatusCode;
            public bool IsPrefetch;
            public string Data;
            public string ErrMsg;
            public int PrefetchDetail;
        }

        /// <summary>
        /// Has the same fields as Response, except that Data holds parsed JsonData instead of the
        /// raw string.
        /// </summary>
        internal class ResponseJobj
        {
            public Dictionary<string, string> Header;
            public int StatusCode;
            public bool IsPrefetch;
            public JsonData Data;
            public string ErrMsg;
            public int PrefetchDetail;
        }
    }
}
