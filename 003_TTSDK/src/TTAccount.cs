/*
 * Defines the account data and contract for the mini-game SDK. TTUserInfo carries the profile
 * handed to user-info success callbacks, AuthorizeScope holds the scope key strings, and
 * AuthSetting is a scope-to-granted dictionary whose properties look those keys up. TTAccount is
 * an abstract surface whose login, session, user-info, settings and real-name methods return
 * nothing and report through the success and failure delegates declared at its end. AuthorizeScope
 * and AuthSetting share the same key strings, so changing a key changes what the matching
 * AuthSetting property reads.
 */
using System.Collections.Generic;

namespace TTSDK
{
    /// <summary>
    /// Plain public-field container. Every field keeps its default (null strings, gender 0) until
    /// something assigns it, so readers should allow for null in any string field, especially
    /// encryptedData, iv and cloudId.
    /// </summary>
    public class TTUserInfo
    {
        /// <summary>
        /// 用户头像，打开小游戏后可用
        /// </summary>
        public string avatarUrl;

        /// <summary>
        /// 用户昵称，打开小游戏后可用
        /// </summary>
        public string nickName;

        /// <summary>
        /// 性别 0：未知、1：男、2：女
        /// </summary>
        public int gender;

        /// <summary>
        /// 用户所在城市
        /// </summary>
        public string city;

        /// <summary>
        /// 用户所在省份
        /// </summary>
        public string province;

        /// <summary>
        /// 用户所在国家
        /// </summary>
        public string country;

        /// <summary>
        /// 用户的语言。简体中文为zh_CN
        /// </summary>
        public string language;

        /// <summary>
        /// 用户个性签名
        /// </summary>
        public string signature;
        
        /// <summary>
        /// 包括敏感数据在内的完整用户信息的加密数据，详细见用户数据签名校验。
        /// 当 GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)方法withCredentials参数为true时且用户已经授权后返回
        /// </summary>
        public string encryptedData;
        
        /// <summary>
        /// 加密算法的初始向量，长度24，详细见用户数据签名校验。
        /// 当 GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)方法withCredentials参数为true时且用户已经授权后返回
        /// </summary>
        public string iv;
        
        /// <summary>
        /// 多端账号关系所属 云 id。非所有平台，所有用户都可以获得。
        /// 当 GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)方法withCredentials参数为true时且用户已经授权后返回
        /// </summary>
        public string cloudId;
        
        /// <summary>
        /// 用户的真实姓名认证状态，其中：
        /// 1:表示已完成实名认证，此时realName字段可用。当 GetUserInfo(bool withCredentials, bool withRealNameAuthenticationInfo, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback在参数withRealNameAuthenticationInfo为true时返回
        /// 2:表示未实名认证。
        /// 3:表示实名认证处理中。
        /// </summary>
        public string realNameAuthenticationStatus;

        /// <summary>
        /// Builds a short log line that prints gender and real-name status but only yes/no flags
        /// for the avatar URL and encrypted data. The nickname, location, signature, iv and cloudId
        /// never appear in the output.
        /// </summary>
        public override string ToString()
        {
            // Example: gender 1, a non-empty avatarUrl, null encryptedData and null status give
            // "TTUserInfo(gender:1, hasAvatar:True, hasCredentials:False,
            // realNameAuthenticationStatus:)"; an empty string counts as absent, just like null.
            return $"TTUserInfo(gender:{gender}, " +
                   $"hasAvatar:{!string.IsNullOrEmpty(avatarUrl)}, " +
                   $"hasCredentials:{!string.IsNullOrEmpty(encryptedData)}, " +
                   $"realNameAuthenticationStatus:{realNameAuthenticationStatus ?? string.Empty})";
        }
    }

    /// <summary>
    /// Scope identifiers used as AuthSetting keys. They are static readonly fields rather than
    /// constants, so they cannot be used as switch case labels or attribute arguments.
    /// </summary>
    public class AuthorizeScope
    {
        /// <summary>
        /// 获取用户信息
        /// </summary>
        public static readonly string UserInfo = "scope.userInfo";

        /// <summary>
        /// 获取用户地理位置
        /// </summary>
        public static readonly string UserLocation = "scope.userLocation";

        /// <summary>
        /// 录音功能
        /// </summary>
        public static readonly string Record = "scope.record";

        /// <summary>
        /// 获取本地相册
        /// </summary>
        public static readonly string Album = "scope.album";

        /// <summary>
        /// 获取摄像头
        /// </summary>
        public static readonly string Camera = "scope.camera";

        /// <summary>
        /// 保存到相册
        /// </summary>
        public static readonly string ScreenRecord = "scope.screenRecord";

        /// <summary>
        /// 操作抖音日历
        /// </summary>
        public static readonly string Calendar = "scope.calendar";

        /// <summary>
        /// 游戏圈数据接口开放授权
        /// </summary>
        public static readonly string GameClubData = "scope.gameClub";

        /// <summary>
        /// 获取当前授权用户群列表接口权限
        /// </summary>
        public static readonly string GroupTag = "scope.groupTag";
    }

    /// <summary>
    /// A dictionary from scope string to granted flag, which the typed properties only read. A
    /// scope missing from the dictionary and a scope stored as false both read as false, so use
    /// ContainsKey on the raw dictionary to tell them apart. Scopes that have no property can still
    /// be read by key. Only the implicit parameterless constructor exists, so keys compare with the
    /// default ordinal, case-sensitive string comparer.
    /// </summary>
    public class AuthSetting : Dictionary<string, bool>
    {
        /// <summary>
        /// 用户信息
        /// </summary>
        public bool UserInfo
        {
            get
            {
                // TryGetValue leaves bValue false when the key is missing, and && short-circuits,
                // so only an entry stored as true yields true. Example: an empty dictionary gives
                // false; {"scope.userInfo": true} gives true.
                return TryGetValue(AuthorizeScope.UserInfo, out var bValue) && bValue;
            }
        }

        /// <summary>
        /// 用户地理位置
        /// </summary>
        public bool UserLocation
        {
            get
            {
                return TryGetValue(AuthorizeScope.UserLocation, out var bValue) && bValue;
            }
        }

        /// <summary>
        /// 录音
        /// </summary>
        public bool Record
        {
            get
            {
                return TryGetValue(AuthorizeScope.Record, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 获取本地相册
        /// </summary>
        public bool Album
        {
            get
            {
                return TryGetValue(AuthorizeScope.Album, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 获取摄像头
        /// </summary>
        public bool Camera
        {
            get
            {
                return TryGetValue(AuthorizeScope.Camera, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 保存到相册
        /// </summary>
        public bool ScreenRecord
        {
            get
            {
                // Reads the "scope.screenRecord" key even though its description speaks of saving
                // to the album; the Album property reads a separate key.
                return TryGetValue(AuthorizeScope.ScreenRecord, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 操作抖音日历
        /// </summary>
        public bool Calendar
        {
            get
            {
                return TryGetValue(AuthorizeScope.Calendar, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 游戏圈数据接口开放授权
        /// </summary>
        public bool GameClubData
        {
            get
            {
                return TryGetValue(AuthorizeScope.GameClubData, out var bValue) && bValue;
            }
        }
        
        /// <summary>
        /// 获取当前授权用户群列表
        /// </summary>
        public bool GroupTag
        {
            get
            {
                // Follows the same missing-or-false rule as the other properties, keyed by
                // AuthorizeScope.GroupTag.
                return TryGetValue(AuthorizeScope.GroupTag, out var bValue) && bValue;
            }
        }
    }

    /// <summary>
    /// Implementations deliver every result through the paired delegates instead of return values.
    /// Each member carries a TTVersionAttribute with a minimum container version string. Every
    /// member except SetRealNameAuthenticationCallback and the two GetUserInfo overloads that take
    /// withCredentials also names a WebGL method.
    /// </summary>
    public abstract class TTAccount
    {
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="successCallback">成功回调函数</param>
        /// <param name="failedCallback">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "3.5.0",
            WebGLMethod = "starkLogin")]
        public abstract void Login(OnLoginSuccessCallback successCallback, OnLoginFailedCallback failedCallback);

        /// <summary>
        /// 确认登录态是否过期
        /// </summary>
        /// <param name="successCallback">成功回调函数</param>
        /// <param name="failedCallback">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "3.5.0",
            WebGLMethod = "starkCheckSession")]
        public abstract void CheckSession(OnCheckSessionSuccessCallback successCallback,
            OnCheckSessionFailedCallback failedCallback);

        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="successCallback">成功回调函数</param>
        /// <param name="failedCallback">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "3.7.0",
            WebGLMethod = "getUcUserInfo")]
        public abstract void GetUserInfo(OnGetUserInfoSuccessCallback successCallback,
            OnGetUserInfoFailedCallback failedCallback);

        /// <summary>
        /// 获取用户授权
        /// </summary>
        /// <param name="onGetUserInfoAuth">成功回调函数</param>
        /// <param name="onGetUserInfoAuthFail">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "3.7.0",
            WebGLMethod = "getUserInfoAuth")]
        public abstract void GetUserInfoAuth(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail);

        /// <summary>
        /// 打开授权设置面板
        /// </summary>
        /// <param name="onGetUserInfoAuth">成功回调函数</param>
        /// <param name="onGetUserInfoAuthFail">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "3.7.0",
            WebGLMethod = "openSetting")]
        public abstract void OpenSettingsPanel(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail);

        /// <summary>
        /// 获取用户授权状态
        /// </summary>
        /// <param name="onGetSettingSuccess">成功回调函数</param>
        /// <param name="onGetSettingFail">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "6.2.0",
            WebGLMethod = "getAuthSetting")]
        public abstract void GetSetting(OnGetSettingSuccess onGetSettingSuccess, OnGetSettingFail onGetSettingFail);

        /// <summary>
        /// 打开授权设置面板
        /// </summary>
        /// <param name="onOpenSettingSuccess">成功回调函数</param>
        /// <param name="onOpenSettingFail">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "6.2.0",
            WebGLMethod = "openAuthSetting")]
        public abstract void OpenSetting(OnOpenSettingSuccess onOpenSettingSuccess, OnOpenSettingFail onOpenSettingFail);

        /// <summary>
        /// 用户实名认证状态回调
        /// </summary>
        /// <param name="onRealNameAuth">回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "5.6.0")]
        public abstract void SetRealNameAuthenticationCallback(OnRealNameAuthentication onRealNameAuth);
        
        /// <summary>
        /// Adds withCredentials. The TTUserInfo field comments tie encryptedData, iv and cloudId to
        /// this flag being true and to the user having authorized, so handlers should treat those
        /// fields as possibly null.
        /// </summary>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "5.47.0")]
        public abstract void GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback);

        /// <summary>
        /// Adds withRealNameAuthenticationInfo on top of withCredentials.
        /// realNameAuthenticationStatus is a string, so compare it against "1", "2" or "3", not
        /// against integers.
        /// </summary>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "5.47.0")]
        public abstract void GetUserInfo(bool withCredentials, bool withRealNameAuthenticationInfo, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback);
        
        /// <summary>
        /// 实名认证
        /// </summary>
        /// <param name="successCallback">成功回调函数</param>
        /// <param name="failedCallback">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "6.2.0",
            WebGLMethod = "authenticateRealName")]
        public abstract void AuthenticateRealName(OnAuthenticateRealNameSuccessCallback successCallback,
            OnAuthenticateRealNameFailedCallback failedCallback);

        /// <summary>
        /// 打开抖音开放能力授权页
        /// </summary>
        /// <param name="scopes">授权范围</param>
        /// <param name="successCallback">成功回调函数</param>
        /// <param name="failedCallback">失败回调函数</param>
        [TTVersionAttribute(
            MinTTContainerAndroidVersion = "6.2.0",
            WebGLMethod = "showObbevanOpenAuth")]
        public abstract void ShowObbevanOpenAuth(Dictionary<string, ObbevanPermissionScopeStatus> scopes, OnShowObbevanOpenAuthSuccessCallback successCallback,
            OnShowObbevanOpenAuthFailedCallback failedCallback);

        /// <summary>
        /// Login success delivers only a code string, never a TTUserInfo, so user details take a
        /// separate GetUserInfo call.
        /// </summary>
        public delegate void OnLoginSuccessCallback(string code);
        public delegate void OnLoginFailedCallback(string errMsg);
        /// <summary>
        /// CheckSession success carries no data; the invocation itself is the only signal.
        /// </summary>
        public delegate void OnCheckSessionSuccessCallback();
        public delegate void OnCheckSessionFailedCallback(string errMsg);
        /// <summary>
        /// TTUserInfo is a class passed by ref. A handler can therefore swap the caller's variable
        /// for another object or null, not just change its fields, and code reading that variable
        /// after the call sees the swap.
        /// </summary>
        public delegate void OnGetUserInfoSuccessCallback(ref TTUserInfo scUserInfo);
        public delegate void OnGetUserInfoFailedCallback(string errMsg);
        /// <summary>
        /// GetUserInfoAuth and OpenSettingsPanel share these delegates, so they report one bool,
        /// whereas GetSetting and OpenSetting deliver a whole AuthSetting.
        /// </summary>
        public delegate void OnGetUserInfoAuthSuccess(bool auth);
        public delegate void OnGetUserInfoAuthFail(string errMsg);
        public delegate void OnGetSettingSuccess(AuthSetting authSetting);
        public delegate void OnGetSettingFail(string errMsg);
        public delegate void OnOpenSettingSuccess(AuthSetting authSetting);
        public delegate void OnOpenSettingFail(string errMsg);
        /// <summary>
        /// Carries no status value, so the current status has to be fetched separately, for example
        /// through the GetUserInfo overload with withRealNameAuthenticationInfo.
        /// </summary>
        public delegate void OnRealNameAuthentication();
        /// <summary>
        /// The success delegate also receives a string named errMsg. A message arriving here is not
        /// a failure; only which delegate runs tells the outcomes apart.
        /// </summary>
        public delegate void OnAuthenticateRealNameSuccessCallback(string errMsg);
        public delegate void OnAuthenticateRealNameFailedCallback(string errMsg);
        public delegate void OnShowObbevanOpenAuthSuccessCallback(string errMsg, string ticket, string[] grantPermissions);
        /// <summary>
        /// This is the only failure delegate in the class that passes a numeric error number
        /// alongside the message.
        /// </summary>
        public delegate void OnShowObbevanOpenAuthFailedCallback(int errNo, string errMsg);
    }
}
