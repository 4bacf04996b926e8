/*
 * Entry point the build window calls: builds the WebGL mini game into the configured output
 * folder (or the default one) through Builder.BuildWebGL.
 */
namespace TTSDK.Tool
{
    internal static class StarkBuilder
    {
        /// <summary>
        /// isXcodeBuilder is false: the WebGL build never hands on to an Xcode project. outputDir is
        /// the folder the build wrote (its webgl and tt-minigame folders). useNewBuildSystem is the
        /// window's choice; the WebGL mini game has only this build system.
        /// </summary>
        internal static bool Build(StarkBuilderSettings settings, out bool isXcodeBuilder, out string outputDir,
            bool useNewBuildSystem)
        {
            isXcodeBuilder = false;
            outputDir = Builder.GetBuildDir();
            bool isCancelBuild;
            var result = Builder.BuildWebGL(settings, outputDir, out isCancelBuild);
            if (isCancelBuild)
                UnityEngine.Debug.LogWarning("[StarkBuilder] build cancelled");
            return result;
        }
    }
}
