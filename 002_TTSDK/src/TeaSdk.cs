using System.Threading.Tasks;
using TTSDK.UNBridgeLib.LitJson;

namespace TTSDK
{
    /// <summary>
    /// Analytics events of the SDK itself. Init records who reports (app id, device id, channel,
    /// app version); Collect adds these to an event's parameters and reports it through ReportTea.
    /// A debug provider replaces the device id with its test id and adds its custom values.
    /// </summary>
    internal class TeaSdk
    {
        private const string TAG = "TeaSdk";

        private int _appId;
        private string _deviceId;
        private string _channel;
        private string _appVersion;
        private bool _inited;

        public void Init(int appId, string deviceId, string channel, string appVersion)
        {
            _appId = appId;
            _deviceId = deviceId;
            _channel = channel;
            _appVersion = appVersion;
            _inited = true;
        }

        public Task Collect(string eventName, string paramsJson, ITeaDataProvider provider = null)
        {
            if (!_inited)
            {
                TTSDKLog.Warning(TAG, "Collect {0} before Init, dropped", eventName);
                return Task.CompletedTask;
            }

            JsonData data = string.IsNullOrEmpty(paramsJson) ? new JsonData() : JsonMapper.ToObject(paramsJson);
            data["app_id"] = _appId;
            data["device_id"] = provider?.TestDeviceId ?? _deviceId;
            data["channel"] = _channel;
            data["app_version"] = _appVersion;
            if (provider != null)
            {
                foreach (var pair in provider.CustomValues)
                {
                    data[pair.Key] = pair.Value == null ? null : new JsonData(pair.Value);
                }
            }

            ReportTea.Report(eventName, data);
            return Task.CompletedTask;
        }
    }
}
