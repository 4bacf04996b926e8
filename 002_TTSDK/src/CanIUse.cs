/*
 * Answers, for each platform feature the mini-game may call, whether the current host supports it,
 * through boolean static properties grouped by feature area in nested classes. Most getters follow
 * one of a few shapes. Some ask TTWebGLCanIUseManager with the host's key when outside the Unity
 * editor, and inside the editor fall back to a fixed container minimum, which they log. Others ask
 * the capability list directly; others require a minimum host client version before asking it; a
 * few return a constant. Nothing is stored or cached, so every read recomputes its answer and may
 * write a log line.
 */
using System;

namespace TTSDK{

    /// <summary>
    /// Has only static members and nested static groups, so nothing is constructed. A property's
    /// name usually mirrors the SDK call it guards, but the string handed to TTWebGLCanIUseManager
    /// is the host's own key and often differs (GetUserInfo asks for getUcUserInfo, Login for
    /// starkLogin), so renaming a property never changes what is asked.
    /// </summary>
    public class CanIUse
    {

        /// <summary>
        /// Picks the branch for the two-branch checks below: true whenever Application.isEditor is
        /// false, and false only inside the Unity editor. Every non-editor build therefore takes
        /// the capability-list branch, and only editor play mode reaches the fixed
        /// container-version fallbacks.
        /// </summary>
        private static bool CanWebGLUse(string method = null){
            return !UnityEngine.Application.isEditor;
        }

        /// <summary>
        /// Checks the SDK version from TTSystemInfoManager rather than the container or host client
        /// version. It is true when 3.47.0 is at or below sdkVersion under System.Version ordering.
        /// Example: sdkVersion 3.50.1 makes CompareTo return -1, so true; 3.46.9 makes it return 1,
        /// so false. Components compare as numbers, so 3.100.0 counts as newer than 3.47.0.
        /// </summary>
        private static bool DirectPayCanIUse()
        {
            string tCVersion = "3.47.0";
            string tmarVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo().sdkVersion;
            TTSDK.TTSDKLog.Debug("TTVersionChecker", "tmarVersion-->" + tmarVersion, Array.Empty<object>());
            // When StringUtils.IsEmpty reports the version empty, direct pay is reported
            // unsupported without parsing anything. A non-empty value that System.Version cannot
            // parse raises its exception to the caller, because nothing in this method catches it.
            if (StringUtils.IsEmpty(tmarVersion))
            {
                return false;
            }
            // Because the test is "<= 0", an sdkVersion of exactly 3.47.0 gives CompareTo 0 and
            // returns true.
            return new Version(tCVersion).CompareTo(new Version(tmarVersion)) <= 0;

        }

        /// <summary>
        /// Typical two-branch check. Outside the editor the answer is the host's exitApp entry
        /// alone, and the container version is never consulted. Inside the editor the logged 5.16
        /// minimum decides, through AndroidSDKVersion.Ge(5, 16).
        /// </summary>
        public static bool ExitMiniProgram
        {
            get {
                if (CanWebGLUse("exitApp")){
                    return TTWebGLCanIUseManager.CanIUse("exitApp");
                }

                // This log line is written only on the editor path. It states the same minimum
                // that the next line passes to Ge, so when a minimum changes, both the text and
                // the arguments must be updated together; nothing links them.
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.ExitMiniProgram requires min TTContainer version: 5.16, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 16);
            }
        }

        /// <summary>
        /// Asks the host for starkCheckSession, not checkSession. The editor fallback uses the pair
        /// 3 and 5, matching the logged 3.5.
        /// </summary>
        public static bool CheckSession
        {
            get {
                if (CanWebGLUse("starkCheckSession")){
                    return TTWebGLCanIUseManager.CanIUse("starkCheckSession");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.CheckSession requires min TTContainer version: 3.5, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 5);
            }
        }

        /// <summary>
        /// Outside the editor the host key is getUcUserInfo. In the editor the logged 3.7 minimum
        /// is passed to Ge as 3 and 7.
        /// </summary>
        public static bool GetUserInfo
        {
            get {
                if (CanWebGLUse("getUcUserInfo")){
                    return TTWebGLCanIUseManager.CanIUse("getUcUserInfo");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetUserInfo requires min TTContainer version: 3.7, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 7);
            }
        }

        /// <summary>
        /// Reads the host's getAuthSetting entry. OpenSetting, AuthenticateRealName,
        /// ShowObbevanOpenAuth and ShowRevisitGuide share the same 6.2 editor minimum, each written
        /// out separately.
        /// </summary>
        public static bool GetSetting
        {
            get {
                if (CanWebGLUse("getAuthSetting")){
                    return TTWebGLCanIUseManager.CanIUse("getAuthSetting");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetSetting requires min TTContainer version: 6.2, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 2);
            }
        }

        /// <summary>
        /// Host key openAuthSetting. Apart from the key, it matches GetSetting, so the editor
        /// answers of the two always come from the same 6, 2 test.
        /// </summary>
        public static bool OpenSetting
        {
            get {
                if (CanWebGLUse("openAuthSetting")){
                    return TTWebGLCanIUseManager.CanIUse("openAuthSetting");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.OpenSetting requires min TTContainer version: 6.2, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 2);
            }
        }

        /// <summary>
        /// Key authenticateRealName outside the editor; editor fallback 6.2.
        /// </summary>
        public static bool AuthenticateRealName
        {
            get {
                if (CanWebGLUse("authenticateRealName")){
                    return TTWebGLCanIUseManager.CanIUse("authenticateRealName");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.AuthenticateRealName requires min TTContainer version: 6.2, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 2);
            }
        }


        /// <summary>
        /// Key showObbevanOpenAuth; editor fallback 6.2, passed as the separate integers 6 and 2.
        /// </summary>
        public static bool ShowObbevanOpenAuth
        {
            get {
                if (CanWebGLUse("showObbevanOpenAuth")){
                    return TTWebGLCanIUseManager.CanIUse("showObbevanOpenAuth");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.ShowObbevanOpenAuth requires min TTContainer version: 6.2, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 2);
                
            }
        }

        /// <summary>
        /// The host key isFollowObbevan differs from the property name. The editor minimum 3.3 is
        /// shared with ShowFavoriteGuide and the collection checks.
        /// </summary>
        public static bool CheckFollowAwemeState
        {
            get {
                if (CanWebGLUse("isFollowObbevan")){
                    return TTWebGLCanIUseManager.CanIUse("isFollowObbevan");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.CheckFollowAwemeState requires min TTContainer version: 3.3, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 3);
                
            }
        }

        /// <summary>
        /// The logged "5.42" corresponds to the arguments 5 and 42 on the next line. The minor part
        /// is the integer forty-two, so when editing, keep the text and the second argument
        /// consistent as whole numbers.
        /// </summary>
        public static bool ShareMessageToFriend
        {
            get {
                if (CanWebGLUse("shareMessageToFriend")){
                    return TTWebGLCanIUseManager.CanIUse("shareMessageToFriend");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.ShareMessageToFriend requires min TTContainer version: 5.42, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 42);
                
            }
        }

        // 检查提醒接口
        public static bool RequestFeedSubscribe
        {
            // Both branches return true, so the feed reminder call is reported available in every
            // build and in the editor. No host or version lookup takes place.
            get {
                if (CanWebGLUse()){
                    return true;
                }
                return true;
            }
        }

        // 检查查询接口
        public static bool CheckFeedSubscribeStatus
        {
            // Like RequestFeedSubscribe, this yields true on both paths without consulting the
            // host list or any version.
            get {
                if (CanWebGLUse()){
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Host key requestGamePayment; editor fallback 5.13. Its optional goods-type parameter is
        /// gated separately by RequestGamePaymentParams.GoodType, which follows the SDK version
        /// instead.
        /// </summary>
        public static bool RequestGamePayment
        {
            get {
                if (CanWebGLUse("requestGamePayment")){
                    return TTWebGLCanIUseManager.CanIUse("requestGamePayment");
                }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.RequestGamePayment requires min TTContainer version: 5.13, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 13);
                
            }
        }

        /// <summary>
        /// Host key requestGoldOrder; editor fallback 6.1.
        /// </summary>
        public static bool RequestGoldOrder
        {
            get {
                if (CanWebGLUse("requestGoldOrder")){
                    return TTWebGLCanIUseManager.CanIUse("requestGoldOrder");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.RequestGoldOrder requires min TTContainer version: 6.1, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 1);
            }
        }

        /// <summary>
        /// SetKeepScreenOn, GetScreenBrightness and SetScreenBrightness all use the 5.45 editor
        /// minimum. Outside the editor each one asks its own host key, so the host can enable them
        /// independently.
        /// </summary>
        public static bool SetKeepScreenOn
        {
            get {
                if (CanWebGLUse("setKeepScreenOn")){
                    return TTWebGLCanIUseManager.CanIUse("setKeepScreenOn");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.SetKeepScreenOn requires min TTContainer version: 5.45, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 45);
            }
        }

        /// <summary>
        /// Host key getScreenBrightness; editor minimum 5.45.
        /// </summary>
        public static bool GetScreenBrightness
        {
            get {
                if (CanWebGLUse("getScreenBrightness")){
                    return TTWebGLCanIUseManager.CanIUse("getScreenBrightness");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetScreenBrightness requires min TTContainer version: 5.45, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 45);
            }
        }

        /// <summary>
        /// Host key setScreenBrightness; editor minimum 5.45.
        /// </summary>
        public static bool SetScreenBrightness
        {
            get {
                if (CanWebGLUse("setScreenBrightness")){
                    return TTWebGLCanIUseManager.CanIUse("setScreenBrightness");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.SetScreenBrightness requires min TTContainer version: 5.45, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 45);
            }
        }

        /// <summary>
        /// Outside the editor this returns true without asking the capability list. Only the editor
        /// path tests anything: the container against 5.45.
        /// </summary>
        public static bool SendToTAQ
        {
            get {
                if (CanWebGLUse()){
                    return true;
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.SendToTAQ requires min TTContainer version: 5.45, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 45);
            }
        }

        /// <summary>
        /// Nested static class that scopes parameter-level checks under the RequestGamePayment
        /// name. It holds no state.
        /// </summary>
        public static class RequestGamePaymentParams {
            /// <summary>
            /// Delegates to DirectPayCanIUse, so in every build, editor included, the answer
            /// depends on the SDK version reaching 3.47.0. The host capability list plays no part.
            /// </summary>
            public static bool GoodType
            {
                get => CanIUse.DirectPayCanIUse();
            }
        }

        /// <summary>
        /// Host key checkScene; editor fallback 5.48, shared with NavigateToScene.
        /// </summary>
        public static bool CheckScene
        {
            get {
                if (CanWebGLUse("checkScene")){
                    return TTWebGLCanIUseManager.CanIUse("checkScene");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.CheckScene requires min TTContainer version: 5.48, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 48);
            }
        }

        /// <summary>
        /// Host key navigateToScene; editor fallback 5.48.
        /// </summary>
        public static bool NavigateToScene
        {
            get {
                if (CanWebGLUse("navigateToScene")){
                    return TTWebGLCanIUseManager.CanIUse("navigateToScene");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.NavigateToScene requires min TTContainer version: 5.48, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 48);
            }
        }

        /// <summary>
        /// Its GoodType uses the same DirectPayCanIUse test as RequestGamePaymentParams.GoodType.
        /// Both are computed identically, and moving the 3.47.0 threshold changes both.
        /// </summary>
        public static class OpenAwemeCustomerServiceParams{
            public static bool GoodType
            {
                get => CanIUse.DirectPayCanIUse();
            }
        }

        /// <summary>
        /// Only the host capability list can make this true. The editor path logs a minimum but
        /// returns false without calling Ge, so code behind this check always sees it unsupported
        /// when run in the editor.
        /// </summary>
        public static bool GetSystemFont
        {
            get {
                if (CanWebGLUse("getSystemFont")){
                    return TTWebGLCanIUseManager.CanIUse("getSystemFont");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetSystemFont requires min TTContainer version: 999.999, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return false;
            }
        }

        /// <summary>
        /// Maps to the host key startTouchEventsListening. As with GetSystemFont, the editor path
        /// returns false outright after logging.
        /// </summary>
        public static bool OnTouchStart
        {
            get {
                if (CanWebGLUse("startTouchEventsListening")){
                    return TTWebGLCanIUseManager.CanIUse("startTouchEventsListening");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.OnTouchStart requires min TTContainer version: 9999.9999, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return false;
            }
        }

        /// <summary>
        /// Host key checkShortcut; editor fallback 3.1. ShareVideoWithTitleTopics and
        /// ShareVideoWithJson use the same minimum.
        /// </summary>
        public static bool CheckShortcut
        {
            get {
                if (CanWebGLUse("checkShortcut")){
                    return TTWebGLCanIUseManager.CanIUse("checkShortcut");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.CheckShortcut requires min TTContainer version: 3.1, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 1);
            }
        }

        /// <summary>
        /// Host key showFavoriteGuide; editor fallback 3.3.
        /// </summary>
        public static bool ShowFavoriteGuide
        {
            get {
                if (CanWebGLUse("showFavoriteGuide")){
                    return TTWebGLCanIUseManager.CanIUse("showFavoriteGuide");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.ShowFavoriteGuide requires min TTContainer version: 3.3, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 3);
            }
        }

        /// <summary>
        /// Returns false in every non-editor build without asking the host. Only the editor reaches
        /// the 3.3 container test, so true is possible only inside the editor.
        /// </summary>
        public static bool Collect
        {
            get {
                if (CanWebGLUse()){
                    return false;
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.Collect requires min TTContainer version: 3.3, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 3);
    
            }
        }

        /// <summary>
        /// Same shape as Collect: false outside the editor, and the 3.3 container test inside it.
        /// </summary>
        public static bool CancelCollection
        {
            get {
                if (CanWebGLUse()){
                    return false;
                }
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.CancelCollection requires min TTContainer version: 3.3, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 3);
    
            }
        }

        /// <summary>
        /// Same shape as Collect and CancelCollection, so the three collection checks always give
        /// matching answers for a given environment.
        /// </summary>
        public static bool IsCollected
        {
            get {
                if (CanWebGLUse()){
                    return false;
                }
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.IsCollected requires min TTContainer version: 3.3, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 3);
    
            }
        }

        /// <summary>
        /// Host key showRevisitGuide; editor fallback 6.2.
        /// </summary>
        public static bool ShowRevisitGuide
        {
            get {
                if (CanWebGLUse("showRevisitGuide")){
                    return TTWebGLCanIUseManager.CanIUse("showRevisitGuide");
                }
                
                TTSDK.TTSDKLog.Debug("TTVersion", "TT.ShowRevisitGuide requires min TTContainer version: 6.2, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(6, 2);
            }
        }

        /// <summary>
        /// Constant true with no host or version dependency. GetContainerVersion and
        /// GetLaunchOptionsSync below follow the same rule.
        /// </summary>
        public static bool InitSDK
        {
            get {
                return true;
            }
        }

        public static bool GetContainerVersion
        {
            get {
                return true;
            }
        }

        public static bool GetLaunchOptionsSync
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Capability-only shape: there is no editor branch and no version floor. The editor
        /// therefore also gets whatever TTWebGLCanIUseManager answers, here for the
        /// getSystemInfoSync key.
        /// </summary>
        public static bool GetSystemInfo
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getSystemInfoSync");
            }
        }

        /// <summary>
        /// Capability-only; asks for reportEvent. Unlike ReportScene, it has no client version
        /// gate.
        /// </summary>
        public static bool ReportEvent
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("reportEvent");
            }
        }

        /// <summary>
        /// Two gates in order. First the host client version must be at least 45.2.0; only then is
        /// the reportScene capability asked. A missing, too old or unparsable version returns false
        /// before the capability list is reached. There is no editor branch.
        /// </summary>
        public static bool ReportScene
        {
            get {
                try {
                    // Fetched afresh on every read; nothing is cached here, so each access repeats
                    // the lookup and the parse.
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    // A null info object or an empty hostVersion counts as unsupported. This also
                    // keeps an empty string away from the Version constructor.
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.ReportScene requires min client version: 45.2.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    // System.Version accepts two to four numeric components. For example, 45.2
                    // parses, while 45 alone or 45.2.0-beta throws, and the catch below turns that
                    // into false.
                    var clientVersion = new Version(containerVersion.hostVersion);
                    // The floor "45.2.0" appears both here and in the two log texts of this
                    // getter, so changing it means editing all three strings.
                    var requiredVersion = new Version("45.2.0");
                    
                    // Components compare as numbers, from major down. 45.10.0 passes because minor
                    // 10 exceeds 2. 45.2.0.1234 passes because its revision outranks the unset
                    // revision of 45.2.0. 44.99.0 fails on major.
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.ReportScene requires min client version: 45.2.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.ReportScene failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                // Reached only after the version gate passes, and the capability list still has
                // the final say. A new enough client without the reportScene entry still yields
                // false.
                return TTWebGLCanIUseManager.CanIUse("reportScene");
            }
        }
        
        /// <summary>
        /// CheckBalance through GetEntranceMissionReward rely solely on the host capability list,
        /// each with its own key, and apply no version floor in any environment.
        /// </summary>
        public static bool CheckBalance
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("checkBalance");
            }
        }
        
        /// <summary>
        /// Host key recharge; capability-only.
        /// </summary>
        public static bool Recharge
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("recharge");
            }
        }
        
        /// <summary>
        /// Host key pay; capability-only.
        /// </summary>
        public static bool Pay
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("pay");
            }
        }
        
        /// <summary>
        /// Host key navigateToBalance; capability-only.
        /// </summary>
        public static bool NavigateToBalance
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("navigateToBalance");
            }
        }

        /// <summary>
        /// Host key startEntranceMission. Unlike the revisit mission checks, it has no client
        /// version gate.
        /// </summary>
        public static bool StartEntranceMission
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("startEntranceMission");
            }
        }

        /// <summary>
        /// Host key getEntranceMissionReward; capability-only.
        /// </summary>
        public static bool GetEntranceMissionReward
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getEntranceMissionReward");
            }
        }

        /// <summary>
        /// Same two-gate pattern as ReportScene, with a 46.0.0 client floor. 45.9.3 fails at the
        /// compare; 46.0.0 itself passes, because equal is not less than.
        /// </summary>
        public static bool GetRevisitMissionReward
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetRevisitMissionReward requires min client version: 46.0.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("46.0.0");
                    
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.GetRevisitMissionReward requires min client version: 46.0.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.GetRevisitMissionReward failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("getRevisitMissionReward");
            }
        }

        /// <summary>
        /// Uses the same 46.0.0 floor as GetRevisitMissionReward, but each getter holds its own
        /// copies of the string. Nothing keeps the two in step.
        /// </summary>
        public static bool ReportMissionRewardGranted
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    // Null info or an empty hostVersion gives false before any parsing, with a
                    // debug log rather than a warning.
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.ReportMissionRewardGranted requires min client version: 46.0.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("46.0.0");
                    
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.ReportMissionRewardGranted requires min client version: 46.0.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.ReportMissionRewardGranted failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("reportMissionRewardGranted");
            }
        }
        
        /// <summary>
        /// Asks for starkLogin. The property name and host key differ, as with CheckSession.
        /// </summary>
        public static bool Login
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("starkLogin");
            }
        }
        
        /// <summary>
        /// Host key authorize; capability-only.
        /// </summary>
        public static bool Authorize
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("authorize");
            }
        }
        
        /// <summary>
        /// Host key requestSubscribeMessage; capability-only.
        /// </summary>
        public static bool RequestSubscribeMessage
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("requestSubscribeMessage");
            }
        }

        /// <summary>
        /// Constant true; needs neither the host list nor a version.
        /// </summary>
        public static bool GetAppLifeCycle
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Reads the onBeforeExitMiniProgram key, the same one used by
        /// TTAppLifeCycle.SetOnBeforeExitAppListener, so the two properties compute the same
        /// answer.
        /// </summary>
        public static bool SetOnBeforeExitAppListener
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("onBeforeExitMiniProgram");
            }
        }

        /// <summary>
        /// Constant true, like CleanAllFileCache below and most TTFileSystemManager members.
        /// </summary>
        public static bool GetFileSystemManager
        {
            get {
                return true;
            }
        }

        public static bool CleanAllFileCache
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Host key request; capability-only.
        /// </summary>
        public static bool Request
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("request");
            }
        }

        /// <summary>
        /// Save, LoadSaving, DeleteSaving, ClearAllSavings and GetSavingDiskSize all read the
        /// getUserdataDir capability, as does TTUtils.GetUserdateDir. A host without that entry
        /// turns every save-related check false together.
        /// </summary>
        public static bool Save
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
            }
        }

        /// <summary>
        /// Same getUserdataDir key as Save.
        /// </summary>
        public static bool LoadSaving
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
            }
        }

        /// <summary>
        /// Same getUserdataDir key as Save.
        /// </summary>
        public static bool DeleteSaving
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
            }
        }

        /// <summary>
        /// Same getUserdataDir key as Save.
        /// </summary>
        public static bool ClearAllSavings
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
            }
        }

        /// <summary>
        /// Same getUserdataDir key as Save.
        /// </summary>
        public static bool GetSavingDiskSize
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
            }
        }

        /// <summary>
        /// The property is spelled GetNetWorkType, but the host key is getNetworkType; only the
        /// string in the call matters to the host.
        /// </summary>
        public static bool GetNetWorkType
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getNetworkType");
            }
        }

        /// <summary>
        /// The On and Off network checks each ask their own key, so the host list decides each of
        /// them independently.
        /// </summary>
        public static bool OnNetworkStatusChange
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("onNetworkStatusChange");
            }
        }

        public static bool OffNetworkStatusChange
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("offNetworkStatusChange");
            }
        }

        /// <summary>
        /// Host key onNetworkWeakChange; capability-only, with its counterpart OffNetworkWeakChange
        /// below.
        /// </summary>
        public static bool OnNetworkWeakChange
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("onNetworkWeakChange");
            }
        }

        public static bool OffNetworkWeakChange
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("offNetworkWeakChange");
            }
        }

        /// <summary>
        /// Constant true, unlike OnFeedStatusChange and OffFeedStatusChange, which are gated by
        /// client version.
        /// </summary>
        public static bool GetFeedManager
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Two gates: a host client version of at least 45.2.0, then the onFeedStatusChange
        /// capability. Example: client 45.1.9 returns false before the capability list is asked.
        /// </summary>
        public static bool OnFeedStatusChange
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.OnFeedStatusChange requires min client version: 45.2.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("45.2.0");
                    
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.OnFeedStatusChange requires min client version: 45.2.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.OnFeedStatusChange failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("onFeedStatusChange");
            }
        }

        /// <summary>
        /// Same 45.2.0 floor as OnFeedStatusChange, checked independently; the host key is
        /// offFeedStatusChange.
        /// </summary>
        public static bool OffFeedStatusChange
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.OffFeedStatusChange requires min client version: 45.2.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("45.2.0");
                    
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.OffFeedStatusChange requires min client version: 45.2.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.OffFeedStatusChange failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("offFeedStatusChange");
            }
        }

        /// <summary>
        /// Host key addShortcut; capability-only. The editor CheckShortcut fallback plays no part
        /// here.
        /// </summary>
        public static bool AddShortcut
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("addShortcut");
            }
        }

        /// <summary>
        /// Host key getShortcutMissionReward; capability-only.
        /// </summary>
        public static bool GetShortcutMissionReward
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getShortcutMissionReward");
            }
        }

        /// <summary>
        /// Asks for ShowExcitingVideoAd, capitalised as written. The key is passed verbatim, so
        /// keep its exact spelling. TTRewardedVideoAd.Load asks a different key,
        /// loadRewardedVideoAd.
        /// </summary>
        public static bool CreateRewardedVideoAd
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("ShowExcitingVideoAd");
            }
        }

        /// <summary>
        /// Host key createInterstitialAd. TTInterstitialAd.Load uses loadInterstitialAd behind a
        /// client version floor.
        /// </summary>
        public static bool CreateInterstitialAd
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("createInterstitialAd");
            }
        }

        /// <summary>
        /// Host key shareAppMessage; capability-only.
        /// </summary>
        public static bool ShareAppMessage
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("shareAppMessage");
            }
        }

        /// <summary>
        /// ShowKeyboard and HideKeyboard ask separate keys, showKeyboard and hideKeyboard.
        /// </summary>
        public static bool ShowKeyboard
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("showKeyboard");
            }
        }

        public static bool HideKeyboard
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("hideKeyboard");
            }
        }

        /// <summary>
        /// Host key setPreferredFramesPerSecond; capability-only.
        /// </summary>
        public static bool SetPreferredFramesPerSecond
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("setPreferredFramesPerSecond");
            }
        }

        /// <summary>
        /// Client floor 43.8.0, then the vibrateShort capability. 43.10.2 passes because minor 10
        /// exceeds 8; 43.7.9 fails.
        /// </summary>
        public static bool VibrateShort
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.VibrateShort requires min client version: 43.8.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("43.8.0");
                    
                    // Only a strictly lower version is rejected; 43.8.0 exactly falls through to
                    // the capability check.
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.VibrateShort requires min client version: 43.8.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.VibrateShort failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("vibrateShort");
            }
        }

        /// <summary>
        /// Same 43.8.0 floor as VibrateShort, held in its own strings. Afterwards it asks the
        /// vibrateLong key.
        /// </summary>
        public static bool VibrateLong
        {
            get {
                try {
                    var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                    
                    if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.VibrateLong requires min client version: 43.8.0, but hostVersion is null/empty", Array.Empty<object>());
                        return false;
                    }
                    
                    var clientVersion = new Version(containerVersion.hostVersion);
                    var requiredVersion = new Version("43.8.0");
                    
                    if (clientVersion.CompareTo(requiredVersion) < 0) {
                        TTSDK.TTSDKLog.Debug("TTVersion", "TT.VibrateLong requires min client version: 43.8.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                        return false;
                    }
                }
                catch (Exception e) {
                    TTSDK.TTSDKLog.Warning("TTVersion", "TT.VibrateLong failed to check client version: " + e.Message, Array.Empty<object>());
                    return false;
                }
                
                return TTWebGLCanIUseManager.CanIUse("vibrateLong");
            }
        }
        /// <summary>
        /// Host key getGamePublishVersion; capability-only.
        /// </summary>
        public static bool GamePublishVersion
        {
            get {
                return TTWebGLCanIUseManager.CanIUse("getGamePublishVersion");
            }
        }

        /// <summary>
        /// Constant true; no host or version dependency.
        /// </summary>
        public static bool PlayerPrefs
        {
            get {
                return true;
            }
        }

        /// <summary>
        /// Recorder checks grouped in a nested static class. Its members call the private
        /// CanWebGLUse of the enclosing class, which C# allows for nested types.
        /// </summary>
        public static class TTGameRecorder
        {
            /// <summary>
            /// Outside the editor it reports true without any host lookup. The editor tests the
            /// container with the pair 1 and 0, matching the logged 1.0.
            /// </summary>
            public static bool IsAvailable
            {
                get {
                    if (CanWebGLUse()){
                        return true;
                    }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTGameRecorder requires min TTContainer version: 1.0, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(1, 0);
                
                }                
            }

            /// <summary>
            /// False in every non-editor build. Only the editor can yield true, via the 5.23
            /// container test, the same inverted shape as Collect.
            /// </summary>
            public static bool SetCustomKeyFrameInterval
            {
                get {
                    if (CanWebGLUse()){
                        return false;
                    }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTGameRecorder.SetCustomKeyFrameInterval requires min TTContainer version: 5.23, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 23);
                
                }
            }

            /// <summary>
            /// Outside the editor this and ShareVideoWithJson both read the ucShare key, so they
            /// share an answer there. In the editor both use the 3.1 minimum.
            /// </summary>
            public static bool ShareVideoWithTitleTopics
            {
                get {
                    if (CanWebGLUse("ucShare")){
                        return TTWebGLCanIUseManager.CanIUse("ucShare");
                    }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTGameRecorder.ShareVideoWithTitleTopics requires min TTContainer version: 3.1, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 1);
                
                }
            }

            /// <summary>
            /// Same ucShare key and 3.1 editor minimum as ShareVideoWithTitleTopics.
            /// </summary>
            public static bool ShareVideoWithJson
            {
                get {
                    if (CanWebGLUse("ucShare")){
                        return TTWebGLCanIUseManager.CanIUse("ucShare");
                    }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTGameRecorder.ShareVideoWithJson requires min TTContainer version: 3.1, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(3, 1);
                
                }
            }
        }


        /// <summary>
        /// Live room checks grouped in a nested static class, following the same editor fallback
        /// pattern with a 5.27 container minimum throughout.
        /// </summary>
        public static class TTLiveManager
        {
            /// <summary>
            /// Outside the editor it reports true without a host lookup. Only the editor tests the
            /// container against 5.27.
            /// </summary>
            public static bool IsAvailable
            {
                get {
                    if (CanWebGLUse()){
                        return true;
                    }

                TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTLiveManager requires min TTContainer version: 5.27, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 27);
                
                }
            }

            /// <summary>
            /// The host key includes a livemanager prefix and a dot, and is passed as one string.
            /// The same string appears in both the guard and the lookup.
            /// </summary>
            public static bool CheckRoomIsValid
            {
                get {
                    if (CanWebGLUse("livemanager.checkRoomIsValid")){
                        return TTWebGLCanIUseManager.CanIUse("livemanager.checkRoomIsValid");
                    }

                    TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTLiveManager.CheckRoomIsValid requires min TTContainer version: 5.27, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                    return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 27);
                }
            }

            /// <summary>
            /// Key livemanager.navigateToLive, passed whole; editor fallback 5.27.
            /// </summary>
            public static bool NavigateToLive
            {
                get {
                    if (CanWebGLUse("livemanager.navigateToLive")){
                        return TTWebGLCanIUseManager.CanIUse("livemanager.navigateToLive");
                    }

                    TTSDK.TTSDKLog.Debug("TTVersion", "TT.TTLiveManager.NavigateToLive requires min TTContainer version: 5.27, current TTContainer version: " + TTSDK.TTVersions.AndroidSDKVersion.String, Array.Empty<object>());
                    return TTSDK.TTVersions.AndroidSDKVersion.Ge(5, 27);
                }
            }
        }

        /// <summary>
        /// Groups the lifecycle listener check under its own name. Its one property reads the same
        /// key as the top-level SetOnBeforeExitAppListener.
        /// </summary>
        public class TTAppLifeCycle
        {
                public static bool SetOnBeforeExitAppListener
                {
                        get {
                                return TTWebGLCanIUseManager.CanIUse("onBeforeExitMiniProgram");
                        }
                }
        }

        /// <summary>
        /// Most file operations report constant true. Only AppendFileSync, AppendFile, ReadDir,
        /// ReadDirSync, Truncate and TruncateSync ask the host capability list.
        /// </summary>
        public class TTFileSystemManager
            {
                public static bool WriteFileSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool WriteFile
                    {
                    get {
                            return true;
                    }
                    }

                public static bool ReadFile
                    {
                    get {
                            return true;
                    }
                    }

                public static bool ReadFileSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool AccessSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool Access
                    {
                    get {
                            return true;
                    }
                    }

                public static bool CopyFileSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool CopyFile
                    {
                    get {
                            return true;
                    }
                    }

                public static bool RenameFile
                    {
                    get {
                            return true;
                    }
                    }

                public static bool RenameFileSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool UnlinkSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool Unlink
                    {
                    get {
                            return true;
                    }
                    }

                public static bool Mkdir
                    {
                    get {
                            return true;
                    }
                    }

                public static bool MkdirSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool Rmdir
                    {
                    get {
                            return true;
                    }
                    }

                public static bool RmdirSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool StatSync
                    {
                    get {
                            return true;
                    }
                    }

                public static bool Stat
                    {
                    get {
                            return true;
                    }
                    }

                public static bool GetSavedFileList
                    {
                    get {
                            return true;
                    }
                    }

                public static bool GetLocalCachedPathForUrl
                    {
                    get {
                            return true;
                    }
                    }

                public static bool IsUrlCached
                    {
                    get {
                            return true;
                    }
                    }

                /// <summary>
                /// Host key appendFileSync. Sync and async variants here each pass their own key,
                /// so the host list can enable one without the other.
                /// </summary>
                public static bool AppendFileSync
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("appendFileSync");
                        }
                    }

                /// <summary>
                /// Host key appendFile; capability-only.
                /// </summary>
                public static bool AppendFile
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("appendFile");
                        }
                    }

                /// <summary>
                /// Host key readDir; capability-only.
                /// </summary>
                public static bool ReadDir
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("readDir");
                        }
                    }

                /// <summary>
                /// Host key readDirSync; capability-only.
                /// </summary>
                public static bool ReadDirSync
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("readDirSync");
                        }
                    }

                /// <summary>
                /// Host key truncate; capability-only.
                /// </summary>
                public static bool Truncate
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("truncate");
                        }
                    }

                public static bool TruncateSync
                    {
                        get {
                            return TTWebGLCanIUseManager.CanIUse("truncateSync");
                        }
                    }

            }

        /// <summary>
        /// Show, Destroy and IsLoaded are constant true. Only Load is gated, by host client version
        /// and then the loadRewardedVideoAd capability.
        /// </summary>
        public class TTRewardedVideoAd
        {
            public static bool Show
                {
                get {
                        return true;
                }
                }

            /// <summary>
            /// Client floor 46.1.0. 46.0.9 fails and 46.1.0 passes. A two-part 46.1 parses with an
            /// unset build, which compares below the 0 build of 46.1.0, so it also fails.
            /// </summary>
            public static bool Load
                {
                get {
                    try {
                        var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                        
                        if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                            TTSDK.TTSDKLog.Debug("TTVersion", "TTRewardedVideoAd.Load requires min client version: 46.1.0, but hostVersion is null/empty", Array.Empty<object>());
                            return false;
                        }
                        
                        var clientVersion = new Version(containerVersion.hostVersion);
                        var requiredVersion = new Version("46.1.0");
                        
                        if (clientVersion.CompareTo(requiredVersion) < 0) {
                            TTSDK.TTSDKLog.Debug("TTVersion", "TTRewardedVideoAd.Load requires min client version: 46.1.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                            return false;
                        }
                    }
                    catch (Exception e) {
                        TTSDK.TTSDKLog.Warning("TTVersion", "TTRewardedVideoAd.Load failed to check client version: " + e.Message, Array.Empty<object>());
                        return false;
                    }
                    
                    return TTWebGLCanIUseManager.CanIUse("loadRewardedVideoAd");
                }
                }

            /// <summary>
            /// Constant true; it depends on neither Load's version gate nor the capability list.
            /// </summary>
            public static bool Destroy
                {
                get {
                        return true;
                }
                }

            public static bool IsLoaded
                {
                get {
                        return true;
                }
                }
            }

        /// <summary>
        /// Mirrors TTRewardedVideoAd: constant true for Show, Destroy and IsLoaded, and a 46.1.0
        /// floor plus the loadInterstitialAd capability for Load.
        /// </summary>
        public class TTInterstitialAd
            {
            public static bool Show
                {
                get {
                        return true;
                }
                }

            /// <summary>
            /// Same 46.1.0 floor as TTRewardedVideoAd.Load, held in separate strings. Only the
            /// final capability key differs.
            /// </summary>
            public static bool Load
                {
                get {
                    try {
                        var containerVersion = TTSDK.TTSystemInfoManager.GetVersionSystemInfo();
                        
                        if (containerVersion == null || string.IsNullOrEmpty(containerVersion.hostVersion)) {
                            TTSDK.TTSDKLog.Debug("TTVersion", "TTInterstitialAd.Load requires min client version: 46.1.0, but hostVersion is null/empty", Array.Empty<object>());
                            return false;
                        }
                        
                        var clientVersion = new Version(containerVersion.hostVersion);
                        var requiredVersion = new Version("46.1.0");
                        
                        if (clientVersion.CompareTo(requiredVersion) < 0) {
                            TTSDK.TTSDKLog.Debug("TTVersion", "TTInterstitialAd.Load requires min client version: 46.1.0, current client version: " + containerVersion.hostVersion, Array.Empty<object>());
                            return false;
                        }
                    }
                    catch (Exception e) {
                        TTSDK.TTSDKLog.Warning("TTVersion", "TTInterstitialAd.Load failed to check client version: " + e.Message, Array.Empty<object>());
                        return false;
                    }
                    
                    return TTWebGLCanIUseManager.CanIUse("loadInterstitialAd");
                }
                }

            public static bool Destroy
                {
                get {
                        return true;
                }
                }

            public static bool IsLoaded
                {
                get {
                        return true;
                }
                }
            }

        /// <summary>
        /// Every container environment check is constant true, including a GetLaunchOptionsSync
        /// that matches the top-level one; none of them consults the host list.
        /// </summary>
        public class ContainerEnv
            {

            public static bool GetContainerRuntime
                {
                    get {
                            return true;
                    }
                }

            public static bool GetVersionType
                {
                    get {
                            return true;
                    }
                }

            public static bool GetLaunchFromStr
                {
                    get {
                            return true;
                    }
                }

            public static bool GetQueryFromScheme
                {
                    get {
                            return true;
                    }
                }

            public static bool GetLocation
                {
                    get {
                            return true;
                    }
                }

            public static bool GetLaunchFrom
                {
                    get {
                            return true;
                    }
                }

            public static bool GetLaunchOptionsSync
                {
                    get {
                            return true;
                    }
                }
            }

        /// <summary>
        /// IsContainerRuntime is constant true. StaticsReport asks the applogReport key, and
        /// GetUserdateDir reads the getUserdataDir entry that also drives the save checks.
        /// </summary>
        public class TTUtils
        {
            public static bool IsContainerRuntime
                {
                    get {
                            return true;
                    }
                }

            public static bool StaticsReport
                {
                    get {
                            return TTWebGLCanIUseManager.CanIUse("applogReport");
                    }
                }

            public static bool GetUserdateDir
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("getUserdataDir");
                    }
                }
        }
        
        /// <summary>
        /// Every audio check here, including all InnerAudioContext members, reads the single
        /// createInnerAudioContext capability. Native audio support is therefore one switch: if the
        /// host lacks that entry, every property in this class is false.
        /// </summary>
        public class TTAudioManager
        {
            public static bool CanUseNativeAudio
            {
                get {
                    return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                }
            }
            
            public static bool SetAudioUrlPrefix
            {
                get {
                    return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                }
            }
            
            public static bool CreateInnerAudioContext
            {
                get {
                    return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                }
            }
            
            /// <summary>
            /// Per-operation checks let callers test each call by name, but none adds gating beyond
            /// the shared createInnerAudioContext key.
            /// </summary>
            public class InnerAudioContext
            {
                public static bool GetCurrentTime
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool GetPausedState
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool GetBuffered
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool OnInnerAudioStateChanged
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Play
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Pause
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Stop
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Destroy
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Seek
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Volume
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Mute
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }

                public static bool Loop
                {
                    get {
                        return TTWebGLCanIUseManager.CanIUse("createInnerAudioContext");
                    }
                }
            }
        }
    }
}
