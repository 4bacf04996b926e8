using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// 用于测试团队数据服务的数据提供者实现
    /// </summary>
    internal class TestTeamDataProvider : ITeaDataProvider
    {
        /// <summary>
        /// 创建测试团队数据提供者实例
        /// </summary>
        /// <param name="testDeviceId">测试设备ID</param>
        public TestTeamDataProvider(string testDeviceId)
        {
            // Stored as given; null is not rejected.
            TestDeviceId = testDeviceId;
        }

        /// <summary>
        /// 来自客户端的自定义数据Key-Value
        /// </summary>
        public Dictionary<string, object> CustomValues { get; } = new Dictionary<string, object>();

        /// <summary>
        /// 测试设备ID
        /// </summary>
        public string TestDeviceId { get; }
    }
}
