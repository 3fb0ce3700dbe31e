/*
 * A safe-box panel with Deposit and Withdraw tabs that move cash between the user's balance and
 * the safe balance. Start builds the button-to-content tab map, wires every button, and hands each
 * preset money item a shared click handler. Amounts are held as formatted text, and each handler
 * strips separators before parsing to long. Deposit, withdraw and OTP requests go to
 * AccountBoxViewScript, while displayed balances come from AppConfig.ClientConfig.UserInfo. Tab
 * sprites are read from AccountBoxViewScript.Instance, so switching tabs needs that instance.
 */
using System;
using System.Collections.Generic;
using CoUp.View;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.AccountBox
{
    public class SafeboxViewScript : MonoBehaviour
    {
        [SerializeField] private Button BtnTabDeposit;
        [SerializeField] private Button BtnTabWithdraw;
        [SerializeField] private GameObject goTabDeposit;
        [SerializeField] private GameObject goTabWithdraw;

        [Header("Deposit")]
        [SerializeField] private InputField inputDepositCash;
        [SerializeField] private UIButton btnDepositAll;
        [SerializeField] private UIButton btnDepositSubmit;
        [SerializeField] private UIButton btnDepositCancel;
        
        [Header("Withdraw")]
        [SerializeField] private InputField inputWithdrawCash;
        [SerializeField] private InputField inputWithdrawOTP;
        [SerializeField] private UIButton btnWithdrawAll;
        [SerializeField] private UIButton btnWithdrawGetOTP;
        [SerializeField] private UIButton btnWithdrawSubmit;
        [SerializeField] private UIButton btnWithdrawCancel;
        
        public Image imgAvatar;
        public Text txtUsername;
        public Text txtUserId;
        public InputField inputCash;
        public InputField inputSafeCash;

        /// <summary>
        /// Preset amount items set in the inspector. Each reports its amount through
        /// MoneyValuesItemClicked once Start runs.
        /// </summary>
        public List<SafeboxItemScript> listMoneyValues = new List<SafeboxItemScript>();
        /// <summary>
        /// Maps each tab button to the content object it shows. Start replaces this map.
        /// </summary>
        private Dictionary<Button, GameObject> listTabs = new Dictionary<Button, GameObject>();
        
        private void Start()
        {
            // Built here and not in the field initializer, because the serialized button and tab
            // references are filled in only after the object is constructed.
            listTabs = new Dictionary<Button, GameObject>
            {
                { BtnTabDeposit, goTabDeposit },
                { BtnTabWithdraw, goTabWithdraw },
            };

            if (btnDepositAll)
            {
                btnDepositAll.onClick.AddListener(BtnDepositAllClicked);
            }

            if (btnDepositSubmit)
            {
                btnDepositSubmit.onClick.AddListener(BtnDepositSubmitClicked);
            }
            
            if (btnDepositCancel)
            {
                btnDepositCancel.onClick.AddListener(BtnCancelClicked);
            }
            
            if (btnWithdrawAll)
            {
                btnWithdrawAll.onClick.AddListener(BtnWithdrawAllClicked);
            }
            
            if (btnWithdrawGetOTP)
            {
                btnWithdrawGetOTP.onClick.AddListener(BtnWithdrawGetOTPClicked);
            }
            
            if (btnWithdrawSubmit)
            {
                btnWithdrawSubmit.onClick.AddListener(BtnWithdrawSubmitClicked);
            }
            
            if (btnWithdrawCancel)
            {
                btnWithdrawCancel.onClick.AddListener(BtnCancelClicked);
            }
            
            foreach (var button in listTabs.Keys)
            {
                // A foreach variable is fresh on each iteration, so each lambda switches to its
                // own tab.
                button.onClick.AddListener(() =>
                {
                    OnTabClicked(button);
                });
            }
            
            for (int i = 0; i < listMoneyValues.Count; i++)
            {
                // Assigning replaces any earlier handler on the item rather than adding one.
                listMoneyValues[i].ItemClickHandler = MoneyValuesItemClicked;
            }
        }

        /// <summary>
        /// Opening refreshes balances; closing returns to the Deposit tab. Either way all three
        /// inputs are cleared afterwards, so the withdraw clamp inside LoadInfor only matters when
        /// LoadInfor is called on its own.
        /// </summary>
        public void OpenTab(bool isOpen)
        {
            if (isOpen) LoadInfor();
            else OnTabClicked(BtnTabDeposit);
            inputDepositCash.text = string.Empty;
            inputWithdrawCash.text = string.Empty;
            inputWithdrawOTP.text = string.Empty;
        }

        public void LoadInfor()
        {
            // The avatar changes only when HomeScript exists; otherwise the previous sprite stays.
            if (BrareVo.Home.View.HomeScript.Instance) imgAvatar.sprite = BrareVo.Home.View.HomeScript.Instance.SPRITE_USER_AVATAR;
            txtUsername.text = AppConfig.ClientConfig.UserInfo.DISPLAY_NAME;
            txtUserId.text = string.Format("ID: {0}", AppConfig.ClientConfig.UserInfo.USER_ID);
            inputCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH);
            inputSafeCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH_SAFE);

            // A pending withdraw amount above the safe balance is lowered to the full safe
            // balance. For example, "1.500" parses to 1500, and with 1000 in the safe the field
            // becomes the formatted 1000. Text that does not parse is left alone.
            if (!string.IsNullOrEmpty(inputWithdrawCash.text))
            {
                var cashText = inputWithdrawCash.text.Replace(".", string.Empty).Trim();
                long pendingCash;
                if (long.TryParse(cashText, out pendingCash) && pendingCash > AppConfig.ClientConfig.UserInfo.CASH_SAFE)
                {
                    inputWithdrawCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH_SAFE);
                }
            }
        }

        private void BtnDepositAllClicked()
        {
            // Fills in the whole cash balance in display format; submit strips the dots again.
            inputDepositCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH);
        }
        
        private void BtnDepositSubmitClicked()
        {
            // Only '.' is removed here, while MoneyValuesItemClicked also removes ','. So text
            // with a comma fails TryParse below and shows the invalid-amount dialog.
            var cashText = inputDepositCash.text.Replace(".", string.Empty).Trim();
            if (string.IsNullOrEmpty(cashText))
            {
                DialogExViewScript.Instance.ShowDialog("Quý khách chưa nhập KON", null, "popup_tittle_thongbao");
                return;
            }
            
            // After the dots are removed only digits are expected. Other text is refused with a
            // dialog.
            if (!long.TryParse(cashText, out long cash))
            {
                DialogExViewScript.Instance.ShowDialog("Số KON không hợp lệ", null, "popup_tittle_thongbao");
                return;
            }

            // Zero and negative values parse but are refused here; for example, "-5" reaches the
            // else branch. The field is cleared only on the request path.
            if (cash > 0)
            {
    			if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestSubmitDeposit(cash);
                inputDepositCash.text = string.Empty;
            }
            else
    			DialogExViewScript.Instance.ShowDialog("Số KON phải lớn hơn 0.", null, "popup_tittle_thongbao");
        }

        private void BtnCancelClicked()
        {
            // Cancel on either tab resets the panel to Deposit, clears the inputs, and then closes
            // the whole account box.
            OpenTab(false);
            if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.BtnCloseClicked();
        }
        
        private void BtnWithdrawAllClicked()
        {
            // Withdraw-all uses the safe balance, the counterpart of deposit-all using cash.
            inputWithdrawCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(AppConfig.ClientConfig.UserInfo.CASH_SAFE);
        }
        
        private void BtnWithdrawGetOTPClicked()
        {
    		// Same confirm-then-request flow as the password popup, with an empty phone string.
    		DialogExViewScript.Instance.ShowFullPopup("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần.", delegate
                      {
                          if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestGetOTP(string.Empty);
                      });
        }
        
        private void BtnWithdrawSubmitClicked()
        {
            var cashText = inputWithdrawCash.text.Replace(".", string.Empty).Trim();
            var otpText = inputWithdrawOTP.text.Trim();
            // Missing-field and invalid-number messages are collected in error and shown once at the
            // end. A non-positive amount shows its own dialog directly.
            string error = string.Empty;
            if (string.IsNullOrEmpty(cashText))
            {
                error = "Quý khách chưa nhập KON";
            }
            else if (string.IsNullOrEmpty(otpText))
            {
                error = "Quý khách chưa nhập Mã xác thực";
            }
            else if (!long.TryParse(cashText, out long cash) || !int.TryParse(otpText, out int otp))
            {
                error = "Số KON hoặc Mã xác thực không hợp lệ";
            }
            else
            {
                if (cash > 0)
                {
        			if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestSubmitWithdraw(cash, otp);
                    // After the request is handed over, only the OTP is cleared; the amount stays
                    // in its field.
                    inputWithdrawOTP.text = string.Empty;
                }
                else
        			DialogExViewScript.Instance.ShowDialog("Số KON phải lớn hơn 0.", null, "popup_tittle_thongbao");
            }
            
    		if (!string.IsNullOrEmpty(error)) DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao");
        }

        /// <summary>
        /// Exactly one tab ends up active with the active sprite, and every other tab is hidden.
        /// Instance is read without a check, so this needs the account box to exist.
        /// </summary>
        private void OnTabClicked(Button button)
        {
            foreach (var tab in listTabs.Keys)
            {
                if (tab == button)
                {
                    tab.GetComponent<Image>().sprite = AccountBoxViewScript.Instance.sprTabActive;
                    listTabs[tab].SetActive(true);
                }
                else
                {
                    tab.GetComponent<Image>().sprite = AccountBoxViewScript.Instance.sprTabInactive;
                    listTabs[tab].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Adds the preset amount to the field of whichever tab is visible. If the deposit content
        /// is not active in the hierarchy, the withdraw field gets it. Example: deposit text
        /// "1.000" plus a 500 item gives the formatted 1500. A parse failure or overflow is caught
        /// and logged, and the field is left unchanged.
        /// </summary>
        private void MoneyValuesItemClicked(long cash)
        {
            try
            {
                if (goTabDeposit.activeInHierarchy)
                {
                    // Removes both '.' and ',' before parsing, so either grouping style is
                    // accepted here.
                    var curCashStr = inputDepositCash.text.Replace(".", string.Empty).Replace(",", string.Empty).Trim();
                    var curCash = !string.IsNullOrEmpty(curCashStr) ? long.Parse(curCashStr) : 0;
                    inputDepositCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(curCash + cash);
                }
                else
                {
                    var curCashStr = inputWithdrawCash.text.Replace(".", string.Empty).Replace(",", string.Empty).Trim();
                    var curCash = !string.IsNullOrEmpty(curCashStr) ? long.Parse(curCashStr) : 0;
                    inputWithdrawCash.text = global::Utilites.MoneyHelper.FormatAbsoluteWithoutUnit(curCash + cash);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
