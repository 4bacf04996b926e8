/*
 * Holds the outcome of one bridge call as one of three kinds: no callback, success with JSON data,
 * or failure with an ErrorInfo. The factories set Type together with the matching payload, and a
 * timeout is stored as a failure. To<T> turns the raw JSON form into the typed CallResult<T>, and
 * in either form ThrowIfFailed turns a failure into a CallResultFailException.
 */
using System;

namespace TTSDK
{
    internal struct CallResult
    {
        public JsonData SuccessData;
        public ErrorInfo FailedData;

        /// <summary>
        /// Only code inside the struct can set Type, here the factories, so it stays tied to the
        /// payload they fill in.
        /// </summary>
        public CallResultType Type { get; private set; }
        public bool NoCallback => Type == CallResultType.NoCallback;
        public bool Success => Type == CallResultType.Success;
        public bool Failed => Type == CallResultType.Failure;

        /// <summary>
        /// 如果是失败，抛出异常
        /// </summary>
        public void ThrowIfFailed()
        {
            // The check is on FailedData, not Type, so a NoCallback or Success result never
            // throws.
            if (FailedData != null)
            {
                throw new CallResultFailException(FailedData);
            }
        }

        public static CallResult CreateNoCallback()
        {
            return new CallResult { Type = CallResultType.NoCallback };
        }

        public static CallResult CreateSuccess(JsonData data)
        {
            return new CallResult { SuccessData = data, Type = CallResultType.Success };
        }

        public static CallResult CreateTimeout(ErrorInfo error)
        {
            // There is no separate timeout kind: Failed is true, and only the ErrorInfo tells a
            // timeout apart from other failures.
            return CreateFailed(error);
        }

        public static CallResult CreateFailed(ErrorInfo error)
        {
            // Unity's Debug.Assert only logs when the condition is false; the result is still
            // created.
            UnityEngine.Debug.Assert(error != null);
            return new CallResult { FailedData = error, Type = CallResultType.Failure };
        }

        public static CallResult CreateFailed(InvalidJFieldException e)
        {
            return CreateFailed(e.ToErrorInfo());
        }
        
        public CallResult<T> To<T>() where T : IJsonObject, new()
        {
            if (NoCallback)
            {
                return CallResult<T>.CreateNoCallback();
            }

            if (Success)
            {
                // Success converts the stored JSON into a new T through ToJObject<T>; the
                // NoCallback and Failure branches never touch SuccessData.
                return CallResult<T>.CreateSuccess(SuccessData.ToJObject<T>());
            }

            // Any result that is neither NoCallback nor Success lands here and carries FailedData
            // over unchanged.
            return CallResult<T>.CreateFailed(FailedData);
        }
    }

    internal struct CallResult<T> where T : IJsonObject
    {
        public T SuccessData;
        public ErrorInfo FailedData;

        public CallResultType Type { get; private set; }
        public bool NoCallback => Type == CallResultType.NoCallback;
        public bool Success => Type == CallResultType.Success;

        /// <summary>
        /// 如果是失败，抛出异常
        /// </summary>
        public void ThrowIfFailed()
        {
            if (FailedData != null)
            {
                throw new CallResultFailException(FailedData);
            }
        }

        public static CallResult<T> CreateNoCallback()
        {
            return new CallResult<T> { Type = CallResultType.NoCallback };
        }

        public static CallResult<T> CreateSuccess(T data)
        {
            UnityEngine.Debug.Assert(data != null);
            return new CallResult<T> { SuccessData = data, Type = CallResultType.Success };
        }

        public static CallResult<T> CreateFailed(ErrorInfo error)
        {
            UnityEngine.Debug.Assert(error != null);
            return new CallResult<T> { FailedData = error, Type = CallResultType.Failure };
        }

        public static CallResult<T> CreateFailed(InvalidJFieldException e)
        {
            return CreateFailed(e.ToErrorInfo());
        }
    }

    /// <summary>
    /// Carries the failing ErrorInfo so that a catch block can inspect it after ThrowIfFailed.
    /// </summary>
    internal class CallResultFailException : Exception
    {
        public ErrorInfo ErrorInfo { get; }

        public CallResultFailException(ErrorInfo error)
        {
            ErrorInfo = error;
        }
    }
}
