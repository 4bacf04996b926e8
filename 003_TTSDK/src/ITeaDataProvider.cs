/*
 * Supplies a test device id and a dictionary of custom values keyed by string.
 */
using System.Collections.Generic;

namespace TTSDK
{
    internal interface ITeaDataProvider
    {
        string TestDeviceId { get; }

        Dictionary<string, object> CustomValues { get; }
    }
}
