/*
 * Drives the login screen, which switches between a main button panel, a login widget and a
 * register widget, and turns button clicks into named events sent to a LoginSceneController.
 * Results come back through the five update handlers registered in Awake. An error hides the
 * loading overlay and shows a dialog, a register success at once issues a login with the new
 * credentials, and a login success loads the next scene from an asset bundle. Facebook sign-in
 * runs as a chain of callbacks: log in if there is no token, check permissions, fetch the profile
 * from the Graph API, then send a Facebook login event to the controller. The static Instance
 * points at the first copy created, and the profile callback reaches the controller through it.
 */
using CoreBase.Controller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Custom;
using UnityEngine.SceneManagement;
using View.DialogEx;
using Interface;
using AppConfig;
using BrareVo.Utilities.Facebook;
using BrareVo.Home.Login;
using BrareVo.Home.Register;
using Facebook.Unity;
using CoUp.View;
using SimpleJSON;

namespace BrareVo.LoginScene.View
{
    /// <summary>
    /// ViewScript của màn hình Login + Register
    /// </summary>
    public class LoginSceneViewScript : CoreBase.ScreenScript
    {
        /// <summary>
        /// Set in Awake only if no instance exists yet, and cleared in the DestroyGameScript of that
        /// instance.
        /// </summary>
        public static LoginSceneViewScript Instance;

        #region HEADER

        [Header("HEADER")]
        // Button Back
        [SerializeField] private UIButton btnBack;
        // Button PhoneSupport
        [SerializeField] private UIButton btnPhoneSupport;
        // Button Fanpage
        [SerializeField] private UIButton btnFanpage;
        #endregion

        #region WIDGETS

        [Header("WIDGETS")]
        // Widget MAIN BUTTONS
        [SerializeField] private GameObject widgetMainButtons;
        /// <summary>
        /// These are the login and register sub-views. After any widget switch below, exactly one
        /// of them or widgetMainButtons is active.
        /// </summary>
        [SerializeField] private LoginViewScript _loginScript;
        [SerializeField] private RegisterViewScript _registerScript;
        #endregion

        #region BUTTONS

        [Header("BUTTONS")]
        // Button PlayNow
        [SerializeField] private UIButton btnPlayNow;
        // Button OpenLogin
        [SerializeField] private UIButton btnOpenLogin;
        // Button OpenRegister
        [SerializeField] private UIButton btnOpenRegister;
        // Button LoginWithFacebook on MainWidget
        [SerializeField] private UIButton btnMainLoginFB;
        // Button LoginWithFacebook
        [SerializeField] private UIButton btnLoginFB;
        // Button RegisterWithFacebook
        [SerializeField] private UIButton btnRegisterFB;
        // Button ForgetPass on MainWidget
        [SerializeField] private UIButton btnMainForgetPass;
        // Button ForgetPass on Login Widget
        [SerializeField] private UIButton btnLoginForgetPass;
        // Button ForgetPass on Register Widget
        [SerializeField] private UIButton btnRegisterForgetPass;

        #endregion

        // enum LoginScene Widget
        private enum LoginSceneWidget : byte
        {
            /// <summary>
            /// This is the screen state held in currentActiveWidget, and BtnBackClicked picks its
            /// action from it. MainWidget is the zero value, so it is also the field's default.
            /// </summary>
            MainWidget,
            LoginWidget,
            RegisterWidget
        };

        private LoginSceneWidget currentActiveWidget;

        // FB
        private FacebookHelper facebookHelper;



        /// <summary>
        /// Tạo mới Controller của LoginScene
        /// </summary>
        /// <returns></returns>
        protected override IController CreateController()
        {
            return new Controller.LoginSceneController(this);
        }

        /// <summary>
        /// Initial Game Script (in Awake Method)
        /// </summary>
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            // Only the first copy claims Instance. A later copy keeps running but can't be reached
            // through it, and GetFBDataCallback on any copy forwards to that first one.
            if (Instance == null)
            {
                Instance = this;
            }

            // Each handler below reads its arguments by position from the params array, so senders
            // must keep the order and the string types that its casts expect.
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(OnLoginSceneSuccess);
            RegisterUpdateEvent(OnRegisterSuccess);
            RegisterUpdateEvent(OnRegisterFBSuccess);
            RegisterUpdateEvent(ShowCaptchaImage);
            // facebookHelper is set in Awake, before any Facebook handler can run.
            InitFacebook();
        }

        /// <summary>
        /// Initial Game Script (in Start Method)
        /// </summary>
        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            // Add button listeners
            AddButtonListeners();
            // This is set after the listeners are attached. Because MainWidget is the enum's zero
            // value, the line only restates the default, and pressing Back from here quits the
            // app.
            currentActiveWidget = LoginSceneWidget.MainWidget;
        }

        /// <summary>
        /// Destroy Game Script
        /// </summary>
        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            // The static is cleared only while it still points at this object, so destroying a
            // second copy does not unset the first.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>
        /// Add button listeners
        /// </summary>
        private void AddButtonListeners()
        {
            // Unity's overloaded bool check skips any button left unassigned in the Inspector
            // instead of throwing.
            if (btnBack)
            {
                btnBack.onClick.AddListener(BtnBackClicked);
            }
            if (btnPhoneSupport)
            {
                btnPhoneSupport.onClick.AddListener(BtnPhoneSupportClicked);
            }
            if (btnFanpage)
            {
                btnFanpage.onClick.AddListener(BtnFanpageClicked);
            }
            if (btnPlayNow)
            {
                btnPlayNow.onClick.AddListener(BtnPlayNowClicked);
            }
            if (btnOpenLogin)
            {
                btnOpenLogin.onClick.AddListener(BtnOpenLoginClicked);
            }
            if (btnOpenRegister)
            {
                btnOpenRegister.onClick.AddListener(BtnOpenRegisterClicked);
            }
            if (btnMainLoginFB)
            {
                // The main-panel Facebook button uses the login widget's Facebook handler, not
                // LoginFBClick in this class.
                btnMainLoginFB.onClick.AddListener(BtnLoginFBClicked);
            }
            if (btnMainForgetPass)
            {
                btnMainForgetPass.onClick.AddListener(BtnForgetPassClicked);
            }

        }

        private void BtnBackClicked()
        {
            // Back steps out of a sub-widget to the main panel, and from the main panel it quits
            // the application. Application.Quit does nothing when running in the Unity editor.
            switch (currentActiveWidget)
            {
                case LoginSceneWidget.MainWidget:
                    Application.Quit();
                    break;
                case LoginSceneWidget.LoginWidget:
                    {
                        // Only the login widget has a popup to close. The register branch below
                        // skips this call but otherwise restores the same layout.
                        _loginScript.ShowPopup(false);
                        widgetMainButtons.SetActive(true);
                        _loginScript.gameObject.SetActive(false);
                        _registerScript.gameObject.SetActive(false);
                        currentActiveWidget = LoginSceneWidget.MainWidget;
                    }
                    break;
                case LoginSceneWidget.RegisterWidget:
                    {
                        widgetMainButtons.SetActive(true);
                        _loginScript.gameObject.SetActive(false);
                        _registerScript.gameObject.SetActive(false);
                        currentActiveWidget = LoginSceneWidget.MainWidget;
                    }
                    break;
            }
        }

        private void BtnPhoneSupportClicked()
        {
            string hotline = (string)DataDispatcher.Instance().
                            GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME, AppConfig.GameConfig.KeyDatadispatcher.HOTLINE);
            UnityEngine.Application.OpenURL(string.Format("tel://{0}", hotline));
        }

        private void BtnFanpageClicked()
        {
            // The fanpage URL is read the same way as the hotline and opened as given, with no
            // check for null or empty.
            string fanpage = (string)DataDispatcher.Instance().
                            GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME, AppConfig.GameConfig.KeyDatadispatcher.FANPAGE_URL);
            Debug.LogError("BtnFanpageClicked: " + fanpage);
            UnityEngine.Application.OpenURL(fanpage);
        }
        private void BtnPlayNowClicked()
        {
            // Quick play sends its event with no arguments. Unlike RequestLoginClicked, it does
            // not show the loading overlay first.
            Controller.OnHandleUIEvent("Request_LoginATH7");
        }

        public void BtnOpenLoginClicked()
        {
            // This method is public, so other scripts can open the login widget. It shows the
            // login popup and hides the other two panels.
            currentActiveWidget = LoginSceneWidget.LoginWidget;
            _loginScript.ShowPopup(true);
            widgetMainButtons.SetActive(false);
            _loginScript.gameObject.SetActive(true);
            _registerScript.gameObject.SetActive(false);
        }

        private void BtnOpenRegisterClicked()
        {
            currentActiveWidget = LoginSceneWidget.RegisterWidget;
            widgetMainButtons.SetActive(false);
            _loginScript.gameObject.SetActive(false);
            _registerScript.gameObject.SetActive(true);
            // Each time the register widget opens it asks for a new captcha. The reply reaches
            // ShowCaptchaImage, which passes it to the register view.
            RequestRefreshCaptchaClicked();
        }

        public void BtnLoginFBClicked()
        {
            _loginScript.BtnLoginFBClicked();
        }

        private void BtnForgetPassClicked()
        {
        }

        public void RequestLoginClicked(string username, string password, ClientConfig.UserInfo.LoginType loginType)
        {
            // The overlay shown here stays up until ShowErrorDialog or a reconnect handler hides
            // it. OnLoginSceneSuccess leaves it shown.
            ShowLoading(true);
            Controller.OnHandleUIEvent("Request_LoginATH0", username, password, loginType);
        }

        public void RequestRegisterClicked(string username, string password, string captcha)
        {
            // Registration does not show the overlay. The captcha text typed by the user is sent
            // together with the credentials.
            Controller.OnHandleUIEvent("Request_RegisterATH1", username, password, captcha);
        }

        public void RequestLoginFBClicked(string facebookID, string fullname, string firstname, string lastname, string avatar)
        {
            // Only these five profile values are forwarded. GetFBDataCallback is the caller in
            // this class.
            Controller.OnHandleUIEvent("Request_LoginFacebookATH5", facebookID, fullname, firstname, lastname, avatar);
        }

        public void RequestRefreshCaptchaClicked()
        {
            Controller.OnHandleUIEvent("Request_GetCaptchaATH6");
        }


        #region SHOW CONTENT

        /// <summary>
        /// Show Error Dialog
        /// </summary>
        private void ShowErrorDialog(params object[] param)
        {
            // The overlay is hidden before the message check, so an empty or null message still
            // clears a pending loading state, without opening a dialog.
            ShowLoading(false);
            // param[0] must be a string or null, or the cast throws.
            string message = (string)param[0];
            if (!string.IsNullOrEmpty(message))
            {
                DialogExViewScript.Instance.ShowDialog(message);
            }

        }

        private void OnLoginSceneSuccess(params object[] param)
        {
            // The overlay stays up during the asset-bundle scene load instead of being hidden.
            ShowLoading(true);
            LoadAssetBundle.LoadScene(AssetBundles.TagAssetBundle.Tag_Scene.TAG_SCENE_DUACHO, AssetBundles.TagAssetBundle.SceneName.DOG_RACING_SCENE, null, 0.2f);
        }

        private void OnRegisterSuccess(params object[] param)
        {
            // The expected order is message, username, password. Only the username and password
            // are used, and they go straight into a normal GAME login, which also turns the
            // overlay on.
            string cbMessage = (string)param[0];
            string username = (string)param[1];
            string password = (string)param[2];
            RequestLoginClicked(username, password, ClientConfig.UserInfo.LoginType.GAME);
        }

        private void OnRegisterFBSuccess(params object[] param)
        {
            // The expected order is facebookId, facebookName. These fill the username and password
            // slots of RequestLoginClicked, with the FACEBOOK login type.
            string facebookId = (string)param[0];
            string facebookName = (string)param[1];
            RequestLoginClicked(facebookId, facebookName, ClientConfig.UserInfo.LoginType.FACEBOOK);
        }

        private void ShowCaptchaImage(params object[] param)
        {
            // The captcha arrives as a string and is passed unchanged to the register view.
            string textureString = (string)param[0];
            _registerScript.ShowCaptchaImage(textureString);
        }

        public void ShowLoading(bool isShow)
        {
            DialogExViewScript.Instance.ShowLoading(isShow);
        }
        /// <summary>
        /// Holds the Graph API profile fields parsed in GetFBDataCallback. Of these, only Id, Name,
        /// Firstname, Lastname and Avatar are forwarded to the login request.
        /// </summary>
        public class Profile
        {
            public string Firstname { get; set; }
            public string Lastname { get; set; }
            public string Id { get; set; }
            public string Name { get; set; }
            public string Email { get; set; }
            public string Link { get; set; }
            public bool Verified { get; set; }
            public string Gender { get; set; }
            public string Avatar { get; set; }
            public string Locale { get; set; }
        };

        #endregion

        #region FB_INTERGRATE
        void InitFacebook()
        {
            facebookHelper = FacebookHelper.Instance;
        }

        public void LoginFBClick()
        {

            DialogExViewScript.Instance.ShowLoading(true);
            // An existing access token skips the login step and goes straight to the permission
            // check. Otherwise OnFacebookLogin continues the chain once login returns.
            if (AccessToken.CurrentAccessToken != null)
            {
                facebookHelper.CheckFriendPermission(HandleCheckPermissionListener);
            }
            else
            {
                facebookHelper.LoginFB(OnFacebookLogin);
            }
        }

        void OnFacebookLogin(ILoginResult result)
        {
            // If login did not succeed, the chain stops in the else branch with the overlay hidden
            // and no dialog shown.
            if (facebookHelper.IsLoggedIn)
            {
                facebookHelper.CheckFriendPermission(HandleCheckPermissionListener);
            }
            else
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                if (!String.IsNullOrEmpty(result.Error))
                {
                    dict.Add("msg", result.Error);
                }
                else
                {

                }
                DialogExViewScript.Instance.ShowLoading(false);
            }

        }

        /// <summary>
        /// This overload takes no result and enters the chain at the permission check.
        /// </summary>
        void OnFacebookLogin()
        {
            facebookHelper.CheckFriendPermission(HandleCheckPermissionListener);
        }

        /// <summary>
        /// If the check fails, the granted permissions are deleted, the user is logged out and the
        /// loading overlay is hidden. Only a passing check goes on to fetch the profile.
        /// </summary>
        void HandleCheckPermissionListener(bool passAble)
        {
            if (passAble)
            {
                // The requested fields match the keys that GetFBDataCallback reads.
                facebookHelper.API("/me?fields=id,name,verified,first_name,last_name,email,link,gender,locale", HttpMethod.GET, GetFBDataCallback);
            }
            else
            {
                // Xoá quyền đã cho
                facebookHelper.API("me/permissions", HttpMethod.DELETE, RemovePermissionCallback);
                facebookHelper.LogoutFB();
                DialogExViewScript.Instance.ShowLoading(false);
            }
        }

        void RemovePermissionCallback(IGraphResult result)
        {
            // The result of removing the permissions is only logged. LogoutFB has already been
            // called without waiting for this reply.
            if (!String.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
            else
            {
                Debug.Log("RemovePermissionCallback was successful!");
                Debug.Log("Result: " + result.RawResult);
            }
        }

        /// <summary>
        /// Callback Login authenticated
        /// OK
        /// </summary>
        /// <param name="result"></param>
        void GetFBDataCallback(IGraphResult result)
        {
            // The overlay is hidden first so it also clears on the error return below. The
            // follow-up login request does not show it again.
            DialogExViewScript.Instance.ShowLoading(false);
            if (!String.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Error Response:\n" + result.Error);
                return;
            }
            Debug.Log("LOGIN FB SUCCESS");
            JSONNode parsedResult = JSON.Parse(result.RawResult);

            Debug.Log("LoginViewScript: GetFBDataCallback id: " + (string)parsedResult["id"]);
            Debug.Log("LoginViewScript: GetFBDataCallback name: " + (string)parsedResult["name"]);
            Debug.Log("LoginViewScript: GetFBDataCallback first_name: " + (string)parsedResult["first_name"]);
            Debug.Log("LoginViewScript: GetFBDataCallback last_name: " + (string)parsedResult["last_name"]);
            Debug.Log("LoginViewScript: GetFBDataCallback avatar: " + "https://graph.facebook.com/" + (string)parsedResult["id"] + "/picture?width=200&height=200");

            Profile profile = new Profile();

            profile.Id = (string)parsedResult["id"];
            profile.Name = (string)parsedResult["name"];
            profile.Firstname = (string)parsedResult["first_name"];
            profile.Lastname = (string)parsedResult["last_name"];

            // A missing email becomes an empty string rather than null.
            if (parsedResult["email"] != null)
            {
                profile.Email = (string)parsedResult["email"];
            }
            else
            {
                profile.Email = string.Empty;
            }

            // verified is compared as text. Any other value, including a missing key, leaves
            // Verified at its default of false.
            if ((string)parsedResult["verified"] == "true")
            {
                profile.Verified = true;
            }
            else if ((string)parsedResult["verified"] == "false")
            {
                profile.Verified = false;
            }

            profile.Link = (string)parsedResult["link"];
            profile.Gender = (string)parsedResult["gender"];
            // The avatar is not read from the response. It is built from the id as a 200 by 200
            // Graph picture address.
            profile.Avatar = "https://graph.facebook.com/" + profile.Id + "/picture?width=200&height=200";
            profile.Locale = (string)parsedResult["locale"];

            // The call goes through the static Instance rather than this, so Instance must be set.
            Instance.RequestLoginFBClicked(profile.Id, profile.Name, profile.Firstname,
                profile.Lastname, profile.Avatar);
        }

        private void SendFullFBFriendsInGame(string userName)
        {
            facebookHelper.LoadFBFriends(delegate (bool isSuccess, List<FacebookHelper.FacebookInvitableFriend> friendList)
            {
                if (isSuccess)
                {
                    string[] fbFriends = new string[friendList.Count];
                    for (int i = 0; i < fbFriends.Length; i++)
                    {
                        fbFriends[i] = friendList[i].FacebookName;
                        Debug.Log("UserName FB : " + friendList[i].FacebookName + " ------ : " + fbFriends[i]);
                    }
                }

            });
        }
        #endregion

        #region OVERRIDE_CORE_BASE

        protected override void OpenReconnecting(params object[] param)
        {
            // The overlay follows the reconnect state. It is shown when reconnecting starts and
            // hidden when reconnecting ends or the retry popup opens.
            base.OpenReconnecting(param);
            ShowLoading(true);
        }


        protected override void HideReconnecting(params object[] parameters)
        {
            base.HideReconnecting(parameters);
            ShowLoading(false);
        }

        protected override void OpenRetryPopup(params object[] parameters)
        {
            base.OpenRetryPopup(parameters);
            ShowLoading(false);
            // Once the base retry popup has opened, the network is restarted at once.
            Network.Network.StartNetwork();
        }
        #endregion
    }
}
