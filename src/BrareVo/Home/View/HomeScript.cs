/*
 * Runs the lobby screen, whose shared state is ClientConfig.UserInfo: the header reads it and
 * login, logout and pushes rewrite it. The controller calls back into the handlers registered in
 * Awake. A connection runs RequestGetSceneData, which redraws the header, asks for the game list
 * and, for a logged-in player, the events. A successful login redraws the header and asks for the
 * events, and a successful registration logs in at once with the new account. Logout and a login
 * from another device both close feature popups, clear the user and redraw the header as a guest.
 */
using AppConfig;
using AssetBundles;
using Base.Utils;
using BrareVo.Home.AccountBox;
using BrareVo.Home.ChargingBox;
using BrareVo.Home.EventBox;
using BrareVo.Home.Login;
using BrareVo.Home.Register;
using BrareVo.Lobby.View;
using BrareVo.Utilities.Facebook;
using CoUp.View;
using Facebook.Unity;
using GameProtocol.EVN;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using View.DialogEx;

namespace BrareVo.Home.View
{
    /// <summary>
    /// The lobby: the header with the player's name, cash and VIP, the game list, the login and
    /// register forms for a guest, and what the server pushes to the lobby.
    /// </summary>
    public class HomeScript : CoreBase.ScreenScript, global::Home.Interface.IView
    {
        /// <summary>
        /// This is set in InitGameScriptInAwake and set back to null in DestroyGameScript, so other
        /// scripts see null once the lobby is gone.
        /// </summary>
        public static HomeScript Instance;

        public Sprite SPRITE_USER_AVATAR;

        [Header("HEADER")]
        [SerializeField] private Text txtDisplayName;
        [SerializeField] private Text txtCash;
        [SerializeField] private Text txtVip;
        [SerializeField] private Text txtBroadcast;

        [Header("WIDGETS")]
        [SerializeField] private LoginViewScript _loginScript;
        [SerializeField] private RegisterViewScript _registerScript;
        [SerializeField] private UIButton btnCloseForm;

        [Header("GAMES")]
        [SerializeField] private Transform gameList;
        [SerializeField] private UIButton btnGameTemplate;

        protected override Interface.IController CreateController()
        {
            return new Controller.HomeController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            Instance = this;
            // HomeController raises these two from StartController when the connection is up.
            RegisterUpdateEvent(RequestGetSceneData);
            RegisterUpdateEvent(ReModifyHeaderLayout);
            RegisterUpdateEvent(ShowErrorDialog);
            // Each handler's name matches the key a controller passes to OnUpdateView, as
            // ShowErrorDialog does in InboxController.
            RegisterUpdateEvent(OnConnectedSuccess);
            RegisterUpdateEvent(OnLoginSuccess);
            RegisterUpdateEvent(OnRegisterSuccess);
            RegisterUpdateEvent(OnRegisterFBSuccess);
            RegisterUpdateEvent(ShowCaptchaImage);
            RegisterUpdateEvent(DisplayListGame);
            RegisterUpdateEvent(DisplayPopupEVN1);
            RegisterUpdateEvent(OnLoginOnOtherDeviceATH0);
            RegisterUpdateEvent(OnGetBroadCastMSG2);
            RegisterUpdateEvent(UpdateCashAfterReceive);
            RegisterUpdateEvent(UpdateVipIconBottom);
            // The template stays hidden; only its copies made in DisplayListGame appear in the
            // list.
            btnGameTemplate.gameObject.SetActive(false);
            // Both forms and the close button start hidden until a login or register button opens
            // one.
            HideForms();
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            DialogExViewScript.Instance.ShowLoading(false);
            btnCloseForm.onClick.AddListener(HideForms);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            Instance = null;
        }

        #region HEADER

        /// <summary>
        /// A guest sees an empty name; the cash and VIP texts clear themselves through the same
        /// IS_LOGGED_IN check.
        /// </summary>
        public void UpdateHeaderUserInfor()
        {
            bool isLoggedIn = ClientConfig.UserInfo.IS_LOGGED_IN;
            txtDisplayName.text = isLoggedIn ? ClientConfig.UserInfo.DISPLAY_NAME : string.Empty;
            UpdateUserMoney();
            UpdateVipLevel();
        }

        /// <summary>
        /// Shows the given cash, or the player's cash when none is given.
        /// </summary>
        public void UpdateUserMoney(long cash = -1)
        {
            // Any negative value means "keep the stored cash". For example, UpdateUserMoney(5000)
            // stores and shows 5000, while UpdateUserMoney() shows whatever CASH already holds; 0
            // is stored, since the check is >= 0.
            if (cash >= 0)
            {
                ClientConfig.UserInfo.CASH = cash;
            }
            txtCash.text = ClientConfig.UserInfo.IS_LOGGED_IN ? MoneyHelper.FormatAbsoluteWithoutUnit(ClientConfig.UserInfo.CASH) : string.Empty;
        }

        public void UpdateVipLevel()
        {
            // VIP 3 is shown as "VIP 3".
            txtVip.text = ClientConfig.UserInfo.IS_LOGGED_IN ? "VIP " + ClientConfig.UserInfo.VIP : string.Empty;
        }

        private void ReModifyHeaderLayout(params object[] param)
        {
            // The button layout switches between guest and player first, then the exchange, agency
            // and Welvato buttons follow their flags, and finally the header texts are redrawn.
            LobbyButtonManager.Instance.ModifyLayoutButton(ClientConfig.UserInfo.IS_LOGGED_IN);
            LobbyButtonManager.Instance.DynamicEnableButton(ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE, ClientConfig.UserInfo.IS_ACTIVE_AGENCY, ClientConfig.UserInfo.IS_ACTIVE_WELVATO);
            UpdateHeaderUserInfor();
        }

        private void UpdateCashAfterReceive(params object[] param)
        {
            // The update's parameters are ignored; cash is read from ClientConfig.UserInfo, which
            // must already hold the new value.
            UpdateUserMoney();
        }

        private void UpdateVipIconBottom(params object[] param)
        {
            UpdateVipLevel();
        }

        public void OpenSettingPanel()
        {
            SettingController.Instance.OpenPanel();
        }

        public void ShowChargingBoxAndOpenExchangeTab()
        {
            ChargingBoxInitializer.Instance.ShowPopupAndOpenExchange();
        }

        public void ShowAccountBoxAndOpenSecureTab()
        {
            AccountBoxInitializer.Instance.ShowPopupAndOpenSecureTab();
        }

        #endregion

        #region LOGIN

        public void BtnOpenLoginClicked()
        {
            // Only one form is active at a time, and the close button serves both.
            _registerScript.gameObject.SetActive(false);
            _loginScript.gameObject.SetActive(true);
            btnCloseForm.gameObject.SetActive(true);
            _loginScript.ShowPopup(true);
        }

        /// <summary>
        /// The register form asks for its captcha when it opens.
        /// </summary>
        public void BtnOpenRegisterClicked()
        {
            _loginScript.gameObject.SetActive(false);
            _registerScript.gameObject.SetActive(true);
            btnCloseForm.gameObject.SetActive(true);
            RequestRefreshCaptchaClicked();
        }

        private void HideForms()
        {
            _loginScript.ShowPopup(false);
            _loginScript.gameObject.SetActive(false);
            _registerScript.gameObject.SetActive(false);
            btnCloseForm.gameObject.SetActive(false);
        }

        public void BtnLoginFBClicked()
        {
            LoginFBClick();
        }

        /// <summary>
        /// Signs in with Facebook, then logs in with the Facebook profile.
        /// </summary>
        public void LoginFBClick()
        {
            DialogExViewScript.Instance.ShowLoading(true);
            // The callback's result is not inspected; IsLoggedIn alone decides, and a cancel or
            // failure just clears the loading indicator.
            FacebookHelper.Instance.LoginFB(result =>
            {
                if (!FacebookHelper.Instance.IsLoggedIn)
                {
                    DialogExViewScript.Instance.ShowLoading(false);
                    return;
                }
                FacebookHelper.Instance.API("/me?fields=id,name,first_name,last_name", HttpMethod.GET, graph =>
                {
                    JSONNode profile = JSON.Parse(graph.RawResult);
                    string id = profile["id"];
                    // The arguments go in this order: id, full name, first name, last name and a
                    // 200×200 picture URL built from the id. Loading stays on until OnLoginSuccess
                    // or ShowErrorDialog clears it.
                    Controller.OnHandleUIEvent("Request_LoginFacebookATH5", id, (string)profile["name"], (string)profile["first_name"],
                        (string)profile["last_name"], "https://graph.facebook.com/" + id + "/picture?width=200&height=200");
                });
            });
        }

        public void RequestLoginClicked(string username, string password, ClientConfig.UserInfo.LoginType loginType)
        {
            // The loading indicator started here is cleared by OnLoginSuccess or ShowErrorDialog.
            DialogExViewScript.Instance.ShowLoading(true);
            Controller.OnHandleUIEvent("Request_LoginATH0", username, password, loginType);
        }

        public void RequestRegisterClicked(string username, string password, string captcha)
        {
            // Unlike login, registering shows no loading indicator.
            Controller.OnHandleUIEvent("Request_RegisterATH1", username, password, captcha);
        }

        public void RequestRefreshCaptchaClicked()
        {
            Controller.OnHandleUIEvent("Request_GetCaptchaATH6");
        }

        public void RequestLogoutClicked()
        {
            ClearInforAndLogout();
        }

        /// <summary>
        /// Closes what is open, tells the server and forgets the player.
        /// </summary>
        public void ClearInforAndLogout()
        {
            // Popups subscribed to this topic, such as the chat, close first. ClearUserInfo must
            // run before ReModifyHeaderLayout, which reads IS_LOGGED_IN to draw the guest layout.
            EventManager.Instance.RaiseEventInTopic(EventManager.CLOSE_FEATURE_POPUP);
            Controller.OnHandleUIEvent("Request_LogoutATH2");
            ClientConfig.UserInfo.ClearUserInfo();
            ReModifyHeaderLayout();
        }

        /// <summary>
        /// A player without a nickname picks one in the dog-racing scene first, as after the login
        /// scene.
        /// </summary>
        private void OnLoginSuccess(params object[] param)
        {
            if (string.IsNullOrEmpty(ClientConfig.UserInfo.DISPLAY_NAME))
            {
                // The scene changes here, so the loading indicator and the open form are left as
                // they are.
                LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_DUACHO, TagAssetBundle.SceneName.DOG_RACING_SCENE, null, 0.2f);
                return;
            }
            DialogExViewScript.Instance.ShowLoading(false);
            HideForms();
            ReModifyHeaderLayout();
            // The same event request RequestGetSceneData makes for a player who is already logged
            // in.
            Controller.OnHandleUIEvent("Request_EVN1");
        }

        private void OnRegisterSuccess(params object[] param)
        {
            // param[1] and param[2] must be the username and password strings; param[0] is not
            // read here.
            RequestLoginClicked((string)param[1], (string)param[2], ClientConfig.UserInfo.LoginType.GAME);
        }

        private void OnRegisterFBSuccess(params object[] param)
        {
            // param[0] and param[1] are the Facebook account's username and password strings.
            RequestLoginClicked((string)param[0], (string)param[1], ClientConfig.UserInfo.LoginType.FACEBOOK);
        }

        private void ShowCaptchaImage(params object[] param)
        {
            _registerScript.ShowCaptchaImage((string)param[0]);
        }

        #endregion

        #region SERVER

        private void ShowErrorDialog(params object[] param)
        {
            DialogExViewScript.Instance.ShowLoading(false);
            string message = (string)param[0];
            // An empty or null message only hides the loading indicator, with no dialog.
            if (!string.IsNullOrEmpty(message))
            {
                DialogExViewScript.Instance.ShowDialog(message);
            }
        }

        private void OnConnectedSuccess(params object[] param)
        {
            DialogExViewScript.Instance.ShowLoading(false);
            // Called with no arguments, so param is an empty array.
            RequestGetSceneData();
        }

        private void RequestGetSceneData(params object[] param)
        {
            ReModifyHeaderLayout();
            Controller.OnHandleUIEvent("Request_GetListGameATH8");
            // Guests get the game list but no event popups.
            if (ClientConfig.UserInfo.IS_LOGGED_IN)
            {
                Controller.OnHandleUIEvent("Request_EVN1");
            }
        }

        /// <summary>
        /// Keeps each game's blinds for the mini-games and shows a button for each game.
        /// </summary>
        private void DisplayListGame(params object[] param)
        {
            // Destroy takes effect at the end of the frame, so each list reply replaces every
            // button at once rather than adding to them.
            foreach (Transform child in gameList)
            {
                Destroy(child.gameObject);
            }
            // Every element must be a GameConfig, because the foreach casts each object and any
            // other type throws InvalidCastException.
            foreach (GameProtocol.ATH.GameConfig game in param)
            {
                // The indexer overwrites, so a GameId that appears twice keeps its last config.
                ButtonMiniGameScript.DicGameConfig[game.GameId] = game;
                GameObject button = Instantiate(btnGameTemplate.gameObject, gameList);
                button.name = "btnGame" + game.GameId;
                button.GetComponentInChildren<Text>().text = game.GameId;
                button.SetActive(true);
                // Each button's click handler captures its own gameId.
                string gameId = game.GameId;
                button.GetComponent<UIButton>().onClick.AddListener(() => OpenGame(gameId));
            }
        }

        private void OpenGame(string gameId)
        {
            // A guest who taps a game gets the login form instead.
            if (!ClientConfig.UserInfo.IS_LOGGED_IN)
            {
                BtnOpenLoginClicked();
                return;
            }
            // MINI_POKER and CAO_THAP open panels through ButtonMiniGameScript, and the other
            // three load their own scenes; an id not listed here does nothing.
            switch (gameId)
            {
                case "MINI_POKER":
                    ButtonMiniGameScript.Instance.BtnMiniPokerClicked();
                    break;
                case "CAO_THAP":
                    ButtonMiniGameScript.Instance.BtnCaoThapClicked();
                    break;
                case "SLOT5":
                    LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_POKEMON, TagAssetBundle.SceneName.POKEMON_SCENE, null, 0.2f);
                    break;
                case "SLOT3":
                    LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_ANGRYBIRD, TagAssetBundle.SceneName.ANGRYBIRD_SCENE, null, 0.2f);
                    break;
                case "BSF":
                    LoadAssetBundle.LoadScene(TagAssetBundle.Tag_Scene.TAG_SCENE_TAIXIU, TagAssetBundle.SceneName.TAIXIU_SCENE, null, 0.2f);
                    break;
            }
        }

        private void DisplayPopupEVN1(params object[] param)
        {
            // The cast succeeds only if the controller passed a Popup[] as the whole argument
            // list, since it checks the params array's runtime type.
            EventViewScript.Instance.ShowPopups((Popup[])param);
        }

        private void OnLoginOnOtherDeviceATH0(params object[] param)
        {
            // These are the logout steps without the ATH2 request, followed by the server's
            // message.
            EventManager.Instance.RaiseEventInTopic(EventManager.CLOSE_FEATURE_POPUP);
            ClientConfig.UserInfo.ClearUserInfo();
            ReModifyHeaderLayout();
            ShowErrorDialog(param);
        }

        private void OnGetBroadCastMSG2(params object[] param)
        {
            // param must be a string[] passed as the whole argument list; ["a", "b"] is shown as
            // "a   b".
            txtBroadcast.text = string.Join("   ", (string[])param);
        }

        #endregion

        #region OVERRIDE_CORE_BASE

        protected override void OpenReconnecting(params object[] parameters)
        {
            base.OpenReconnecting(parameters);
            // The loading indicator covers the screen while reconnecting, and HideReconnecting
            // removes it.
            DialogExViewScript.Instance.ShowLoading(true);
        }

        protected override void HideReconnecting(params object[] parameters)
        {
            base.HideReconnecting(parameters);
            DialogExViewScript.Instance.ShowLoading(false);
        }

        protected override void OpenRetryPopup(params object[] parameters)
        {
            base.OpenRetryPopup(parameters);
            // The loading indicator is cleared so the retry popup can be seen.
            DialogExViewScript.Instance.ShowLoading(false);
            // The retry starts the network again at once.
            Network.Network.StartNetwork();
        }

        #endregion
    }
}
