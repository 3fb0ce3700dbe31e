/*
 * Runs the charging popup, a set of tab buttons that each show one container. Clicks here, and
 * calls made by child views through the static Instance, become named requests sent through
 * Controller.OnHandleUIEvent. Server replies come back through the handlers registered in
 * InitGameScriptInStart, which pass them on to the payment, exchange or agency views. Showing the
 * popup tweens the container in and then runs a caller's callback or loads the payment categories.
 * Hiding tweens it out, resets to the payment tab and destroys the popup. A Google billing request
 * is resent every three seconds until a billing response arrives.
 */
using Base.Utils;
using CoUp.View;
using CoreBase;
using DG.Tweening;
using GameProtocol.PAY;
using View.DialogEx;
using AssetBundles;
using AppConfig;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using UnityEngine.Events;

namespace BrareVo.Home.ChargingBox
{
    public class ChargingBoxViewScript : PopupScript
    {
        /// <summary>
        /// Byte codes for payment categories; the exchange view compares the category bytes sent by
        /// the server against TELCO and ITEM, and BtnTabPaymentClicked builds its default list from
        /// GOOGLE.
        /// </summary>
        public enum PayDefine : byte
        {
            TELCO = 0x00, 
            APPLE = 0x01, 
            GOOGLE = 0x02, 
            SMS = 0x03, 
            GIFT_CODE = 0x04, 
            ITEM = 0x05, 
        }

        /// <summary>
        /// Each member reuses a PayDefine value, so casting either enum to byte gives the same
        /// code; ITEM has no counterpart in this enum.
        /// </summary>
        public enum PayMethods : byte { PAYMENT = PayDefine.TELCO, SMS = PayDefine.SMS, IAP_GOOGLE = PayDefine.GOOGLE, IAP_APPLE = PayDefine.APPLE, GIFTCODE = PayDefine.GIFT_CODE }

        /// <summary>
        /// Set only by the first popup to wake and cleared when that popup is destroyed. Other
        /// scripts null-check it before forwarding requests.
        /// </summary>
        public static ChargingBoxViewScript Instance;

       

        [Header("References")]
        public PaymentViewScript _payment;

        [Header("UI")]
        [SerializeField]
        GameObject bgHide;
        [SerializeField]
        private Transform container;
 
        [SerializeField]
        public Sprite sprTabActive;
        [SerializeField]
        public Sprite sprTabInactive;
        [SerializeField]
        private RewardedVideo btnFreeCoin;

        
        [Header("Tab Buttons")]
        [SerializeField]
        private Button BtnTabPayment;
        [SerializeField]
        private Button BtnTabExchange;
        [SerializeField]
        private Button BtnTabAgency;
        [SerializeField]
        private Button BtnTabAgencyTransfer;
        [SerializeField]
        private Button BtnTabTransfer;
        [SerializeField]
        private Button BtnClose;

        [Header("Tab Container")]
        [SerializeField]
        private GameObject goTabPayment;
        [SerializeField]
        private GameObject goTabExchange;
        [SerializeField]
        private GameObject goTabAgencyTransfer;
        [SerializeField]
        private GameObject goTabAgency;
        [SerializeField]
        private GameObject goTabTransfer;

        /// <summary>
        /// Maps each tab button to the container it shows; it is rebuilt in InitLogicData, and its
        /// keys drive both the per-tab switching listeners and the selection loop in OnTabClicked.
        /// </summary>
        private Dictionary<Button, GameObject> listTabs = new Dictionary<Button, GameObject>();
        /// <summary>
        /// Duration in seconds of every fade and scale tween in ShowPopup, for both showing and
        /// hiding.
        /// </summary>
        float TIME_SHOW_UP = 0.3f;

        protected override Interface.IController CreateController()
        {
            // Builds the controller for this popup, handing it this view.
            return new ChargingBoxController(this);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();

            // Clears the static reference only when it points at this popup, so destroying a
            // second instance never unpublishes the first one.
            if (Instance == this)
            {
                Instance = null;
            }

            // Undoes the topic subscription made at the end of InitGameScriptInStart.
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            if (Instance == null)
            {
                Instance = this;
            }
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            InitLogicData();
            AddButtonListeners();

            // Each handler below receives its reply as an object array; the casts inside each one
            // fix the order and types the sender must use, and a mismatched type throws
            // InvalidCastException.
            RegisterUpdateEvent(this.ShowErrorDialog);
            RegisterUpdateEvent(this.ShowMessageAndUpdatePhone);
            RegisterUpdateEvent(this.Payment_ShowListCate);
            RegisterUpdateEvent(this.Payment_ShowListTelcom);
            RegisterUpdateEvent(this.Payment_UpdateCashAfterCharging);
            RegisterUpdateEvent(this.Payment_ShowCaptchaImage);
            RegisterUpdateEvent(this.Payment_ShowListIapGoogle);
            RegisterUpdateEvent(this.Payment_ShowListIapApple);
            RegisterUpdateEvent(this.Sms_ShowListPackages);
            RegisterUpdateEvent(this.BillingResponseHandler);
            RegisterUpdateEvent(this.Exchange_ShowListCate);
            RegisterUpdateEvent(this.Exchange_ShowListTelcom);
            RegisterUpdateEvent(this.Exchange_ShowListExchangeItems);
            RegisterUpdateEvent(this.Agency_ShowListAgency);

            // Any publisher of CLOSE_FEATURE_POPUP closes this popup with the same hide animation
            // as the close button.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        private void InitLogicData()
        {
            // Must be filled before AddButtonListeners, which attaches one click listener per key.
            listTabs = new Dictionary<Button, GameObject>();
            // Dictionary.Add throws on a null key or a repeated one, so all five tab buttons must
            // be assigned and distinct.
            listTabs.Add(BtnTabPayment, goTabPayment);
            listTabs.Add(BtnTabExchange, goTabExchange);
            listTabs.Add(BtnTabAgency, goTabAgency);
            listTabs.Add(BtnTabAgencyTransfer, goTabAgencyTransfer);
            listTabs.Add(BtnTabTransfer, goTabTransfer);
           
        }

        private void AddButtonListeners()
        {
            // Unity's bool conversion is false for unassigned or destroyed objects, so a missing
            // button is skipped instead of throwing.
            if (BtnClose)
            {
                BtnClose.onClick.AddListener(BtnCloseClicked);
            }

            if (BtnTabPayment)
            {
                BtnTabPayment.onClick.AddListener(BtnTabPaymentClicked);
            }

            if (BtnTabExchange)
            {
                BtnTabExchange.onClick.AddListener(BtnExchangeClicked);
            }

            if (BtnTabAgency)
            {
                BtnTabAgency.onClick.AddListener(BtnTabAgencyClicked);
            }

            if (BtnTabAgencyTransfer)
            {
                // The agency-transfer tab sends the same agency list request as the agency tab;
                // Agency_ShowListAgency fills both containers from one reply.
                BtnTabAgencyTransfer.onClick.AddListener(BtnTabAgencyClicked);
            }

            // The free-coin button plays a rewarded video; a video watched to the end claims the coins.
            if (btnFreeCoin)
            {
                // The UIButton must sit on the same object as the RewardedVideo component,
                // otherwise GetComponent returns null and this line throws.
                btnFreeCoin.GetComponent<UIButton>().onClick.AddListener(btnFreeCoin.ShowRewardedAds);
                // The watched count is ignored; each finished video sends exactly one free-coin
                // request.
                btnFreeCoin.videoWatchedEvent.AddListener(count => RequestGetFreeCoin());
            }
 
            // These switching listeners are added after the request listeners above, and
            // UnityEvent runs listeners in the order they were added, so a click sends its request
            // first and then switches the visible container.
            foreach (var button in listTabs.Keys)
            {
                // The lambda captures the foreach variable, which since C# 5 is a fresh variable
                // per iteration, so each listener passes its own button.
                button.onClick.AddListener(() =>
                {
                    OnTabClicked(button);
                });
            }
        }

        /// <summary>
        /// Shows only the clicked button's container with the active sprite; every other tab gets
        /// the inactive sprite and a hidden container. Each key needs an Image component.
        /// </summary>
        private void OnTabClicked(Button button)
        {
            foreach (var btn in listTabs.Keys)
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

        public void BtnCloseClicked()
        {
            this.ShowPopup(false);
        }

        /// <summary>
        /// Fills the payment view from a fixed local list rather than sending a request, unlike the
        /// exchange and agency tabs.
        /// </summary>
        public void BtnTabPaymentClicked()
        {
            // The default category list holds only PayDefine.GOOGLE.
            byte[] defaultCates = new byte[] { (byte)PayDefine.GOOGLE };
            _payment.ShowActiveCates(defaultCates);
        }

        public void BtnExchangeClicked()
        {
            // Sends the category request with the byte argument 1.
            Controller.OnHandleUIEvent("Request_GetCateChargingPAY0", (byte)1);
        }

        public void BtnTabAgencyClicked()
        {
            Controller.OnHandleUIEvent("Request_GetListAgencyACC8");
        }

        /// <summary>
        /// This tab sends no request of its own; it only switches to the transfer container, and
        /// ShowPopupAndOpenTransfer uses it as its show callback.
        /// </summary>
        public void BtnTabTransferClicked()
        {
            OnTabClicked(BtnTabTransfer);
        }

        public void RequestGetListIAPPackage(PayDefine type)
        {
            Controller.OnHandleUIEvent("Request_GetListIAPPackagePAY1", type);
        }

        public void RequestChargingCardTelcom(string telcomBranch, string cardNum, string cardSerial)
        {
            Controller.OnHandleUIEvent("Request_ChargingCardTelcomPAY2", telcomBranch, cardNum, cardSerial);
        }

        public void RequestAppleBilling(string receipt)
        {
            Controller.OnHandleUIEvent("Request_AppleBillingPAY3", receipt);
        }

        /// <summary>
        /// Handle of the running Google billing retry loop, or null when none is running.
        /// </summary>
        Coroutine coroutineRequestBilling;
        /// <summary>
        /// Set by BillingResponseHandler; IEGoogleBilling checks it before each resend.
        /// </summary>
        bool isResponseBilling = false;
        public void RequestGoogleBilling(string purchaseData, string signature)
        {
            // Stops any earlier retry loop first, so only the latest purchase data and signature
            // keep being resent.
            if (coroutineRequestBilling != null)
            {
                StopCoroutine(coroutineRequestBilling);
            }
            coroutineRequestBilling = StartCoroutine(IEGoogleBilling(purchaseData, signature));
        }

        IEnumerator IEGoogleBilling(string purchaseData, string signature)
        {
            // Cleared at the start so that a flag left true by an earlier response does not end
            // this loop before its first request.
            isResponseBilling = false;
            while (!isResponseBilling)
            {
                Debug.Log("request google billing...");
                Controller.OnHandleUIEvent("Request_GoogleBillingPAY4", purchaseData, signature);
                // Waits three seconds between sends. For example, a reply after 7 s means requests
                // were sent at 0, 3 and 6 s.
                yield return new WaitForSeconds(3);
            }


        }

        /// <summary>
        /// Runs on any billing reply. Raising the flag and stopping the coroutine both end the
        /// retry loop, and clearing the handle lets the next RequestGoogleBilling start fresh.
        /// </summary>
        void BillingResponseHandler(params object[] param)
        {
            isResponseBilling = true;
            if (coroutineRequestBilling != null)
            {
                StopCoroutine(coroutineRequestBilling);
            }
            coroutineRequestBilling = null;
        }

        public void RequestGetListTelcomPayment()
        {
            // Byte 0 here and byte 1 in RequestGetListTelcomExchange are the only difference
            // between the two telecom list requests.
            Controller.OnHandleUIEvent("Request_GetListTelcomPAY5", (byte)0);
        }

        public void RequestGetListTelcomExchange()
        {
            Controller.OnHandleUIEvent("Request_GetListTelcomPAY5", (byte)1);
        }

        public void RequestGetListSMSPackage()
        {
            Controller.OnHandleUIEvent("Request_GetListSMSPackagePAY6");
        }

        public void RequestGiveCash(long receiverId, long money, string note, int otp)
        {
            Controller.OnHandleUIEvent("Request_GiveCashACC5", receiverId, money, note, otp);
        }

        public void RequestChargingGiftcode(string giftcode, string captcha)
        {
            Controller.OnHandleUIEvent("Request_ChargingGiftcodeACC9", giftcode, captcha);
        }

        public void RequestRefreshCaptchaClicked()
        {
            Controller.OnHandleUIEvent("Request_GetCaptchaATH6");
        }

        public void RequestGetOtpClicked()
        {
            Controller.OnHandleUIEvent("Request_GetOtpACC6", string.Empty);
        }

        public void RequestGetListExchangeItem()
        {
            Controller.OnHandleUIEvent("Request_GetListExchangeItemCOU0");
        }

        public void RequestExchangeCashout(string itemId, string telcoId, int money)
        {
            Controller.OnHandleUIEvent("Request_ExchangeCashoutCOU1", itemId, telcoId, money);
        }

        public void RequestGetFreeCoin()
        {
            // Sends the Google billing request once, with FREE_COIN as both purchase data and
            // signature; it does not go through the retry loop in RequestGoogleBilling.
            Controller.OnHandleUIEvent("Request_GoogleBillingPAY4", "FREE_COIN", "FREE_COIN");
        }

        #region ========== all kind of updates ==========
        /// <summary>
        /// On show, the container starts at 1.5x scale and zero alpha and tweens to full size and
        /// opacity over TIME_SHOW_UP. When the scale tween completes, it runs the caller's
        /// callback, or BtnTabPaymentClicked when there is none. On hide, the reverse tweens run
        /// and their completion tears the popup down.
        /// </summary>
        public void ShowPopup(bool isShow, UnityAction OnShowPopupDone = null)
        {
            if (isShow)
            {
                bgHide.gameObject.SetActive(true);
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0;
                container.GetComponent<CanvasGroup>().DOFade(1, TIME_SHOW_UP);
                container.transform.DOScale(Vector3.one, TIME_SHOW_UP).OnComplete(() =>
                {
                    if (OnShowPopupDone != null)
                    {
                        OnShowPopupDone.Invoke();
                        OnShowPopupDone = null;
                    }
                    else
                    {
                        this.BtnTabPaymentClicked();
                    }

                }); ;
            }
            else
            {
                // Fades out while scaling back up to 1.5x, mirroring the show tween.
                container.GetComponent<CanvasGroup>().DOFade(0, TIME_SHOW_UP);
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), TIME_SHOW_UP).OnComplete(() =>
                {
                    // Hides the backdrop and reselects the payment tab before destroying the
                    // popup's GameObject.
                    container.transform.localScale = Vector3.zero;
                    bgHide.gameObject.SetActive(false);
                    OnTabClicked(BtnTabPayment);

                    Destroy(this.gameObject);
                });
                // Sent immediately, not in the completion callback, so controller data is cleared
                // while the hide tween is still playing.
                Controller.OnHandleUIEvent("ClearControllerData");
            }
        }

        public void ShowPopupAndOpenExchange()
        {
            // The callback replaces the default payment request: after the show tween it selects
            // the exchange tab and requests its categories.
            ShowPopup(true, () =>
            {
                OnTabClicked(BtnTabExchange);
                BtnExchangeClicked();
            });
        }

        public void ShowPopupAndOpenAgency()
        {
            ShowPopup(true, () =>
            {
                OnTabClicked(BtnTabAgency);
                BtnTabAgencyClicked();
            });
        }

        public void ShowPopupAndOpenTransfer()
        {
            ShowPopup(true, BtnTabTransferClicked);
        }

        private void ShowLoading(bool isShow)
        {
            // Every dialog and loading call in this script goes through the shared
            // DialogExViewScript.Instance, not through anything on this popup.
            DialogExViewScript.Instance.ShowLoading(isShow);
        }

        private void ShowErrorDialog(params object[] param)
        {
            // param[0] must be a string; a null or empty message only hides the loading indicator
            // and shows no dialog.
            string errorMessage = (string)param[0];
            ShowLoading(false);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                DialogExViewScript.Instance.ShowDialog(
                    errorMessage,
                    null,
                    "popup_tittle_thongbao",
                    "popup_ok_dongy");
            }
        }

        private void ShowMessageAndUpdatePhone(params object[] param)
        {
            string errorMessage = (string)param[0];
           
            ShowLoading(false);
            // Always shows the confirm popup, even for an empty message; confirming opens the
            // secure tab of the account box, and cancelling does nothing.
            DialogExViewScript.Instance.ShowFullPopup(
                errorMessage,
                () =>
                {
                    AccountBox.AccountBoxInitializer.Instance.ShowPopupAndOpenSecureTab();
                },
                null,
                "popup_tittle_thongbao",
                "popup_ok_dongy",
                "popup_cancel_huy");
        }
        #endregion

        #region UPDATE FROM PAYMENT
        /// <summary>
        /// server gửi về danh sách loại thanh toán được active.
        /// param[0] byte[]
        /// </summary>
        /// <param name="param"></param>
        private void Payment_ShowListCate(params object[] param)
        {
            byte[] cates = (byte[])param[0];
            _payment.ShowActiveCates(cates);
        }

        /// <summary>
        /// server gửi về danh sách nhà mạng và tiền rate.
        /// param[0] TelcoDetail[]
        /// param[1] long[]
        /// param[2] float
        /// </summary>
        /// <param name="param"></param>
        private void Payment_ShowListTelcom(params object[] param)
        {
            TelcoDetail[] listTelcom = (TelcoDetail[])param[0];
            long[] kindOfCharging = (long[])param[1];
            // param[2] must be a boxed float; unboxing a boxed double here throws
            // InvalidCastException.
            float rate = (float)param[2];

            _payment.ShowListTelcom(listTelcom, kindOfCharging, rate);
            
        }

        private void Payment_UpdateCashAfterCharging(params object[] param)
        {
            long money = (long)param[0];
            // Expects param[0] as a long and param[1] as a string; a non-empty message is shown
            // before the other screens are refreshed.
            string message = (string)param[1];

            if (!string.IsNullOrEmpty(message))
            {
                DialogExViewScript.Instance.ShowDialog(
                    message,
                    null,
                    "popup_tittle_thongbao",
                    "popup_ok_dongy");
            }

            // Unity's bool conversion skips screens that are not open or were destroyed, so each
            // refresh runs only where its screen exists.
            if (Home.View.HomeScript.Instance)
            {
                Home.View.HomeScript.Instance.UpdateUserMoney(-1);
                Home.View.HomeScript.Instance.UpdateVipLevel();
            }
              
            if (Home.AccountBox.AccountBoxViewScript.Instance)
            {
                Home.AccountBox.AccountBoxViewScript.Instance.BtnTabProfileClicked();
            }
        }

        private void Payment_ShowCaptchaImage(params object[] param)
        {
            string link = (string)param[0];
            _payment.ShowCaptchaImage(link);


        }

        private void Payment_ShowListIapGoogle(params object[] param)
        {
            Product[] listProduct = (Product[])param[0];
            _payment.ShowListIapGoogle(listProduct);
        }

        private void Payment_ShowListIapApple(params object[] param)
        {
            Product[] listProduct = (Product[])param[0];
            _payment.ShowListIapApple(listProduct);
        }

        private void Sms_ShowListPackages(params object[] param)
        {
            SmsPackage[] smsPackages = (SmsPackage[])param[0];
            SmsDetail[] smsDetails = (SmsDetail[])param[1];

            _payment.ShowListSmsPackage(smsPackages, smsDetails);
        }
        #endregion

        #region UPDATE FROM EXCHANGE AND AGENCY
        /// <summary>
        /// Each tab's view is on its tab container.
        /// </summary>
        private void Exchange_ShowListCate(params object[] param)
        {
            byte[] cates = (byte[])param[0];
            // Looks up ExchangeViewScript on the tab container on every reply, so that component
            // must sit on goTabExchange itself.
            goTabExchange.GetComponent<ExchangeViewScript>().ShowActiveCates(cates);
        }

        private void Exchange_ShowListTelcom(params object[] param)
        {
            TelcoDetail[] listTelcom = (TelcoDetail[])param[0];
            long[] kindOfCashout = (long[])param[1];
            float rate = (float)param[2];
            goTabExchange.GetComponent<ExchangeViewScript>().ShowListTelcom(listTelcom, kindOfCashout, rate);
        }

        private void Exchange_ShowListExchangeItems(params object[] param)
        {
            GameProtocol.COU.ItemCashout[] items = (GameProtocol.COU.ItemCashout[])param[0];
            goTabExchange.GetComponent<ExchangeViewScript>().ShowListExchangeItems(items);
        }

        private void Agency_ShowListAgency(params object[] param)
        {
            GameProtocol.ACC.Distributor[] distributors = (GameProtocol.ACC.Distributor[])param[0];
            // One distributor list feeds both the agency tab and the agency-transfer tab, which is
            // why both tab buttons send the same request.
            goTabAgency.GetComponent<AgencyViewScript>().ShowListAgency(distributors);
            goTabAgencyTransfer.GetComponent<AgencyTransferViewScript>().ShowListAgency(distributors);
        }
        #endregion
        
    }
}
