using UObject = UnityEngine.Object;

namespace TTSDK
{
    /// <summary>
    /// Navigate Location Params.
    /// </summary>
    public class TTGetLocationParam : ICallback<TTGetLocationSuccessCallbackResult, ErrorInfo, GeneralCallbackResult>
    {
        /// <summary>
        /// The type of coordinates returned <br/>
        /// wgs84: (default) User's current location, return GPS coordinates; <br/>
        /// gcj02: return national-encrypted GPS coordinates, can be used directly for openLocation interface;
        /// </summary>
        public string type;
    }
    /// <summary>
    /// Navigate Location Callback Results.
    /// </summary>
    public class TTGetLocationSuccessCallbackResult : GeneralCallbackResult
    {
        /// <summary>
        /// height
        /// </summary>
        public double altitude;
        /// <summary>
        /// accuracy
        /// </summary>
        public double accuracy;
        /// <summary>
        /// Vertical accuracy, unit in meter
        /// </summary>
        public double verticalAccuracy;
        /// <summary>
        /// Horizontal accuracy, in units meters
        /// </summary>
        public double horizontalAccuracy;
        /// <summary>
        /// speed
        /// </summary>
        public double speed;
        /// <summary>
        /// City
        /// </summary>
        public string city;
        /// <summary>
        /// latitude
        /// </summary>
        public string latitude;
        /// <summary>
        /// longitude
        /// </summary>
        public string longitude;
    }
}
