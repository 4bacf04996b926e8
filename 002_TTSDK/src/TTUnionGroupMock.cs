namespace TTSDK
{
#if UNITY_EDITOR
    internal class TTUnionGroupMock : TTUnionGroupService
    {
        public static TTUnionGroupMock Instance = new TTUnionGroupMock();
        public void GetUnionGroupInfo(GetUnionGroupInfoParam param)
        {
            GetUnionGroupInfoSuccessResult result = new GetUnionGroupInfoSuccessResult()
            {
                BindStatus = false
            };
            param.Success?.Invoke(result);
            param.Complete?.Invoke();
        }

        public void BindUnionGroup(BindUnionGroupParam param)
        {
            BindUnionGroupSuccessResult result = new BindUnionGroupSuccessResult()
            {
                BindResult = false
            };
            param.Success?.Invoke(result);
            param.Complete?.Invoke();
        }

        public void UnbindUnionGroup(UnbindUnionGroupParam param)
        {
            UnbindUnionGroupSuccessResult result = new UnbindUnionGroupSuccessResult()
            {
                ErrMsg = "UnbindUnionGroup:fail"
            };
            param.Success?.Invoke(result);
            param.Complete?.Invoke();
        }

        public void JoinUnionGroup(JoinUnionGroupParam param)
        {
            JoinUnionGroupSuccessResult result = new JoinUnionGroupSuccessResult()
            {
                ErrMsg = "JoinUnionGroup:fail"
            };
            param.Success?.Invoke(result);
            param.Complete?.Invoke();
        }
    }
#endif
}
