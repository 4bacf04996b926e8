/*
 * Declares the account surface: a user-info data holder, the string keys for permission scopes, a
 * dictionary of granted scopes with typed accessors, and an abstract class of account operations.
 * Each operation starts a login, session, user-info, settings or real-name flow and reports back
 * through a pair of success and failure delegates. The AuthorizeScope strings are the keys that
 * AuthSetting looks up. The settings calls pass an AuthSetting to their success delegates, and the
 * user-info calls pass a TTUserInfo by reference.
 */
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// A plain bag of fields that an account implementation fills in. Every string starts as null
    /// and gender starts as 0, so an unset field reads as null rather than as an empty string.
    /// </summary>
    public class TTUserInfo
    {
        public string avatarUrl = null;

        public string nickName = null;

        public int gender = 0;

        public string city = null;

        public string province = null;

        public string country = null;

#pragma warning disable CS0414

        public string language = null;

        public string signature = null;

        public string encryptedData = null;

        public string iv = null;

        public string cloudId = null;

        public string realNameAuthenticationStatus = null;

        /// <summary>
        /// Reports gender, the real-name status (empty when null) and only whether an avatar URL
        /// and encrypted data are present, never their contents. Nickname, location, iv and cloudId
        /// are left out entirely. For a user with gender 1, an avatar and no credentials, the
        /// result is "TTUserInfo(gender:1, hasAvatar:True, hasCredentials:False,
        /// realNameAuthenticationStatus:)".
        /// </summary>
        public override string ToString()
        {
            return
                $"TTUserInfo(gender:{gender}, " +
                $"hasAvatar:{!string.IsNullOrEmpty(avatarUrl)}, " +
                $"hasCredentials:{!string.IsNullOrEmpty(encryptedData)}, " +
                $"realNameAuthenticationStatus:{realNameAuthenticationStatus ?? string.Empty})";
        }
#pragma warning restore CS0414
    }

    /// <summary>
    /// Permission scope names; each value is the dictionary key that the matching AuthSetting
    /// property looks up.
    /// </summary>
    public class AuthorizeScope
    {
        public static readonly string UserInfo = "scope.userInfo";
        public static readonly string UserLocation = "scope.userLocation";

        public static readonly string Record = "scope.record";
        public static readonly string Album = "scope.album";
        public static readonly string Camera = "scope.camera";

        public static readonly string ScreenRecord = "scope.screenRecord";

        public static readonly string Calendar = "scope.calendar";

        public static readonly string GameClubData = "scope.gameClub";

        public static readonly string GroupTag = "scope.groupTag";
    }

    /// <summary>
    /// 授权结果列表
    /// </summary>
    public class AuthSetting : Dictionary<string, bool>
    {
        /// <summary>
        /// Returns true only when the scope key is present and mapped to true, and returns false
        /// when the key is absent. A dictionary holding only "scope.camera" mapped to false
        /// therefore gives false for both Camera and Album; ContainsKey is the only way to tell
        /// those two cases apart.
        /// </summary>
        public bool UserInfo
        {
            get
            {
                return TryGetValue(AuthorizeScope.UserInfo, out var value) && value;
            }
        }

        public bool UserLocation
        {
            get
            {
                return TryGetValue(AuthorizeScope.UserLocation, out var value) && value;
            }
        }

        public bool Record
        {
            get
            {
                return TryGetValue(AuthorizeScope.Record, out var value) && value;
            }
        }

        public bool Album
        {
            get
            {
                return TryGetValue(AuthorizeScope.Album, out var value) && value;
            }
        }

        public bool Camera
        {
            get
            {
                return TryGetValue(AuthorizeScope.Camera, out var value) && value;
            }
        }

        public bool ScreenRecord
        {
            get
            {
                return TryGetValue(AuthorizeScope.ScreenRecord, out var value) && value;
            }
        }

        public bool Calendar
        {
            get
            {
                return TryGetValue(AuthorizeScope.Calendar, out var value) && value;
            }
        }

        public bool GameClubData
        {
            get
            {
                return TryGetValue(AuthorizeScope.GameClubData, out var value) && value;
            }
        }

        public bool GroupTag
        {
            get
            {
                return TryGetValue(AuthorizeScope.GroupTag, out var value) && value;
            }
        }
    }

    /// <summary>
    /// Abstract contract for account operations. Every call reports through one of two delegates
    /// instead of returning a value. Each method carries a TTVersionAttribute giving a minimum
    /// Android container version, and most of them also name a WebGL method.
    /// </summary>
    public abstract class TTAccount
    {
        /// <summary>
        /// On success the delegate receives a login code string; on failure it receives only an
        /// error message.
        /// </summary>
        public delegate void OnLoginSuccessCallback(string code);
        public delegate void OnLoginFailedCallback(string errMsg);

        /// <summary>
        /// Login successfully and get login ticket
        /// </summary>
        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.5.0", WebGLMethod = "starkLogin")]
        public abstract void Login(OnLoginSuccessCallback successCallback, OnLoginFailedCallback failedCallback);

        public delegate void OnCheckSessionSuccessCallback();
        public delegate void OnCheckSessionFailedCallback(string errMsg);

        /// <summary>
        /// Check login status, which returns if the login ticket is still available.
        /// You can choose to call Login() once again to relogin if the ticket is not available any longer.
        /// </summary>
        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.5.0", WebGLMethod = "starkCheckSession")]
        public abstract void CheckSession(OnCheckSessionSuccessCallback successCallback, OnCheckSessionFailedCallback failedCallback);

        /// <summary>
        /// The user info is passed by ref, so the success handler may reassign the variable that
        /// the implementation passed in.
        /// </summary>
        public delegate void OnGetUserInfoSuccessCallback(ref TTUserInfo scUserInfo);
        public delegate void OnGetUserInfoFailedCallback(string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.7.0", WebGLMethod = "getUcUserInfo")]
        public abstract void GetUserInfo(OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback);

        /// <summary>
        /// Used by both GetUserInfoAuth and OpenSettingsPanel; success reports a single granted
        /// flag rather than a full AuthSetting.
        /// </summary>
        public delegate void OnGetUserInfoAuthSuccess(bool auth);
        public delegate void OnGetUserInfoAuthFail(string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.7.0", WebGLMethod = "getUserInfoAuth")]
        public abstract void GetUserInfoAuth(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "3.7.0", WebGLMethod = "openSetting")]
        public abstract void OpenSettingsPanel(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail);

        /// <summary>
        /// Both settings calls below report the whole scope map as an AuthSetting; read it through
        /// its properties to get false for scopes the map does not list.
        /// </summary>
        public delegate void OnGetSettingSuccess(AuthSetting authSetting);
        public delegate void OnGetSettingFail(string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "getAuthSetting")]
        public abstract void GetSetting(OnGetSettingSuccess onGetSettingSuccess, OnGetSettingFail onGetSettingFail);

        public delegate void OnOpenSettingSuccess(AuthSetting authSetting);
        public delegate void OnOpenSettingFail(string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "openAuthSetting")]
        public abstract void OpenSetting(OnOpenSettingSuccess onOpenSettingSuccess, OnOpenSettingFail onOpenSettingFail);

        /// <summary>
        /// The delegate takes no arguments, so the handler learns only that the event happened.
        /// SetRealNameAuthenticationCallback takes one such handler and, unlike the other methods,
        /// has no failure delegate and no WebGL method name.
        /// </summary>
        public delegate void OnRealNameAuthentication();

        [TTVersionAttribute(MinTTContainerAndroidVersion = "5.6.0")]
        public abstract void SetRealNameAuthenticationCallback(OnRealNameAuthentication onRealNameAuth);

        /// <summary>
        /// Overloads of GetUserInfo that add request flags; neither one names a WebGL method in its
        /// attribute.
        /// </summary>
        [TTVersionAttribute(MinTTContainerAndroidVersion = "5.47.0")]
        public abstract void GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "5.47.0")]
        public abstract void GetUserInfo(bool withCredentials, bool withRealNameAuthenticationInfo, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback);

        /// <summary>
        /// Both outcomes of real-name verification deliver only a message string, so even the
        /// success path receives text rather than a result object.
        /// </summary>
        public delegate void OnAuthenticateRealNameSuccessCallback(string errMsg);
        public delegate void OnAuthenticateRealNameFailedCallback(string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "authenticateRealName")]
        public abstract void AuthenticateRealName(OnAuthenticateRealNameSuccessCallback successCallback, OnAuthenticateRealNameFailedCallback failedCallback);

        /// <summary>
        /// On success the delegate receives a message, a ticket and the array of granted
        /// permissions. On failure it receives a numeric error code with its message, the only
        /// failure delegate in this class that carries a code. The request passes scopes as a map
        /// from string key to a scope status value.
        /// </summary>
        public delegate void OnShowObbevanOpenAuthSuccessCallback(string errMsg, string ticket, string[] grantPermissions);
        public delegate void OnShowObbevanOpenAuthFailedCallback(int errNo, string errMsg);

        [TTVersionAttribute(MinTTContainerAndroidVersion = "6.2.0", WebGLMethod = "showObbevanOpenAuth")]
        public abstract void ShowObbevanOpenAuth(Dictionary<string, ObbevanPermissionScopeStatus> scopes, OnShowObbevanOpenAuthSuccessCallback successCallback, OnShowObbevanOpenAuthFailedCallback failedCallback);
    }
}
