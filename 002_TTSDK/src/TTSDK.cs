/*
 * Small enums. The CallResultType values are set explicitly to 0, 1 and 2.
 */
namespace TTSDK{
	internal enum CallResultType{
		Success = 0,
		Failure = 1,
		NoCallback = 2
	}

    public enum ContainerRuntime
    {
        Unity,
        Launcher,
        Standard
    }
}
