namespace TTSDK
{
#if TTSDK_RAW_STARK_PUBLIC_API || TTSDK_LOG_DEBUG

    public class OperateGameLiveSuccessResult : SuccessResult { }
#endif
}
