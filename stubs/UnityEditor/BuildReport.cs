// Stands in for UnityEditor.Build.Reporting: the report BuildPipeline.BuildPlayer returns.
namespace UnityEditor.Build.Reporting
{
    public enum BuildResult
    {
        Unknown = 0,
        Succeeded = 1,
        Failed = 2,
        Cancelled = 3,
    }

    public partial struct BuildSummary
    {
        /// <summary>
        /// Only result is kept; Unity's summary also reports outputPath, totalSize and error
        /// counts.
        /// </summary>
        public BuildResult result { get; internal set; }
    }

    public partial class BuildReport : UnityEngine.Object
    {
        public BuildSummary summary { get; internal set; }
    }
}
