/*
 * Editor mock of the account API. With the Account mock flag set, each call shows a menu in the
 * mock UI and the tester picks the outcome; with it off, every call succeeds at once. Logging in
 * hands out a fresh code, and the user-info grant chosen here is what GetSetting and OpenSetting
 * report afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TTSDK
{
    /// <summary>
    /// Every public call goes through Choose, so the Account flag decides each time whether the
    /// tester picks the outcome or the first, successful entry runs at once.
    /// </summary>
    internal class AccountMockModule : TTAccount, IMockModule
    {
        /// <summary>
        /// Holds only the latest call's choices, since Choose clears it before filling it, and the
        /// mock UI is handed this same dictionary.
        /// </summary>
        private Dictionary<string, Action> m_MockAction = new Dictionary<string, Action>();
        public Dictionary<string, Action> MockAction => m_MockAction;

        /// <summary>
        /// Starts granted, so user info succeeds until a tester denies it through GetUserInfoAuth,
        /// OpenSettingsPanel or OpenSetting.
        /// </summary>
        private bool m_UserInfoAuth = true;
        /// <summary>
        /// Set only by a successful AuthenticateRealName and never cleared in this class.
        /// </summary>
        private bool m_RealNameAuthenticated;
        private OnRealNameAuthentication m_OnRealNameAuth;

        /// <summary>
        /// With the flag on, the choices go to the mock menu; with it off, the first choice is
        /// taken at once.
        /// </summary>
        private void Choose(params (string label, Action action)[] choices)
        {
            // Each call site lists its success outcome first, so with the flag off every call
            // succeeds; labels within one call are distinct, as Dictionary.Add throws on a
            // repeated key.
            if (MockSetting.HasFlag(MockModule.Account))
            {
                // Drops the earlier call's entries before this call's are added.
                MockAction.Clear();
                foreach (var choice in choices)
                {
                    MockAction.Add(choice.label, choice.action);
                }
                TTSingletonBehaviour<MockUIUtil>.Instance.Show(MockAction, MockModule.Account);
            }
            else
            {
                // choices[0] is read without a length check, so at least one choice must be
                // passed.
                choices[0].action?.Invoke();
            }
        }

        public override void Login(OnLoginSuccessCallback successCallback, OnLoginFailedCallback failedCallback)
        {
            // The code is a new GUID in "N" format (32 hex digits, no hyphens), so each login
            // gives a different code.
            Choose(("登录成功", () => successCallback?.Invoke(Guid.NewGuid().ToString("N"))),
                ("登录失败", () => failedCallback?.Invoke("login failed")));
        }

        public override void CheckSession(OnCheckSessionSuccessCallback successCallback, OnCheckSessionFailedCallback failedCallback)
        {
            Choose(("登录态有效", () => successCallback?.Invoke()),
                ("登录态过期", () => failedCallback?.Invoke("session expired")));
        }

        public override void GetUserInfo(OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)
        {
            // Both shorter overloads pass false for the flags they lack, so no real-name status is
            // filled in.
            GetUserInfo(false, false, successCallback, failedCallback);
        }

        public override void GetUserInfo(bool withCredentials, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)
        {
            GetUserInfo(withCredentials, false, successCallback, failedCallback);
        }

        /// <summary>
        /// The mock user is the editor's own user. Credentials stay empty: the editor has no key to
        /// encrypt them with.
        /// </summary>
        public override void GetUserInfo(bool withCredentials, bool withRealNameAuthenticationInfo, OnGetUserInfoSuccessCallback successCallback, OnGetUserInfoFailedCallback failedCallback)
        {
            Choose(("获取用户信息成功", () =>
                {
                    // The grant is read when the outcome runs, not when GetUserInfo is called, so
                    // a change made in between counts.
                    if (!m_UserInfoAuth)
                    {
                        failedCallback?.Invoke("getUserInfo:fail auth deny");
                        return;
                    }
                    // The real-name status stays null unless requested; then it is "1" once
                    // AuthenticateRealName has succeeded and "2" before.
                    var userInfo = new TTUserInfo
                    {
                        nickName = Environment.UserName,
                        language = CultureInfo.CurrentCulture.Name,
                        realNameAuthenticationStatus = withRealNameAuthenticationInfo ? (m_RealNameAuthenticated ? "1" : "2") : null
                    };
                    successCallback?.Invoke(ref userInfo);
                }),
                ("获取用户信息失败", () => failedCallback?.Invoke("getUserInfo:fail")));
        }

        public override void GetUserInfoAuth(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail)
        {
            // Allow and deny both reach the success callback with the choice as its bool and store
            // it for later calls; only the third entry reports a failure.
            Choose(("允许", () => { m_UserInfoAuth = true; onGetUserInfoAuth?.Invoke(true); }),
                ("拒绝", () => { m_UserInfoAuth = false; onGetUserInfoAuth?.Invoke(false); }),
                ("失败", () => onGetUserInfoAuthFail?.Invoke("getUserInfoAuth:fail")));
        }

        public override void OpenSettingsPanel(OnGetUserInfoAuthSuccess onGetUserInfoAuth, OnGetUserInfoAuthFail onGetUserInfoAuthFail)
        {
            // Offers the same three outcomes as GetUserInfoAuth, with the same effect on the
            // stored grant.
            GetUserInfoAuth(onGetUserInfoAuth, onGetUserInfoAuthFail);
        }

        private AuthSetting CurrentAuthSetting()
        {
            // Built anew on each call and holds only the UserInfo scope.
            return new AuthSetting { { AuthorizeScope.UserInfo, m_UserInfoAuth } };
        }

        public override void GetSetting(OnGetSettingSuccess onGetSettingSuccess, OnGetSettingFail onGetSettingFail)
        {
            Choose(("获取设置成功", () => onGetSettingSuccess?.Invoke(CurrentAuthSetting())),
                ("获取设置失败", () => onGetSettingFail?.Invoke("getSetting:fail")));
        }

        public override void OpenSetting(OnOpenSettingSuccess onOpenSettingSuccess, OnOpenSettingFail onOpenSettingFail)
        {
            // The grant is stored before the callback, so the setting passed matches the chosen
            // entry; choosing deny passes UserInfo = false.
            Choose(("允许用户信息", () => { m_UserInfoAuth = true; onOpenSettingSuccess?.Invoke(CurrentAuthSetting()); }),
                ("拒绝用户信息", () => { m_UserInfoAuth = false; onOpenSettingSuccess?.Invoke(CurrentAuthSetting()); }),
                ("打开设置失败", () => onOpenSettingFail?.Invoke("openSetting:fail")));
        }

        public override void SetRealNameAuthenticationCallback(OnRealNameAuthentication onRealNameAuth)
        {
            // Kept until replaced; passing null removes it.
            m_OnRealNameAuth = onRealNameAuth;
        }

        public override void AuthenticateRealName(OnAuthenticateRealNameSuccessCallback successCallback, OnAuthenticateRealNameFailedCallback failedCallback)
        {
            Choose(("实名认证成功", () =>
                {
                    // Set before the callbacks so a GetUserInfo issued from either one already
                    // sees status "1"; the registered listener runs after the success callback.
                    m_RealNameAuthenticated = true;
                    successCallback?.Invoke("authenticateRealName:ok");
                    m_OnRealNameAuth?.Invoke();
                }),
                ("实名认证失败", () => failedCallback?.Invoke("authenticateRealName:fail")));
        }

        /// <summary>
        /// On success the required and selected scopes are granted; unselected optional ones are
        /// not.
        /// </summary>
        public override void ShowObbevanOpenAuth(Dictionary<string, ObbevanPermissionScopeStatus> scopes, OnShowObbevanOpenAuthSuccessCallback successCallback, OnShowObbevanOpenAuthFailedCallback failedCallback)
        {
            Choose(("授权成功", () =>
                {
                    // Example: three scopes, one of them OptionalUnselected, give an array of the
                    // other two keys; null scopes give an empty array.
                    var granted = new List<string>();
                    if (scopes != null)
                    {
                        foreach (var scope in scopes)
                        {
                            if (scope.Value != ObbevanPermissionScopeStatus.OptionalUnselected)
                            {
                                granted.Add(scope.Key);
                            }
                        }
                    }
                    // The second argument is a fresh GUID in "N" format, as in Login.
                    successCallback?.Invoke("showObbevanOpenAuth:ok", Guid.NewGuid().ToString("N"), granted.ToArray());
                }),
                ("授权失败", () => failedCallback?.Invoke(-1, "showObbevanOpenAuth:fail")));
        }
    }
}
