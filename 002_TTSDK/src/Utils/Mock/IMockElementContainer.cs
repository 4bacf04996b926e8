namespace TTSDK.Utils.Mock
{
    /// <summary>
    /// What holds and draws the mock elements (MockUIUtil); an element gets it in Init.
    /// </summary>
    internal interface IMockElementContainer
    {
    }
}
