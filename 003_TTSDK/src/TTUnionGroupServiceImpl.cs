/*
 * Sends union group requests over UNBridge. Get info, bind, unbind and join all go through one
 * private method that sends only the param's UnionId under the bridge method name for that
 * operation. On success, a switch on the method name builds the matching result type. A type test
 * then finds the matching param subclass so its Success callback gets that result. Every outcome,
 * whether success, failure or timeout, finishes by calling the shared Complete callback.
 */
using TTSDK.UNBridgeLib.LitJson;
using TTSDK.UNBridgeLib;

namespace TTSDK
{
    internal class TTUnionGroupServiceImpl : TTUnionGroupService
    {
        public static readonly TTUnionGroupServiceImpl Instance = new TTUnionGroupServiceImpl();
        
        private const string TAG = "TTUnionGroupServiceImpl";
        private const string MethodName_GetUnionGroupInfo = "getUnionGroupInfo";
        private const string MethodName_BindUnionGroup = "bindUnionGroup";
        private const string MethodName_UnbindUnionGroup = "unbindUnionGroup";
        private const string MethodName_JoinUnionGroup = "joinUnionGroup";
        /// <summary>
        /// The largest long value, passed as the wait argument of UNBridge.Call for every union
        /// group request.
        /// </summary>
        private const long CallMethodWait_Max = 9223372036854775807L;
        private const string Param_UnionId = "unionId";
        
        public void GetUnionGroupInfo(GetUnionGroupInfoParam param)
        {
            InternalUnionGroupOperate(MethodName_GetUnionGroupInfo, param);
        }

        public void BindUnionGroup(BindUnionGroupParam param)
        {
            InternalUnionGroupOperate(MethodName_BindUnionGroup, param);
        }

        public void UnbindUnionGroup(UnbindUnionGroupParam param)
        {
            InternalUnionGroupOperate(MethodName_UnbindUnionGroup, param);
        }

        public void JoinUnionGroup(JoinUnionGroupParam param)
        {
            InternalUnionGroupOperate(MethodName_JoinUnionGroup, param);
        }

        /// <summary>
        /// Requires a non-null param, because UnionId is read before the bridge call. Fail and
        /// Complete come from the shared UnionGroupParam base, while Success is found per subclass.
        /// </summary>
        private void InternalUnionGroupOperate(string funcName, UnionGroupParam unionGroupInfoParam)
        {
            // 先发请求
            var param = new JsonData();
            // Only unionId is sent. Any other data on the param objects stays on the client side.
            param[Param_UnionId] = unionGroupInfoParam.UnionId;
            UNBridge.Call(funcName, param, new BridgeCallBack
            {
                OnSuccess = (data) =>
                {
                    // funcName picks the result shape. Get info reads bindStatus, bind reads
                    // bindResult, and all four read errMsg, each with a false or empty default
                    // when the key is absent.
                    switch (funcName)
                    {
                        case MethodName_GetUnionGroupInfo:
                            var getUnionGroupInfoSuccessResult = new GetUnionGroupInfoSuccessResult();
                            getUnionGroupInfoSuccessResult.BindStatus = data.OptGetBoolean("bindStatus", false);
                            getUnionGroupInfoSuccessResult.ErrMsg = data.OptGetString("errMsg", "");
                            // The type test guards the typed Success call. If the param's runtime
                            // type does not match funcName, Success is skipped but Complete still
                            // runs.
                            if (unionGroupInfoParam is GetUnionGroupInfoParam getUnionGroupInfoParam)
                            {
                                getUnionGroupInfoParam.Success?.Invoke(getUnionGroupInfoSuccessResult);
                            }
                            break;
                        case MethodName_BindUnionGroup:
                            var bindUnionGroupSuccessResult = new BindUnionGroupSuccessResult();
                            bindUnionGroupSuccessResult.BindResult = data.OptGetBoolean("bindResult", false);
                            bindUnionGroupSuccessResult.ErrMsg = data.OptGetString("errMsg", "");
                            if (unionGroupInfoParam is BindUnionGroupParam bindUnionGroupParam)
                            {
                                bindUnionGroupParam.Success?.Invoke(bindUnionGroupSuccessResult);
                            }
                            break;
                        case MethodName_UnbindUnionGroup:
                            var unbindUnionGroupSuccessResult = new UnbindUnionGroupSuccessResult();
                            unbindUnionGroupSuccessResult.ErrMsg = data.OptGetString("errMsg", "");
                            if (unionGroupInfoParam is UnbindUnionGroupParam unbindUnionGroupParam)
                            {
                                unbindUnionGroupParam.Success?.Invoke(unbindUnionGroupSuccessResult);
                            }
                            break;
                        case MethodName_JoinUnionGroup:
                            var joinUnionGroupSuccessResult = new JoinUnionGroupSuccessResult();
                            joinUnionGroupSuccessResult.ErrMsg = data.OptGetString("errMsg", "");
                            if (unionGroupInfoParam is JoinUnionGroupParam joinUnionGroupParam)
                            {
                                joinUnionGroupParam.Success?.Invoke(joinUnionGroupSuccessResult);
                            }
                            break;
                    }

                    // Complete runs after Success for every funcName, including one that matches
                    // no case.
                    unionGroupInfoParam.Complete?.Invoke();
                },
                OnFail = (data) =>
                {
                    // Fail receives the bridge's ErrorInfo unchanged, then Complete follows,
                    // keeping the same Success or Fail then Complete order as the success path.
                    unionGroupInfoParam.Fail?.Invoke(data);
                    unionGroupInfoParam.Complete?.Invoke();
                },
                OnTimeout = () =>
                {
                    // A timeout is turned into an ErrorInfo with code -1, type F and a message
                    // such as "bindUnionGroup timeout", so callers handle it like any other
                    // failure.
                    var errorInfo = new ErrorInfo();
                    errorInfo.ErrMsg = funcName + " timeout";
                    errorInfo.ErrorCode = -1;
                    errorInfo.ErrorType = ErrorType.F;
                    unionGroupInfoParam.Fail?.Invoke(errorInfo);
                    unionGroupInfoParam.Complete?.Invoke();
                }
            }, CallMethodWait_Max);
        }
    }
}
