using System;

namespace TTSDK
{
    /// <summary>
    /// 联盟查询&绑定回调
    /// </summary>
    public class GetUnionGroupInfoSuccessResult : SuccessResult
    {
        /// <summary>
        /// 是否微信&端内群的绑定关系
        /// </summary>
        public bool BindStatus;
    }

    /// <summary>
    /// 解绑回调请求类
    /// </summary>
    public class UnbindUnionGroupSuccessResult : SuccessResult
    {
    }

    /// <summary>
    /// 入群回调请求类
    /// </summary>
    public class JoinUnionGroupSuccessResult : SuccessResult
    {
    }


    /// <summary>
    /// Shared request fields; each subclass adds a Success callback typed for its own result.
    /// </summary>
    public abstract class UnionGroupParam
    {
        //微信联盟ID
        public string UnionId;

        /// <summary>
        /// Fail receives the error, and Complete is meant to run once the request ends in either
        /// way.
        /// </summary>
        public Action<ErrorInfo> Fail;

        public Action Complete;
    }

    /// <summary>
    /// 微信联盟查询请求类
    /// </summary>
    public class GetUnionGroupInfoParam : UnionGroupParam
    {
        public GetUnionGroupInfoSuccessCallback Success;
    }

    /// <summary>
    /// 绑定回调成功请求类
    /// </summary>
    public class BindUnionGroupSuccessResult : SuccessResult
    {
        /// <summary>
        /// 绑定是否成功
        /// </summary>
        public bool BindResult;
    }

    /// <summary>
    /// 绑定请求类
    /// </summary>
    public class BindUnionGroupParam : UnionGroupParam
    {
        public BindUnionGroupSuccessCallback Success;
    }

    /// <summary>
    /// 解绑请求类
    /// </summary>
    public class UnbindUnionGroupParam : UnionGroupParam
    {
        public UnbindUnionGroupSuccessCallback Success;
    }

    /// <summary>
    /// 入群请求类
    /// </summary>
    public class JoinUnionGroupParam : UnionGroupParam
    {
        public JoinUnionGroupSuccessCallback Success;
    }
}
