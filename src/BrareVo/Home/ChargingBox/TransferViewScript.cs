/*
 * Sends money to another user by id. A confirmation popup guards the OTP request, and submit
 * checks the four fields before asking ChargingBoxViewScript to send the transfer. Cancel closes
 * the box and clears the form.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CoUp.View;
using View.DialogEx;

namespace BrareVo.Home.ChargingBox
{
    public class TransferViewScript : MonoBehaviour
    {
        public InputField inputReceiver;
        public InputField inputMoney;
        public InputField inputNote;
        public InputField inputOTP;
        public UIButton btnGetOTP;
        public UIButton btnSubmit;
        public UIButton btnCancel;

        void Start()
        {
            if (btnGetOTP)
            {
                btnGetOTP.onClick.AddListener(BtnGetOTPClicked);
            }

            if (btnSubmit)
            {
                btnSubmit.onClick.AddListener(BtnSubmitClicked);
            }

            if (btnCancel)
            {
                btnCancel.onClick.AddListener(BtnCancelClicked);
            }
        }

        void BtnGetOTPClicked()
        {
            // The request is sent only from the confirm callback. The cancel callback is null, so
            // declining does nothing.
            DialogExViewScript.Instance.ShowFullPopup("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần.", () =>
            {
                if (ChargingBoxViewScript.Instance)
                {
                    ChargingBoxViewScript.Instance.RequestGetOtpClicked();
                }
            }, null, "popup_tittle_thongbao", "popup_ok_dongy", "popup_cancel_huy", true,
               global::View.DialogEx.DialogExViewScript.depth.nomarl, -1f, null);
        }

        /// <summary>
        /// The checks run in order and only the first problem is shown: blank receiver, blank
        /// amount, blank OTP, values that do not parse, then an amount that is not positive. The
        /// note may be blank.
        /// </summary>
        void BtnSubmitClicked()
        {
            string receiverId = inputReceiver.text.Trim();
            string money = inputMoney.text.Trim();
            string note = inputNote.text.Trim();
            string otp = inputOTP.text.Trim();

            string info = string.Empty;
            if (string.IsNullOrEmpty(receiverId))
            {
                info = "ID người nhận không được bỏ trống";
            }
            else if (string.IsNullOrEmpty(money))
            {
                info = "Số tiền không được bỏ trống";
            }
            else if (string.IsNullOrEmpty(otp))
            {
                info = "Mã xác thực không được bỏ trống";
            }
            // Text that is not a number or is out of range (long for receiver and amount, int for
            // the OTP) is refused with a dialog. Leading zeros are lost, so an OTP of "0123" is
            // sent as 123.
            else if (!long.TryParse(receiverId, out long receiverNumber) || !long.TryParse(money, out long moneyNumber)
                || !int.TryParse(otp, out int otpNumber))
            {
                info = "ID người nhận, số tiền hoặc mã xác thực không hợp lệ";
            }
            else
            {
                // An amount such as 0 or -5 parses but is refused here with its own dialog.
                if (moneyNumber > 0)
                {
                    if (ChargingBoxViewScript.Instance)
                    {
                        ChargingBoxViewScript.Instance.RequestGiveCash(receiverNumber, moneyNumber, note, otpNumber);
                    }
                    // The receiver is kept after sending, while amount, note and OTP are cleared
                    // even when no ChargingBoxViewScript instance exists.
                    inputMoney.text = string.Empty;
                    inputNote.text = string.Empty;
                    inputOTP.text = string.Empty;
                }
                else
                {
                    DialogExViewScript.Instance.ShowDialog("Số tiền phải lớn hơn 0.", null,
                   "popup_tittle_thongbao", "popup_ok_dongy", true, global::View.DialogEx.DialogExViewScript.depth.nomarl);
                }

            }

            // info stays empty on the send path and the non-positive-amount path, so at most one
            // dialog shows per click.
            if (!string.IsNullOrEmpty(info))
            {
                DialogExViewScript.Instance.ShowDialog(info, null,
                   "popup_tittle_thongbao", "popup_ok_dongy", true, global::View.DialogEx.DialogExViewScript.depth.nomarl);
            }

        }

        /// <summary>
        /// Unlike a successful submit, cancel also clears the receiver.
        /// </summary>
        void BtnCancelClicked()
        {
            if (ChargingBoxViewScript.Instance)
            {
                ChargingBoxViewScript.Instance.BtnCloseClicked();
            }   

            inputReceiver.text = string.Empty;
            inputMoney.text = string.Empty;
            inputNote.text = string.Empty;
            inputOTP.text = string.Empty;
        }
    }
}
