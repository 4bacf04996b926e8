/*
 * Callback delegates for ads, which pass nothing, a size, or an error code and message. Others
 * pass a gift result or a union-group result.
 */
namespace TTSDK
{
    public delegate void AdResizeDelegate(int width, int height);

    public delegate void AdErrorDelegate(int code, string message);

    public delegate void BuyGiftCallback(BuyGiftResult result);

    public delegate void AdLoadDelegate();

    public delegate void AdCloseDelegate();

    public delegate void BindUnionGroupSuccessCallback(BindUnionGroupSuccessResult result);
}
