// Stand-in for the app container's JS side (see README): not the container itself.
namespace ContainerStub
{
    public static class AppContainer
    {
        /// <summary>Registers the stand-in for the "__Internal" externs; the host calls it when play mode starts.</summary>
        public static void Install()
        {
        }
    }
}
