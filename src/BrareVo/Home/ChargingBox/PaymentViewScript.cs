/*
 * Drives the charging box's payment screen, where five tab buttons each show one content panel and
 * most tab clicks ask ChargingBoxViewScript.Instance to fetch that tab's data. The data comes back
 * through the public Show methods, which fill the panels and keep the server arrays that the click
 * handlers read later. ShowActiveCates decides which tabs appear and which one opens first, using
 * a map built in Start, so a call before Start shows no tabs. Card and giftcode forms are checked
 * for blank fields here and then passed to ChargingBoxViewScript. SMS packages open the telco
 * popup, and IAP items go to IAPManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CoUp.View;
using View.DialogEx;
using Co;
using BrareVo.Home.IAP;


namespace BrareVo.Home.ChargingBox
{
    public class PaymentViewScript : MonoBehaviour
    {
        /// <summary>
        /// OnCategoryClicked puts these sprites on each tab button's Image: the active sprite on
        /// the selected tab and the inactive one on all others.
        /// </summary>
        public Sprite sprCateActive;
        public Sprite sprCateInactive;

        #region -Variables Sub Popup
        /// <summary>
        /// OnSmsPackageItemClicked opens this popup so the player can pick the telco an SMS package
        /// is sent through.
        /// </summary>
        [Header("Sub Popup")]
        public SmsSelectTelcoScript _popupSelectTelco;
        #endregion

        #region -Variables Tab Buttons
        /// <summary>
        /// InitLogicData uses the five buttons as dictionary keys, so each must be assigned and
        /// distinct, or Dictionary.Add throws.
        /// </summary>
        [Header("Button Tabs")]
        [SerializeField] Transform TabsHolder;
        [SerializeField] UIButton BtnPaymentTelcom;//The The Chien
        [SerializeField] UIButton BtnSMS;
        [SerializeField] UIButton BtnIAPGoogle;
        [SerializeField] UIButton BtnIAPApple;
        [SerializeField] UIButton BtnGiftCode;
        #endregion

        #region -Containers
        [Header("Tabs Containers")]
        [SerializeField] GameObject goPaymentTelcom;
        [SerializeField] GameObject goSMS;
        [SerializeField] GameObject goIAPGoogle;
        [SerializeField] GameObject goIAPApple;
        [SerializeField] GameObject goGiftCode;

        /// <summary>
        /// There is one label per card denomination. ShowListTelcom fills as many labels as it has
        /// values for and hides the rest.
        /// </summary>
        [Header("Payment Container")]
        [SerializeField] Text[] listKindOfCharging;
        /// <summary>
        /// The options are listed in the same order as cacheListTelcom, so the selected index also
        /// picks the telco id on submit.
        /// </summary>
        [SerializeField] Dropdown dropdownTelcom;
        [SerializeField] InputField inputCardNum;
        [SerializeField] InputField inputCardSerial;
        [SerializeField] UIButton btnSubmitTelcom;

        [Header("Giftcode Container")]
        [SerializeField] InputField inputGiftcode;
        [SerializeField] InputField inputCaptcha;
        [SerializeField] Image imgCaptcha;
        [SerializeField] UIButton btnGetCaptcha;
        [SerializeField] UIButton btnSubmitGiftcode;

        [Header("Sms Container")]
        [SerializeField] Transform smsPackageHolder;

        [Header("IAP Container")]
        [SerializeField] Transform iapGoogleHolder;
        [SerializeField] Transform iapAppleHolder;

        #endregion

        /// <summary>
        /// These arrays are kept from the last Show calls and are read by the submit and item-click
        /// handlers. They stay null until the matching list has arrived.
        /// </summary>
        GameProtocol.PAY.TelcoDetail[] cacheListTelcom;
        GameProtocol.PAY.SmsPackage[] cacheSmsPackages;
        GameProtocol.PAY.SmsDetail[] cacheSmsDetail;

        /// <summary>
        /// Maps a PayMethods id, cast to byte, to its tab button. ShowActiveCates does its lookups
        /// here.
        /// </summary>
        Dictionary<byte, UIButton> DicMappingCateId = new Dictionary<byte, UIButton>();
        /// <summary>
        /// Pairs each tab button with the panel it reveals. Its keys are the full set of tabs that
        /// OnCategoryClicked toggles.
        /// </summary>
        Dictionary<UIButton, GameObject> listCates = new Dictionary<UIButton, GameObject>();
        /// <summary>
        /// InitLogicData runs first so each tab's OnCategoryClicked listener is added before the
        /// request listener from AddButtonListeners. UnityEvent calls runtime listeners in the
        /// order they were added, so a click switches panels first and then sends the request.
        /// </summary>
        private void Start()
        {
            // start init logic data
            InitLogicData();

            //add buttonns listeners
            AddButtonListeners();
        }

        private void InitLogicData()
        {
            DicMappingCateId = new Dictionary<byte, UIButton>();
            DicMappingCateId.Add((byte)(ChargingBoxViewScript.PayMethods.PAYMENT), BtnPaymentTelcom);
            DicMappingCateId.Add((byte)(ChargingBoxViewScript.PayMethods.SMS), BtnSMS);
            DicMappingCateId.Add((byte)(ChargingBoxViewScript.PayMethods.IAP_GOOGLE), BtnIAPGoogle);
            DicMappingCateId.Add((byte)(ChargingBoxViewScript.PayMethods.IAP_APPLE), BtnIAPApple);
            DicMappingCateId.Add((byte)(ChargingBoxViewScript.PayMethods.GIFTCODE), BtnGiftCode);


            listCates = new Dictionary<UIButton, GameObject>();
            listCates.Add(BtnPaymentTelcom, goPaymentTelcom);
            listCates.Add(BtnSMS, goSMS);
            listCates.Add(BtnIAPGoogle, goIAPGoogle);
            listCates.Add(BtnIAPApple, goIAPApple);
            listCates.Add(BtnGiftCode, goGiftCode);

            foreach (UIButton button in listCates.Keys)
            {
                // Each foreach iteration has its own button variable, so each lambda passes its
                // own button.
                button.onClick.AddListener(() => OnCategoryClicked(button));
            }
        }

        /// <summary>
        /// The null checks skip buttons that were not assigned in the Inspector.
        /// </summary>
        private void AddButtonListeners()
        {
            if (BtnPaymentTelcom)
            {
                BtnPaymentTelcom.onClick.AddListener(BtnPaymentTelcomClicked);
            }

            if (BtnSMS)
            {
                BtnSMS.onClick.AddListener(BtnSMSClicked);
            }

            if (BtnGiftCode)
            {
                BtnGiftCode.onClick.AddListener(BtnGiftCodeClicked);
            }

            if (BtnIAPGoogle)
            {
                BtnIAPGoogle.onClick.AddListener(BtnIAPGoogleClicked);
            }
            if (BtnIAPApple)
            {
                BtnIAPApple.onClick.AddListener(BtnIAPAppleClicked);
            }

            if (btnSubmitTelcom)
            {
                btnSubmitTelcom.onClick.AddListener(BtnSubmitTelcomClicked);
            }

            if (btnGetCaptcha)
            {
                btnGetCaptcha.onClick.AddListener(BtnGetCaptchaClicked);
            }

            if (btnSubmitGiftcode)
            {
                btnSubmitGiftcode.onClick.AddListener(BtnSubmitGiftcodeClicked);
            }
        }

        /// <summary>
        /// After this runs, exactly one known tab is active: the clicked one gets the active sprite
        /// and its panel is shown, and every other panel is hidden. Each tab button needs an Image
        /// component.
        /// </summary>
        private void OnCategoryClicked(UIButton button)
        {
            foreach (UIButton item in listCates.Keys)
            {
                if (item == button)
                {
                    item.GetComponent<Image>().sprite = sprCateActive;
                    listCates[item].SetActive(true);
                }
                else
                {
                    item.GetComponent<Image>().sprite = sprCateInactive;
                    listCates[item].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Ids are handled in array order. Each known id shows its tab button and moves it to the
        /// end of its parent, so the tabs appear in the order given. For example, with cates {SMS,
        /// PAYMENT}, SMS is placed first, PAYMENT after it, and SMS opens. Unknown ids are skipped,
        /// and tabs that are not listed are not hidden here.
        /// </summary>
        public void ShowActiveCates(byte[] cates)
        {
            for (int i = 0; i < cates.Length; i++)
            {
                if (DicMappingCateId.ContainsKey(cates[i]))
                {
                    UIButton tabButton = DicMappingCateId[cates[i]];
                    tabButton.gameObject.SetActive(true);
                    tabButton.transform.SetAsLastSibling();
                    // Only index 0 opens. If the first id is unknown, no tab is selected and
                    // nothing is requested. The GIFTCODE case selects its tab but requests no
                    // captcha.
                    if (i == 0)
                    {
                        this.OnCategoryClicked(tabButton);
                        switch (cates[i])
                        {
                            case (byte)(ChargingBoxViewScript.PayMethods.PAYMENT):
                                BtnPaymentTelcomClicked();
                                break;
                            case (byte)(ChargingBoxViewScript.PayMethods.SMS):
                                BtnSMSClicked();
                                break;
                            case (byte)(ChargingBoxViewScript.PayMethods.GIFTCODE):
                                break;
                            case (byte)(ChargingBoxViewScript.PayMethods.IAP_GOOGLE):
                                BtnIAPGoogleClicked();
                                break;
                            case (byte)(ChargingBoxViewScript.PayMethods.IAP_APPLE):
                                BtnIAPAppleClicked();
                                break;
                        }
                    }
                }
            }
            // Sets the tab strip's local y and z to 0 and keeps x.
            TabsHolder.localPosition = new Vector3(TabsHolder.localPosition.x, 0, 0);
        }

        /// <summary>
        /// listTelcom must have at least one entry, because entry 0 sets the caption. Each label
        /// shows a card value and that value times rate, rounded to a whole number. For example, a
        /// 10000 card at rate 1.2 shows 12000.
        /// </summary>
        public void ShowListTelcom(GameProtocol.PAY.TelcoDetail[] listTelcom, long[] listKindOfChargingMoney, float rate)
        {
            cacheListTelcom = listTelcom;

            dropdownTelcom.ClearOptions();
            for (int i = 0; i < listTelcom.Length; i++)
            {
                dropdownTelcom.options.Add(new Dropdown.OptionData(listTelcom[i].TelcoName));
            }
            // Adding to options directly does not refresh the caption, so the caption text is set
            // by hand to match index 0.
            dropdownTelcom.value = 0;
            dropdownTelcom.captionText.text = listTelcom[0].TelcoName;

            for (int i = 0; i < listKindOfCharging.Length; i++)
            {
                if (i < listKindOfChargingMoney.Length)
                {
                    // cardValue * rate is computed in float and then rounded to the nearest whole
                    // number, with halves going to even, before conversion to long.
                    long cardValue = listKindOfChargingMoney[i];
                    listKindOfCharging[i].gameObject.SetActive(true);
                    listKindOfCharging[i].text = string.Format(". Thẻ <color=yellow>{0}</color> = <color=yellow>{1} Kon</color>",
                        Utilites.MoneyHelper.FormatRelativelyWithoutUnit(cardValue),
                        Utilites.MoneyHelper.FormatAbsoluteWithoutUnit((long)Math.Round((cardValue * rate), 0)));
                }

                else
                {
                    listKindOfCharging[i].gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Runs as a coroutine, so imgCaptcha changes when the load finishes, not when this method
        /// returns.
        /// </summary>
        public void ShowCaptchaImage(string captchaUrl)
        {
            StartCoroutine(ImageLoader.LoadCapcha(imgCaptcha, captchaUrl));
        }
        /// <summary>
        /// Keeps both arrays for OnSmsPackageItemClicked, clears the old items, and spawns one item
        /// per package from the prefab of startupPools[3].
        /// </summary>
        public void ShowListSmsPackage(GameProtocol.PAY.SmsPackage[] SmsPackages, GameProtocol.PAY.SmsDetail[] SmsDetail)
        {
            cacheSmsPackages = SmsPackages;
            cacheSmsDetail = SmsDetail;
            if (smsPackageHolder.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so removing children while
                // iterating the Transform is allowed. The old items remain beside the new ones
                // until then.
                foreach (Transform item in smsPackageHolder)
                {
                    Destroy(item.gameObject);
                }
            }

            for (int i = 0; i < SmsPackages.Length; i++)
            {
                GameObject go = ObjectPool.Spawn(ObjectPool.instance.startupPools[3].prefab, smsPackageHolder, Vector3.zero, Quaternion.identity);
                // Position and scale are reset in local space after parenting, so the holder's
                // transform does not leave the item offset or scaled.
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GameProtocol.PAY.SmsPackage smsPackage = SmsPackages[i];
                ChargingPackageItemScript script = go.GetComponent<ChargingPackageItemScript>();
                script.UpdateInfor(smsPackage.PakageId, smsPackage.Price, smsPackage.Cash);
                script.ItemClickHandler = OnSmsPackageItemClicked;
            }
        }

        /// <summary>
        /// Rebuilds the list the same way as the SMS list, then passes the whole product array to
        /// IAPManager.Instance.InitPurchasePackage when an instance exists.
        /// </summary>
        public void ShowListIapGoogle(GameProtocol.PAY.Product[] listIap)
        {
            if (iapGoogleHolder.childCount > 0)
            {
                foreach (Transform item in iapGoogleHolder)
                {
                    Destroy(item.gameObject);
                }
            }

            for (int i = 0; i < listIap.Length; i++)
            {
                GameObject go = ObjectPool.Spawn(ObjectPool.instance.startupPools[3].prefab, iapGoogleHolder, Vector3.zero, Quaternion.identity);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GameProtocol.PAY.Product product = listIap[i];
                ChargingPackageItemScript script = go.GetComponent<ChargingPackageItemScript>();
                script.UpdateInfor(product.PakageId, product.Price, product.Cash);
                script.ItemClickHandler = OnIapProductItemClicked;
            }
            if (IAPManager.Instance)
            {
                IAPManager.Instance.InitPurchasePackage(listIap);
            }
        }

        /// <summary>
        /// Same as ShowListIapGoogle except for the holder and the true passed as
        /// InitPurchasePackage's second argument.
        /// </summary>
        public void ShowListIapApple(GameProtocol.PAY.Product[] listIap)
        {
            if (iapAppleHolder.childCount > 0)
            {
                foreach (Transform item in iapAppleHolder)
                {
                    Destroy(item.gameObject);
                }
            }

            for (int i = 0; i < listIap.Length; i++)
            {
                GameObject go = ObjectPool.Spawn(ObjectPool.instance.startupPools[3].prefab, iapAppleHolder, Vector3.zero, Quaternion.identity);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                GameProtocol.PAY.Product product = listIap[i];
                ChargingPackageItemScript script = go.GetComponent<ChargingPackageItemScript>();
                script.UpdateInfor(product.PakageId, product.Price, product.Cash);
                script.ItemClickHandler = OnIapProductItemClicked;
            }
            if (IAPManager.Instance)
            {
                IAPManager.Instance.InitPurchasePackage(listIap, true);
            }
        }

        //The The Chien
        void BtnPaymentTelcomClicked()
        {
            // The tab handlers only send requests, and the results return through the Show
            // methods. Nothing is sent when ChargingBoxViewScript has no instance.
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListTelcomPayment();
            }
        }
        void BtnSMSClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListSMSPackage();
            }
        }
        /// <summary>
        /// Opening the giftcode tab requests a fresh captcha.
        /// </summary>
        void BtnGiftCodeClicked()
        {
            BtnGetCaptchaClicked();
        }
        void BtnIAPGoogleClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListIAPPackage(ChargingBoxViewScript.PayDefine.GOOGLE);
            }
        }
        void BtnIAPAppleClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestGetListIAPPackage(ChargingBoxViewScript.PayDefine.APPLE);
            }
        }

        /// <summary>
        /// The telco id is read before the inputs are checked, so ShowListTelcom must already have
        /// filled cacheListTelcom. A blank card number is reported first, then a blank serial, and
        /// the request is sent only when both are set. The inputs are not cleared after sending.
        /// </summary>
        void BtnSubmitTelcomClicked()
        {
            string telcomId = cacheListTelcom[dropdownTelcom.value].TelcoId;
            string cardNum = inputCardNum.text.Trim();
            string cardSerial = inputCardSerial.text.Trim();

            string info = string.Empty;
            if (string.IsNullOrEmpty(cardNum))
            {
                info = "Quý khách chưa nhập Mã thẻ";
            }
            else if (string.IsNullOrEmpty(cardSerial))
            {
                info = "Quý khách chưa nhập Số Seri";
            }
            else if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestChargingCardTelcom(telcomId, cardNum, cardSerial);
            }

            // info is set only in the two blank-field cases, so a sent request shows no dialog.
            if (!string.IsNullOrEmpty(info))
            {
                DialogExViewScript.Instance.ShowDialog(info, null,
                 "popup_tittle_thongbao", "popup_ok_dongy", true, global::View.DialogEx.DialogExViewScript.depth.nomarl);
            }
        }

        void BtnGetCaptchaClicked()
        {

            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.RequestRefreshCaptchaClicked();
            }
        }

        /// <summary>
        /// After a send, both fields are emptied and a new captcha is requested, so the next entry
        /// starts on a new image. This happens even when no ChargingBoxViewScript instance exists.
        /// </summary>
        void BtnSubmitGiftcodeClicked()
        {
            string giftcode = inputGiftcode.text.Trim();
            string captcha = inputCaptcha.text.Trim();

            if (string.IsNullOrEmpty(giftcode))
            {
                DialogExViewScript.Instance.ShowDialog("Quý khách chưa nhập Giftcode", null,
                 "popup_tittle_thongbao", "popup_ok_dongy", true, global::View.DialogEx.DialogExViewScript.depth.nomarl);
            }
            else if (string.IsNullOrEmpty(captcha))
            {
                DialogExViewScript.Instance.ShowDialog("Quý khách chưa nhập Captcha", null,
                 "popup_tittle_thongbao", "popup_ok_dongy", true, global::View.DialogEx.DialogExViewScript.depth.nomarl);
            }
            else
            {
                if (ChargingBoxViewScript.Instance)
                {
                    ChargingBoxViewScript.Instance.RequestChargingGiftcode(giftcode, captcha);
                }
                inputGiftcode.text = string.Empty;
                inputCaptcha.text = string.Empty;

                BtnGetCaptchaClicked();
            }
        }

        /// <summary>
        /// Finds the package by id in the cached array, and an id with no match does nothing. The
        /// popup receives the package and every SMS detail and does the telco choice itself.
        /// </summary>
        void OnSmsPackageItemClicked(string itemId)
        {
            GameProtocol.PAY.SmsPackage package = cacheSmsPackages.Where(x => x.PakageId == itemId).FirstOrDefault();
            if (package != null)
            {
                // Popup select telco
                _popupSelectTelco.SetData(package, cacheSmsDetail);
                _popupSelectTelco.ShowPopup(true);
            }
        }

        /// <summary>
        /// Google and Apple items both use this handler. IAPManager.Instance must exist here,
        /// unlike in the Show methods, which check for it.
        /// </summary>
        void OnIapProductItemClicked(string itemId)
        {
            Debug.Log("IAP GOOGLE ANDROID");
            IAPManager.Instance.OnPurchaseClicked(itemId);
        }
    }
}
