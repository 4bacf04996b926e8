/*
 * Wraps TT.Save, LoadSaving and DeleteSaving for recovery archives. Each of these calls passes the
 * caller's name through GetSaveName, so all three use the same prefixed key. A successful load
 * outside the editor also reports an mp_load_result event.
 */
using System.IO;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine;

namespace TTSDK
{
    public class RecoveryUtils
    {
        private static string TAG = "TTRecovery";
        private const string SavedTimeStampFile = "_DisasterRecovery";

        private const string ReportEvent = "mp_load_result";

        public static void SaveRecoveryArchive<T>(T serializableObject, string saveName)
        {
            TT.Save(serializableObject, GetSaveName(saveName));
        }

        public static T LoadSavingRecoveryArchive<T>(string saveName)
        {
            T t = TT.LoadSaving<T>(GetSaveName(saveName));
            // The report is sent only when something was actually loaded and the game is not
            // running in the editor.
            if (t != null && !Application.isEditor)
            {
                JsonData jsonData = new JsonData()
                {
                    ["apiName"] = "tt.canIUse",
                    ["result"] = "true"
                };
                ReportTea.Report(ReportEvent, jsonData);
            }

            return t;
        }

        public static void DeleteSavingRecoveryArchive<T>(string saveName)
        {
            TT.DeleteSaving<T>(GetSaveName(saveName));
        }

        public static void ClearAllRecoveryArchive()
        {
        }

        internal static string GetTimeStampFilePath()
        {
            // Path.Combine joins the two parts with the platform's directory separator.
            return Path.Combine("scfile://user", SavedTimeStampFile);
        }

        internal static string GetSaveName(string saveName)
        {
            // Example: saveName "level1" becomes "TTRecovery_level1".
            return $"{TAG}_{saveName}";
        }
    }
}
