/*
 * A change-password popup. Start wires close, submit and get-OTP. Get-OTP asks for confirmation of
 * a fee message before requesting a code. Submit checks the fields in a fixed order, shows the
 * first problem in one dialog, and otherwise hands the old password, new password and OTP to
 * RequestChangeInfor. ShowPopup uses the same 0.2 s fade and scale tween as the avatar popup and
 * clears the password fields once the exit finishes.
 */
using System.Text.RegularExpressions;
using CoUp.View;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.AccountBox
{
    public class ChangePasswordScript : MonoBehaviour
    {
        [SerializeField] private Button bgHide;
        [SerializeField] private UIButton btnClose;
        [SerializeField] private Transform container;

        [SerializeField] private InputField inputOldPassword;
        [SerializeField] private InputField inputNewPassword;
        [SerializeField] private InputField inputConfirmPassword;
        [SerializeField] private InputField inputOTP;
        [SerializeField] private Button btnGetOTP;
        [SerializeField] private UIButton btnSubmit;

        private Regex reg_password = new Regex(@"^[0-9a-zA-Z]{6,15}");
        
        private void Start()
        {
            if (btnClose != null)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
            if (btnSubmit)
            {
                btnSubmit.onClick.AddListener(BtnSubmitClicked);
            }
            if (btnGetOTP)
            {
                btnGetOTP.onClick.AddListener(BtnGetOTPClicked);
            }
        }

        private void BtnCloseClicked()
        {
            ShowPopup(false);
        }
        
        private void BtnGetOTPClicked()
        {
            // The request is sent only if the user confirms the dialog. It passes an empty phone
            // string; the secure view passes the typed number instead.
            DialogExViewScript.Instance.ShowFullPopup("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần.", delegate
                {
                    if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestGetOTP(string.Empty);
                });
        }

        private void BtnSubmitClicked()
        {
            var oldPass = inputOldPassword.text.Trim();
            var newPass = inputNewPassword.text.Trim();
            var confirmPass = inputConfirmPassword.text.Trim();
            var otp = inputOTP.text.Trim();

            // The else-if chain records only the first problem. With both old and new passwords
            // empty, only the old-password message appears.
            string error = string.Empty;
            if (string.IsNullOrEmpty(oldPass))
            {
				error = "Old password cannot be empty!";
            }
            else if (string.IsNullOrEmpty(newPass))
            {
				error = "New password cannot be empty!";
            }
            else if (string.IsNullOrEmpty(confirmPass))
            {
				error = "Confirm new password cannot be empty!";
            }
            else if (newPass.Length < 6 || newPass.Length > 15)
            {
				error = "New password must be between 6 and 15 characters long!";
            }
            else if (newPass != confirmPass)
            {
				error = "New password does not match the confirm password!";
            }
            else
            {
                // The old and new passwords go in the second and third slots and the typed OTP in
                // the code slot (0 when it is empty or not a number). The other slots are empty.
                int code;
                int.TryParse(otp, out code);
                if (AccountBoxViewScript.Instance) AccountBoxViewScript.Instance.RequestChangeInfor(string.Empty, oldPass, newPass, string.Empty, string.Empty, code);
            }
            
            // A dialog appears only on failure. On success the form keeps its text until the popup
            // closes.
            if (!string.IsNullOrEmpty(error)) DialogExViewScript.Instance.ShowDialog(error, null, "popup_tittle_thongbao");
        }
        
        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                bgHide.gameObject.SetActive(true);
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0f;
                container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                container.transform.DOScale(Vector3.one, 0.2f);
            }
            else
            {
                container.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.2f).OnComplete(() =>
                {
                    container.transform.localScale = Vector3.zero;
                    bgHide.gameObject.SetActive(false);
                    // Called from the completion callback, so the fields empty after the panel has
                    // animated away.
                    ResetForm();
                });
            }
        }

        private void ResetForm()
        {
            inputOldPassword.text = string.Empty;
            inputNewPassword.text = string.Empty;
            inputConfirmPassword.text = string.Empty;
        }
    }
}
