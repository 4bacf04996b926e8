/*
 * Wraps the outcome of a native bridge call in one of three kinds: no callback, success carrying
 * JSON, or failure carrying ErrorInfo. The bridge call path produces the untyped CallResult. To<T>
 * turns it into CallResult<T> by converting the success JSON, while the other two kinds carry over
 * unchanged. ThrowIfFailed lets callers turn a failure into a CallResultFailException.
 */
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    internal enum CallResultType
    {
        /// <summary>
        /// 原生通讯的调用类型，分为以下三种情况：
        /// - 未配置回调：没有注册回调（与原生通讯失败），此时回调适用此类型
        /// - 配置了回调，但原生返回了非业务回调的错误信息 ( <see cref="ErrorInfo"/> )
        /// - 配置了回调，原生抛出了业务返回的错误码，开发者需要参照文档处理错误
        /// </summary>
        NoCallback,
        Success,
        Failure,
    }

    /// <summary>
    /// NoCallback is the enum's first member (0), so default(CallResult) reads as NoCallback, not
    /// Success.
    /// </summary>
    internal struct CallResult
    {
        public CallResultType Type { get; private set; }
        public bool           NoCallback => Type == CallResultType.NoCallback;
        public bool           Success    => Type == CallResultType.Success;
        public bool           Failed     => Type == CallResultType.Failure;

        public JsonData  SuccessData;
        public ErrorInfo FailedData;

        /// <summary>
        /// Keys on FailedData rather than Type. Only the failure factories set FailedData, so
        /// no-callback and success results never throw.
        /// </summary>
        public void ThrowIfFailed()
        {
            if ( FailedData != null )
                throw new CallResultFailException( FailedData );
        }

        public static CallResult CreateNoCallback()
        {
            return new CallResult { Type = CallResultType.NoCallback };
        }

        public static CallResult CreateSuccess(JsonData data)
        {
            return new CallResult { SuccessData = data, Type = CallResultType.Success };
        }

        /// <summary>
        /// Timeouts get no kind of their own. They become ordinary failures and can be told apart
        /// only by the ErrorInfo contents.
        /// </summary>
        public static CallResult CreateTimeout(ErrorInfo error)
        {
            return CreateFailed( error );
        }

        public static CallResult CreateFailed(ErrorInfo error)
        {
            // Failed reads Type while ThrowIfFailed reads FailedData, and the two agree only when
            // error is non-null, which this assert checks.
            Debug.Assert( error != null );
            return new CallResult { FailedData = error, Type = CallResultType.Failure };
        }

        public static CallResult CreateFailed(InvalidJFieldException e)
        {
            return CreateFailed( e.ToErrorInfo() );
        }

        /// <summary>
        /// Only the success case converts data. The no-callback and failure kinds keep their kind
        /// and their ErrorInfo.
        /// </summary>
        public CallResult<T> To<T>() where T : IJsonObject, new ()
        {
            if ( NoCallback )
                return CallResult<T>.CreateNoCallback();
            else if ( Success )
            {
                T data = SuccessData.ToJObject<T>();
                return CallResult<T>.CreateSuccess( data );
            }
            else
                return CallResult<T>.CreateFailed( FailedData );
        }
    }

    /// <summary>
    /// This is the typed counterpart returned by To&lt;T&gt;. It has no Failed shorthand, so test
    /// for failure with Type or a non-null FailedData.
    /// </summary>
    internal struct CallResult<T> where T : IJsonObject
    {
        public CallResultType Type { get; private set; }
        public bool           NoCallback => Type == CallResultType.NoCallback;
        public bool           Success    => Type == CallResultType.Success;

        public T         SuccessData;
        public ErrorInfo FailedData;

        public void ThrowIfFailed()
        {
            if ( FailedData != null )
                throw new CallResultFailException( FailedData );
        }

        public static CallResult<T> CreateNoCallback()
        {
            return new CallResult<T> { Type = CallResultType.NoCallback };
        }

        public static CallResult<T> CreateSuccess(T data)
        {
            Debug.Assert( data != null );
            return new CallResult<T> { SuccessData = data, Type = CallResultType.Success };
        }

        public static CallResult<T> CreateFailed(ErrorInfo error)
        {
            Debug.Assert( error != null );
            return new CallResult<T> { FailedData = error, Type = CallResultType.Failure };
        }

        public static CallResult<T> CreateFailed(InvalidJFieldException e)
        {
            return CreateFailed( e.ToErrorInfo() );
        }
    }

    /// <summary>
    /// No message is passed to the base Exception, so the details live only in ErrorInfo.
    /// </summary>
    internal class CallResultFailException : System.Exception
    {
        public ErrorInfo ErrorInfo { get; }

        public CallResultFailException(ErrorInfo error)
        {
            ErrorInfo = error;
        }
    }
}
