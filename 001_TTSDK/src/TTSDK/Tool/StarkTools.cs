/*
 * Version of this editor tool, written into project.config.json by IDEUtils.
 */
namespace TTSDK.Tool
{
    internal static class StarkTools
    {
        public const string Version = "6.3.9";
    }
}
