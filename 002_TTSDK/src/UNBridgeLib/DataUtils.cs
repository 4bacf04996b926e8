/*
 * Keyed reads from LitJson objects that fall back to 0, an empty string or null when the key is
 * missing.
 */
namespace TTSDK.UNBridgeLib
{
	using LitJson;

	public class DataUtils
	{
		public static int GetInt(JsonData data, string key)
		{
			if (!data.ContainsKey(key)) return 0;

			JsonData v = data[key];
			if ((object)v == null) return 0;
			// Accepts an int, a long narrowed by a cast, or a string that parses as an int. A
			// value such as "abc" or a double gives 0.
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (int)(long)v;
			if (v.IsString)
			{
				int i;
				if (int.TryParse((string)v, out i)) return i;
			}
			return 0;
		}

		public static string GetString(JsonData data, string key)
		{
			if (data.ContainsKey(key)) {
				JsonData v = data[key];
				return (object)v == null ? "" : v.ToString ();
			} 
			return "";
		}

		public static JsonData GetData(JsonData data, string key)
		{
			if (data.ContainsKey(key)) {
				return data[key];
			} 
			return null;
		}

		public static JsonData GetObject(JsonData map, string key)
		{
			if (map.ContainsKey(key)) {
				return map [key];
			} 
			return null;
		}

	}
}
