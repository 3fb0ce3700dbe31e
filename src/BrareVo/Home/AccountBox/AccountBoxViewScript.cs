/*
 * Runs the account popup, a window with tabs. Its tab buttons either switch panels directly or
 * send named requests to its controller. Its registered update handlers receive the controller's
 * replies as object arrays and pass the fields on to the profile, secure, VIP, safebox and history
 * panels, which call back through the static Instance. Opening animates in and then opens the
 * profile tab, unless a caller supplied its own first step. Closing animates out, tells the
 * controller to clear its data and destroys the whole object, which clears Instance and drops the
 * close-event subscription. Most reply handlers also hide the shared loading indicator.
 */
using Base.Utils;
using CoreBase;
using DG.Tweening;
using GameProtocol.ACC;
using BrareVo.Home.View;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;
using View.DialogEx;
using View.GamePlay.DuaCho;

namespace BrareVo.Home.AccountBox
{
    public class AccountBoxViewScript : PopupScript
    {
        /// <summary>
        /// Set only when empty in Awake and cleared when that popup is destroyed, so a second copy
        /// created while one is alive never replaces or clears it.
        /// </summary>
        public static AccountBoxViewScript Instance;

        [Header("References")]
        public ProfileViewScript _profile;
        public SecureViewScript _secure;
        public VipViewScript _vip;
        public SafeboxViewScript _safebox;
        public HistoryViewScript _history;

        [Header("Sub Popup")]
        public ChangeAvatarScript _changeAvatar;
        public ChangePasswordScript _changePassword;

        [Header("UI")]
        [SerializeField] GameObject bgHide;
        [SerializeField] Transform container;

        [SerializeField] public Sprite sprTabActive;
        [SerializeField] public Sprite sprTabInactive;

        //////////// TAB BUTTONS

        [Header("Tab Buttons")]
        [SerializeField] List<Button> listTabButtons;

        [SerializeField] Button BtnTabProfile;
        [SerializeField] Button BtnTabVIP;
        [SerializeField] Button BtnTabSecure;
        [SerializeField] Button BtnTabSafebox;
        [SerializeField] Button BtnTabHistory;
        [SerializeField] Button BtnClose;

        [Header("Tab Container")]
        [SerializeField] List<GameObject> listTabObject;

        [SerializeField] GameObject goTabProfile;
        [SerializeField] GameObject goTabVIP;
        [SerializeField] GameObject goTabSecure;
        [SerializeField] GameObject goTabSafebox;
        [SerializeField] GameObject goTabHistory;

        /// <summary>
        /// Pairs each tab button with its panel. It is rebuilt in InitLogicData and read by
        /// OnTabClicked, so every tab that OnTabClicked should switch must be added there.
        /// </summary>
        Dictionary<Button, GameObject> listTabs = new Dictionary<Button, GameObject>();

        /// <summary>
        /// Duration in seconds of both the opening and closing fade and scale tweens.
        /// </summary>
        private readonly float TIME_SHOW_UP = 0.3f;

        protected override Interface.IController CreateController()
        {
            return new AccountBoxController(this);
        }

        /// <summary>
        /// Runs when the popup object is destroyed, including by the Destroy at the end of the
        /// close tween. The unsubscribe pairs with the subscribe in InitGameScriptInAwake, so a
        /// destroyed popup no longer reacts to the close event.
        /// </summary>
        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            if (AccountBoxViewScript.Instance == this)
            {
                AccountBoxViewScript.Instance = null;
            }
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            if (Instance == null)
            {
                Instance = this;
            }
            // Raising the close-feature event anywhere runs the same path as the close button.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            // The history tab button is hidden unless the user's exchange flag is on; its panel
            // and listeners are still set up.
            BtnTabHistory.gameObject.SetActive(AppConfig.ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE);

            InitLogicData();
            AddButtonListeners();

            // Each handler receives a reply as an object array. The index and type it casts must
            // match what the controller sends, or the cast throws InvalidCastException.
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(ShowMessageAndUpdatePhone);
            RegisterUpdateEvent(Profile_ShowUserInfor);
            RegisterUpdateEvent(Secure_UpdatePhone);
            RegisterUpdateEvent(Vip_UpdateVipInfor);
            RegisterUpdateEvent(Vip_UpdateVipDetails);
            RegisterUpdateEvent(Safebox_UpdateInfor);
            RegisterUpdateEvent(History_ShowExchangeHistories);
            RegisterUpdateEvent(History_ShowTransferHistories);
            RegisterUpdateEvent(History_ShowChargingHistories);
            RegisterUpdateEvent(Home_UpdateUserInfor);
            RegisterUpdateEvent(Home_UpdateVipInforBottom);
            RegisterUpdateEvent(Home_UpdateUserMoney);
            RegisterUpdateEvent(OnUpdateNicknameSuccess);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if two of these button fields hold the same
        /// Button, so each tab needs its own button.
        /// </summary>
        private void InitLogicData()
        {
            listTabs = new Dictionary<Button, GameObject>();
            listTabs.Add(BtnTabProfile, goTabProfile);
            listTabs.Add(BtnTabVIP, goTabVIP);
            listTabs.Add(BtnTabSecure, goTabSecure);
            listTabs.Add(BtnTabSafebox, goTabSafebox);
            listTabs.Add(BtnTabHistory, goTabHistory);
        }

        private void AddButtonListeners()
        {
            if (BtnClose)
            {
                BtnClose.onClick.AddListener(BtnCloseClicked);
            }

            if (BtnTabProfile)
            {
                BtnTabProfile.onClick.AddListener(BtnTabProfileClicked);
            }

            if (BtnTabVIP)
            {
                BtnTabVIP.onClick.AddListener(BtnTabVIPClicked);
            }

            if (BtnTabSecure)
            {
                BtnTabSecure.onClick.AddListener(BtnTabSecureClicked);
            }

            if (BtnTabSafebox)
            {
                BtnTabSafebox.onClick.AddListener(BtnTabSafeboxClicked);
            }

            if (BtnTabHistory)
            {
                BtnTabHistory.onClick.AddListener(BtnTabHistoryClicked);
            }

            // These listeners are added after the per-tab handlers, so a click first runs that
            // handler and then switches the visible panel. The foreach variable is new on each
            // pass, so each lambda keeps its own button.
            foreach (var button in listTabs.Keys)
            {
                button.onClick.AddListener(() => OnTabClicked(button));
            }
        }

        /// <summary>
        /// Shows exactly one panel: the matching button gets the active sprite and its panel is
        /// enabled, while the rest get the inactive sprite and are disabled. For example, passing
        /// BtnTabSecure leaves only goTabSecure visible, and a button not in listTabs hides every
        /// panel. Every key button needs an Image component.
        /// </summary>
        private void OnTabClicked(Button button)
        {
            foreach (Button btn in listTabs.Keys)
            {
                if (btn == button)
                {
                    btn.GetComponent<Image>().sprite = sprTabActive;
                    listTabs[btn].SetActive(true);
                }
                else
                {
                    btn.GetComponent<Image>().sprite = sprTabInactive;
                    listTabs[btn].SetActive(false);
                }
            }
        }

        //=================================== AUTO CALL BUTTON ==================================

        public void BtnCloseClicked()
        {
            // Also hides both sub-popups so they don't stay open. The popup object itself is
            // destroyed only when the close tween ends.
            ShowPopup(false);
            _changeAvatar.ShowPopup(false);
            _changePassword.ShowPopup(false);
        }

        public void BtnTabProfileClicked()
        {
            // Only sends the request; the panel is filled later by Profile_ShowUserInfor.
            Controller.OnHandleUIEvent("Request_GetUserInforACC0");
        }
        void BtnTabVIPClicked()
        {
            Controller.OnHandleUIEvent("Request_GetListVipACC2");
        }
        public void BtnTabSecureClicked()
        {
            // Switches the tab itself because it is also called from the profile panel's
            // update-phone button and from ShowPopupAndOpenSecureTab, not only by the tab click.
            // The phone comes from the cached user info, so no request is sent.
            OnTabClicked(BtnTabSecure);

            _secure.UpdatePhoneNumber(AppConfig.ClientConfig.UserInfo.PHONE);
        }

        void BtnTabSafeboxClicked()
        {
            _safebox.OpenTab(true);
        }

        void BtnTabHistoryClicked()
        {
            // Loading stays visible until a History_Show handler hides it. Opening the tab selects
            // the first category, which sends its request.
            ShowLoading(true);
            _history.OpenTab(true);
        }

        public void BtnOpenChangeAvatarClicked()
        {
            _changeAvatar.ShowPopup(true);
        }

        public void BtnOpenChangePasswordClicked()
        {
            _changePassword.ShowPopup(true);
        }

        public void ShowPopup(bool isShow, UnityAction OnShowPopupDone = null)
        {
            if (isShow)
            {
                bgHide.gameObject.SetActive(true);
                // Starts at 1.5 times its size and fully transparent, then fades in and shrinks to
                // normal over TIME_SHOW_UP.
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0;
                container.GetComponent<CanvasGroup>().DOFade(1, TIME_SHOW_UP);
                container.transform.DOScale(Vector3.one, TIME_SHOW_UP).OnComplete(() =>
                {
                    // A caller's callback replaces the default profile-tab step. Clearing it
                    // afterwards makes it run once per open.
                    if (OnShowPopupDone != null)
                    {
                        OnShowPopupDone();
                        OnShowPopupDone = null;
                    }
                    else
                    {
                        OnTabClicked(BtnTabProfile);
                        BtnTabProfileClicked();
                    }
                    
                });
            }
            else
            {
                container.GetComponent<CanvasGroup>().DOFade(0, TIME_SHOW_UP);
                // Fades out while growing back to 1.5, then collapses to zero scale, resets to the
                // profile tab and destroys the popup.
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), TIME_SHOW_UP).OnComplete(() =>
                {
                    container.transform.localScale = Vector3.zero;
                    bgHide.gameObject.SetActive(false);
                    OnTabClicked(BtnTabProfile);
                    Destroy(gameObject);
                });
                // Sent at once, before the close tween finishes, so the controller is cleared
                // while the popup is still fading.
                Controller.OnHandleUIEvent("ClearControllerData");
            }
        }

        /// <summary>
        /// Once the show tween finishes, switches to the safebox tab and opens that panel instead
        /// of loading the profile.
        /// </summary>
        public void ShowPopupAndOpenSafebox()
        {
            ShowPopup(true, () =>
            {
                OnTabClicked(BtnTabSafebox);
                BtnTabSafeboxClicked();
            });
        }

        /// <summary>
        /// Same as the safebox variant, but lands on the secure tab with the cached phone number.
        /// </summary>
        public void ShowPopupAndOpenSecureTab()
        {
            ShowPopup(true, () =>
            {
                OnTabClicked(BtnTabSecure);
                BtnTabSecureClicked();
            });
        }

        //=================================== EVENTS ====================================

        //// CHANGE PROFILE
        public void RequestChangeInfor(string nickname, string oldPass, string newPass, string phonenumber, string avatarUrl, int otp)
        {
            // The avatar is stored in the local user info, announced to listeners and shown in the
            // profile panel before the change request is sent, so the new picture appears without
            // waiting for a reply.
            AppConfig.ClientConfig.UserInfo.AVATAR = avatarUrl;
            EventManager.Instance.RaiseEventInTopic(EventManager.AVATAR_CHANGE);
            _profile.UpdateAvatar(avatarUrl);
            Controller.OnHandleUIEvent("Request_ChangeInforACC1", nickname, oldPass, newPass, phonenumber, avatarUrl, otp);
        }

        ////SUBMIT NAP
        public void RequestSubmitDeposit(long cash)
        {
            Controller.OnHandleUIEvent("Request_SubmitDepositACC3", cash);
        }

        ////SUBMIT RUT
        public void RequestSubmitWithdraw(long cash, int otp)
        {
            Controller.OnHandleUIEvent("Request_SubmitWithdrawACC4", cash, otp);
        }

        ////GET OTP
        public void RequestGetOTP(string phonenumber)
        {
            Controller.OnHandleUIEvent("Request_GetOtpACC6", phonenumber);
        }

        ////REQUEST_GET_EXCHANGE_HISTORIES
        public void RequestGetExchangeHistories()
        {
            Controller.OnHandleUIEvent("Request_GetExchageHistoryCOU2");
        }

        ////REQUEST_GET_CHARGING_HISTORIES
        public void RequestGetChargingHistories()
        {
            Controller.OnHandleUIEvent("Request_GetChargingHistoryPAY20");
        }

        ////REQUEST_GET_TRANSFER_HISTORIES
        public void RequestGetTransferHistories()
        {
            Controller.OnHandleUIEvent("Request_GetTransferHistoryACC50");
        }

        void ShowErrorDialog(object[] param)
        {
            // param[0] is the error text. Loading is hidden even when the text is empty, and only
            // non-empty text opens a dialog.
            string err = (string)param[0];
            ShowLoading(false);
            if (!string.IsNullOrEmpty(err))
            {
                DialogExViewScript.Instance.ShowDialog(err, null, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl);
            }
        }

        void ShowMessageAndUpdatePhone(object[] param)
        {
            ShowLoading(false);
            // Confirming the dialog switches to the secure tab.
            DialogExViewScript.Instance.ShowFullPopup((string)param[0], () =>
            {
                OnTabClicked(BtnTabSecure);
            }, null, "popup_tittle_thongbao", "popup_ok_dongy", "popup_cancel_huy");
        }

        void Profile_ShowUserInfor(object[] param)
        {
            ShowLoading(false);
            // Expects six entries in this order: user id (long), username, nickname, money (long),
            // phone and avatar URL.
            long userId = (long)param[0];
            string username = (string)param[1];
            string nickname = (string)param[2];
            long money = (long)param[3];
            string phone = (string)param[4];
            string avatar = (string)param[5];

            _profile.UpdateProfileInfor(userId, username, nickname, money, phone, avatar);
            // Receiving profile data also closes the change-password sub-popup.
            _changePassword.ShowPopup(false);
        }

        //// CAP NHAT HOME VIEW KHI DOI THONG TIN NGUOI DUNG
        void Home_UpdateUserInfor(object[] param)
        {
            ShowLoading(false);
            // The home header is updated only while a home screen exists; otherwise nothing beyond
            // hiding loading happens.
            if (HomeScript.Instance) HomeScript.Instance.UpdateHeaderUserInfor();
        }
        //// CAP NHAT HOME VIEW KHI LAY DUOC THONG TIN VIP
        void Home_UpdateVipInforBottom(object[] param)
        {
            ShowLoading(false);
            if (HomeScript.Instance) HomeScript.Instance.UpdateVipLevel();
        }

        void Home_UpdateUserMoney(object[] param)
        {
            // Passes -1 to the home screen's money update and, unlike most handlers, leaves
            // loading as it is.
            if (HomeScript.Instance) HomeScript.Instance.UpdateUserMoney(-1);
        }

        void OnUpdateNicknameSuccess(object[] param)
        {
            // Acts only while the racing view exists: it closes that view's nickname popup and
            // asks it to enter the game.
            if (RacingDogView.Instance)
            {
                RacingDogView.Instance._changeNickname.ShowPopup(false);
                RacingDogView.Instance.RequestEnterGame();
            }
        }

        void Secure_UpdatePhone(object[] param)
        {
            string phone = (string)param[0];
            _secure.UpdatePhoneNumber(phone);
        }

        void Vip_UpdateVipInfor(object[] param)
        {
            ShowLoading(false);
            // Unboxing needs the exact boxed types: param[0] must be a byte and param[1] an int,
            // or the cast throws.
            byte level = (byte)param[0];
            int score = (int)param[1];
            _vip.UpdateVipInfor(level, score);
        }

        void Vip_UpdateVipDetails(object[] param)
        {
            ShowLoading(false);
            VipDetail[] details = (VipDetail[])param[0];
            _vip.UpdateVipDetails(details);
        }

        void Safebox_UpdateInfor(object[] param)
        {
            string messageResult = (string)param[0];
            ShowLoading(false);
            // The safebox panel reloads whatever the result; a non-empty message is also shown in
            // a dialog.
            _safebox.LoadInfor();
            if (!string.IsNullOrEmpty(messageResult))
            {
                DialogExViewScript.Instance.ShowDialog(messageResult, null, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl);
            }
        }

        /// <summary>
        /// Each of the three history handlers hides loading and passes a typed array from param[0]
        /// to the history panel, which rebuilds that category's rows.
        /// </summary>
        void History_ShowExchangeHistories(object[] param)
        {
            ShowLoading(false);
            GameProtocol.COU.CashoutHistory[] histories = (GameProtocol.COU.CashoutHistory[])param[0];

            _history.ShowExchangeHistories(histories);
        }

        void History_ShowTransferHistories(object[] param)
        {
            ShowLoading(false);
            GiveCashHistory[] histories = (GiveCashHistory[])param[0];

            _history.ShowTransferHistories(histories);
        }

        void History_ShowChargingHistories(object[] param)
        {
            ShowLoading(false);
            GameProtocol.PAY.ChargingHistory[] histories = (GameProtocol.PAY.ChargingHistory[])param[0];

            _history.ShowChargingHistories(histories);
        }

        public void ShowLoading(bool isShow)
        {
            // Forwards to the shared dialog script, so this toggles the global loading indicator.
            DialogExViewScript.Instance.ShowLoading(isShow);
        }

        public void Profile_UpdateProfileMoney(long cash)
        {
            _profile.UpdateProfileMoney(cash);
        }

        // bam nut button shop trong choi va dc mua
        public void IAPBtnClick()
        {
            // Does nothing when no racing view exists.
            if (RacingDogView.Instance)
            {
                RacingDogView.Instance.BtnClickIAP();
            }
        }
    }
}
