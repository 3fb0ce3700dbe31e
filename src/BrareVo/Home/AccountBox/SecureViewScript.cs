/*
 * A panel for linking a phone number. UpdatePhoneNumber switches between a masked, read-only
 * display when a number is known and an editable entry with OTP and submit controls when it is
 * not. Get-OTP confirms a fee message and then requests a code for the typed number. Submit sends
 * the phone in the fourth slot of RequestChangeInfor with the OTP as the code.
 */
using CoUp.View;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.AccountBox
{
    public class SecureViewScript : MonoBehaviour
    {
        public InputField inputPhoneNumber;
        public InputField inputOTP;
        public UIButton btnGetOTP;
        public UIButton btnSubmit;
        public GameObject goOTP;

        private void Start()
        {
            if (btnGetOTP)
            {
                btnGetOTP.onClick.AddListener(BtnGetOTPClicked);
            }

            if (btnSubmit)
            {
                btnSubmit.onClick.AddListener(BtnSubmitClicked);
            }
        }

        public void UpdatePhoneNumber(string phonenum)
        {
            var lenPhone = phonenum.Length;
            // Anything longer than two characters counts as an existing number. It is masked to
            // its first and last two digits, so "0912345678" (10 characters) becomes "09******78",
            // with 10 − 4 stars.
            if (lenPhone > 2) //has phone number
            {
                inputPhoneNumber.contentType = InputField.ContentType.Standard;
                inputPhoneNumber.readOnly = true;
                inputPhoneNumber.text = $"{phonenum.Substring(0, 2)}{new string('*', lenPhone - 4)}{phonenum.Substring(lenPhone - 2, 2)}";
                btnSubmit.gameObject.SetActive(false);
                goOTP.SetActive(false);
            }
            else
            {
                // With no number, the field accepts integers only and the submit and OTP controls
                // appear.
                inputPhoneNumber.contentType = InputField.ContentType.IntegerNumber;
                inputPhoneNumber.readOnly = false;
                inputPhoneNumber.text = phonenum;
                btnSubmit.gameObject.SetActive(true);
                goOTP.SetActive(true);
            }
        }

        private void BtnGetOTPClicked()
        {
            var phone = inputPhoneNumber.text.Trim();

            string error = string.Empty;
            if (string.IsNullOrEmpty(phone))
            {
                error = "Quý khách chưa nhập Số điện thoại";
            }
            else
            {
        		// This request carries the typed phone, unlike the other OTP buttons, and is sent
        		// only after confirmation.
        		DialogExViewScript.Instance.ShowFullPopup("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần.", delegate
                    {
                        if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestGetOTP(phone);
                    });
            }
            
            if (!string.IsNullOrEmpty(error))
    			DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao");
        }

        private void BtnSubmitClicked()
        {
            var phone = inputPhoneNumber.text.Trim();
            var otp = inputOTP.text.Trim();

            // Only the first missing field is reported: phone before OTP.
            string error = string.Empty;
            if (string.IsNullOrEmpty(phone))
            {
				error = "Quý khách chưa nhập Số điện thoại";
            }
            else if (string.IsNullOrEmpty(otp))
            {
				error = "Quý khách chưa nhập Mã xác thực";
            }
            else
            {
                var otpCode = int.Parse(otp);
                if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestChangeInfor(string.Empty, string.Empty, string.Empty, phone, string.Empty, otpCode);
                // Both fields are cleared as soon as the request is handed over, without waiting
                // for a reply.
                inputPhoneNumber.text = string.Empty;
                inputOTP.text = string.Empty;
            }
            
            if (!string.IsNullOrEmpty(error))
    			DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao");
        }
    }
}
