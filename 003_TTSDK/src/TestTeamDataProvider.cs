/*
 * Supplies a fixed test device id set at construction and a mutable, initially empty dictionary of
 * custom values.
 */
using System.Collections.Generic;

namespace TTSDK
{
    class TestTeamDataProvider : ITeaDataProvider
    {
        public Dictionary<string, object> CustomValues { get; } = new Dictionary<string, object>();

        public TestTeamDataProvider(string testDeviceId)
        {
            this.TestDeviceId = testDeviceId;
        }

        public string TestDeviceId { get; }
    }
}
