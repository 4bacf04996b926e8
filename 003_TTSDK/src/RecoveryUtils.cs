/*
 * Stores, loads and deletes recovery saves through TT's save calls, each under a key built by
 * GetSaveName, so all three operations must go through it for their keys to match. A load that
 * returns a value outside the editor also reports an mp_load_result event.
 */
using UnityEngine;
using TTSDK.UNBridgeLib.LitJson;
using UnityEngine.Networking;
using System.IO;

namespace TTSDK
{
    /// <summary>
    /// 灾备方案
    /// </summary>
    public class RecoveryUtils
    {
        private static string TAG = "TTRecovery";

        private const string SavedTimeStampFile = "_DisasterRecovery"; //灾备方案存储的时间戳文件

        private const string ReportEvent = "mp_load_result";
        public static void SaveRecoveryArchive<T>(T serializableObject, string saveName)
        {
           TT.Save(serializableObject, GetSaveName(saveName));
        }
        /// <summary>
        /// For a value-type T the null check always passes, so outside the editor every load
        /// reports the event; for a reference type only a non-null result does.
        /// </summary>
        public static T LoadSavingRecoveryArchive<T>(string saveName)
        {
            T t = TT.LoadSaving<T>(GetSaveName(saveName));
            if (t != null && !UnityEngine.Application.isEditor)
            {
                JsonData jsonData = new JsonData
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
            return Path.Combine("scfile://user", SavedTimeStampFile);
        }
        /// <summary>
        /// For example, "level1" becomes "TTRecovery_level1", and save, load and delete all derive
        /// their key this way.
        /// </summary>
        internal static string GetSaveName(string saveName)
        {
            return $"{TAG}_{saveName}";
        }
    }
}
