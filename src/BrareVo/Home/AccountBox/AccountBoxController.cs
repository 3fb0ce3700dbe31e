/*
 * Turns account-popup requests from the view into server operations, and turns the replies back
 * into view updates and shared user data. Each Request_ method is registered in StartController.
 * It builds a protocol request and sends it with a DataListener that names its matching
 * OnResponse_ coroutine. Each response checks ErrorCode and shows the server message on failure;
 * otherwise it writes fields of AppConfig.ClientConfig.UserInfo and calls View.OnUpdateView with a
 * named update. Three history lists stay cached between requests until ClearControllerData resets
 * them. A change-info request leaves a nickname flag and a phone number in fields for its response
 * to read.
 */
using System.Collections;
using System.Collections.Generic;
using Listener;
using GameProtocol;
using GameProtocol.COU;
using GameProtocol.PAY;
using GameProtocol.ACC;

namespace BrareVo.Home.AccountBox
{
    /// <summary>
    /// Extends PopupController, whose View receives every update issued by this class.
    /// </summary>
    public class AccountBoxController : CoreBase.Controller.PopupController
    {
        // Cache variable
        private CashoutHistory[] cacheExchangeHistories;
        /// <summary>
        /// Set by a successful ACC50 response and handed back by later transfer-history requests
        /// with no network call, as long as it holds at least one entry; the charging cache below
        /// works the same way with PAY20.
        /// </summary>
        private GiveCashHistory[] cacheTransferHistories;
        private ChargingHistory[] cacheChargingHistories;
        /// <summary>
        /// Set by each change-info request to whether a nickname was sent. The ACC1 response reads
        /// it to blank DISPLAY_NAME on error or to send OnUpdateNicknameSuccess on success.
        /// </summary>
        private bool is_update_nickname_first_time;
        /// <summary>
        /// The phone number a change-info request binds, read by the ACC1 response.
        /// </summary>
        private string cachePhoneNumber;

        public AccountBoxController(Interface.IView view) : base(view)
        {

        }

        /// <summary>
        /// Calls the base first, then registers each request method and ClearControllerData so the
        /// view can trigger them. The response coroutines are not registered here; they are reached
        /// only through the listeners the requests create.
        /// </summary>
        public override void StartController()
        {
            base.StartController();

            // ------Call response from view-------
            this.RegisterEventHandler(ClearControllerData);
            // 0: Get user infor
            this.RegisterEventHandler(Request_GetUserInforACC0);
            // 1: Change user infor
            this.RegisterEventHandler(Request_ChangeInforACC1);
            // 2: Get list vip infor
            this.RegisterEventHandler(Request_GetListVipACC2);
            // 3: Submit deposit
            this.RegisterEventHandler(Request_SubmitDepositACC3);
            // 4: Submit withdraw
            this.RegisterEventHandler(Request_SubmitWithdrawACC4);
            // 6: Get OTP code
            this.RegisterEventHandler(Request_GetOtpACC6);
            // 2: Get list exchange histories
            this.RegisterEventHandler(Request_GetExchageHistoryCOU2);
            // 50: Get list transfer histories
            this.RegisterEventHandler(Request_GetTransferHistoryACC50);
            // 20: Get list payment histories
            this.RegisterEventHandler(Request_GetChargingHistoryPAY20);
        }

        public override void StopController()
        {
            base.StopController();
        }

        /// <summary>
        /// Drops all three history caches, so the next request for each list goes back to the
        /// server. The nickname flag and cached phone number are left as they are.
        /// </summary>
        private void ClearControllerData(object[] param)
        {
            cacheExchangeHistories = null;
            cacheTransferHistories = null;
            cacheChargingHistories = null;
        }

        /// <summary>
        /// Asks for the logged-in user's profile by the stored UNAME; the reply fills UserInfo and
        /// the profile view.
        /// </summary>
        private void Request_GetUserInforACC0(object[] param)
        {
            // Init listener
            DataListener _listenerInfo = new DataListener(OnResponse_GetUserInforACC0);

            // Create action and send
            ACC0_Request _request = new ACC0_Request()
            {
                Username = AppConfig.ClientConfig.UserInfo.UNAME
            };
            Network.Network.SendOperation(_request, _listenerInfo);
        }

        /// <summary>
        /// Expects six params in this order: nickname, old password, new password, phone number and
        /// avatar as strings, then the OTP as a boxed int. A boxed long or another type in slot 5
        /// throws InvalidCastException when unboxed. Empty strings are sent as given.
        /// </summary>
        private void Request_ChangeInforACC1(object[] param)
        {
            // Get params
            string _nickname = (string)param[0];
            string _oldPassword = (string)param[1];
            string _newPassword = (string)param[2];
            string _phoneNumber = (string)param[3];
            string _avatar = (string)param[4];
            int _otp = (int)param[5];

            // Init listener
            DataListener _listenerChangeInfor = new DataListener(OnResponse_ChangeInforACC1);

            // Create action and send
            is_update_nickname_first_time = !string.IsNullOrEmpty(_nickname);
            // Stored even when empty; the response applies only a non-empty number.
            cachePhoneNumber = _phoneNumber;
            // DISPLAY_NAME changes before the server answers, so the new name shows at once; the
            // response blanks it if the request fails.
            if (!string.IsNullOrEmpty(_nickname))
            {
                AppConfig.ClientConfig.UserInfo.DISPLAY_NAME = _nickname;
            }
            ACC1_Request _request = new ACC1_Request()
            {
                Nickname = _nickname,
                OldPassword = _oldPassword,
                Password = _newPassword,
                PhoneNumber = _phoneNumber,
                Avatar = _avatar,
                Otp = _otp
            };
            Network.Network.SendOperation(_request, _listenerChangeInfor);
        }

        private void Request_GetListVipACC2(object[] param)
        {
            // Init listener
            DataListener _listenerListVip = new DataListener(OnResponse_GetListVipACC2);

            // Create action and send
            ACC2_Request _request = new ACC2_Request();
            Network.Network.SendOperation(_request, _listenerListVip);
        }

        /// <summary>
        /// Expects param[0] as a boxed long. Passing 1000 instead of 1000L boxes an int and fails
        /// the unboxing cast.
        /// </summary>
        private void Request_SubmitDepositACC3(object[] param)
        {
            // Init listener
            DataListener _listenerDeposit = new DataListener(OnResponse_SubmitDepositACC3);

            // Create action and send
            ACC3_Request _request = new ACC3_Request()
            {
                Cash = (long)param[0]
            };
            Network.Network.SendOperation(_request, _listenerDeposit);
        }

        /// <summary>
        /// Takes the amount as a boxed long in param[0] and the OTP as a boxed int in param[1];
        /// other boxed types throw on the casts.
        /// </summary>
        private void Request_SubmitWithdrawACC4(object[] param)
        {
            // Init listener
            DataListener _listenerWithdraw = new DataListener(OnResponse_SubmitWithdrawACC4);

            // Create action and send
            ACC4_Request _request = new ACC4_Request()
            {
                Cash = (long)param[0],
                OTP = (int)param[1]
            };
            Network.Network.SendOperation(_request, _listenerWithdraw);
        }

        /// <summary>
        /// Sends param[0], cast to string, as the phone number of an ACC6 request.
        /// </summary>
        private void Request_GetOtpACC6(object[] param)
        {
            // Init listener
            DataListener _listenerOtp = new DataListener(OnResponse_GetOtpACC6);

            // Create action and send
            ACC6_Request _request = new ACC6_Request()
            {
                PhoneNumber = (string)param[0]
            };
            Network.Network.SendOperation(_request, _listenerOtp);
        }

        /// <summary>
        /// Shows the cached exchange history with no network call when it holds at least one entry;
        /// a null or empty cache sends COU2 instead. Because of this, an empty list from the server
        /// is fetched again on every request. Example: the first call with a null cache sends COU2,
        /// the reply stores 5 entries, and the next call shows those 5 at once.
        /// </summary>
        private void Request_GetExchageHistoryCOU2(object[] param)
        {
            if (cacheExchangeHistories != null && cacheExchangeHistories.Length > 0)
            {
                this.View.OnUpdateView("History_ShowExchangeHistories", new object[] { cacheExchangeHistories });
            }
            else
            {
                // Init listener
                DataListener _listenerHistory = new DataListener(OnResponse_GetExchageHistoryCOU2);

                // Create action and send
                COU2_Request _request = new COU2_Request();
                Network.Network.SendOperation(_request, _listenerHistory);
            }
        }

        /// <summary>
        /// Uses the same cache-or-fetch rule as exchange history, for transfer history through
        /// ACC50.
        /// </summary>
        private void Request_GetTransferHistoryACC50(object[] param)
        {
            if (cacheTransferHistories != null && cacheTransferHistories.Length > 0)
            {
                this.View.OnUpdateView("History_ShowTransferHistories", new object[] { cacheTransferHistories });
            }
            else
            {
                // Init listener
                DataListener _listenerHistory = new DataListener(OnResponse_GetTransferHistoryACC50);

                // Create action and send
                ACC50_Request _request = new ACC50_Request();
                Network.Network.SendOperation(_request, _listenerHistory);
            }
        }

        /// <summary>
        /// Uses the same cache-or-fetch rule, for charging history through PAY20.
        /// </summary>
        private void Request_GetChargingHistoryPAY20(object[] param)
        {
            if (cacheChargingHistories != null && cacheChargingHistories.Length > 0)
            {
                this.View.OnUpdateView("History_ShowChargingHistories", new object[] { cacheChargingHistories });
            }
            else
            {
                // Init listener
                DataListener _listenerHistory = new DataListener(OnResponse_GetChargingHistoryPAY20);

                // Create action and send
                PAY20_Request _request = new PAY20_Request();
                Network.Network.SendOperation(_request, _listenerHistory);
            }
        }

        #region ---------------LISTENER & RESPONSE-------------

        // 0. Get user infor response
        IEnumerator OnResponse_GetUserInforACC0(string coderun, Dictionary<byte, object> data)
        {
            // A non-zero ErrorCode shows the server message and ends the coroutine before UserInfo
            // is touched.
            ACC0_Response response = new ACC0_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Set data
            AppConfig.ClientConfig.UserInfo.USER_ID = response.UserId;
            // These profile fields are copied into the shared UserInfo so that other screens can
            // read them. Username and PhoneNumber are only passed to the view.
            AppConfig.ClientConfig.UserInfo.DISPLAY_NAME = response.Nickname;
            AppConfig.ClientConfig.UserInfo.CASH = response.Cash;
            AppConfig.ClientConfig.UserInfo.CASH_SAFE = response.CashSafe;
            AppConfig.ClientConfig.UserInfo.VIP = response.VipId;
            AppConfig.ClientConfig.UserInfo.VIP_POINT = response.VipPoint;
            AppConfig.ClientConfig.UserInfo.AVATAR = response.Avatar;

            // Update infor view
            View.OnUpdateView("Profile_ShowUserInfor", new object[] {
                response.UserId,
                response.Username,
                response.Nickname,
                response.Cash,
                response.PhoneNumber,
                response.Avatar
            });

            yield return null;
        }

        // 1. Change user infor
        IEnumerator OnResponse_ChangeInforACC1(string coderun, Dictionary<byte, object> data)
        {
            ACC1_Response response = new ACC1_Response(data);
            if (response.ErrorCode != 0)
            {
                // Only a refused nickname blanks DISPLAY_NAME; other failed changes keep the name.
                if (is_update_nickname_first_time)
                {
                    AppConfig.ClientConfig.UserInfo.DISPLAY_NAME = string.Empty;
                }
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }
            // The success path also goes through ShowErrorDialog, carrying the server's message.
            View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });

            // Only a non-empty number from the request is written to UserInfo.PHONE and pushed to
            // the secure tab.
            if (!string.IsNullOrEmpty(cachePhoneNumber))
            {
                AppConfig.ClientConfig.UserInfo.PHONE = cachePhoneNumber;
                View.OnUpdateView("Secure_UpdatePhone", new object[] { cachePhoneNumber });
            }

            if (is_update_nickname_first_time)
            {
                View.OnUpdateView("OnUpdateNicknameSuccess");
            }
            // Cleared only on success. After a failed request the flag stays set until the next
            // ACC1 request overwrites it.
            is_update_nickname_first_time = false;
            yield return null;
        }

        // 2. Get list vip information
        IEnumerator OnResponse_GetListVipACC2(string coderun, Dictionary<byte, object> data)
        {
            // Only the VIP detail list comes from this reply. The current VIP level and points
            // come from UserInfo, which only the ACC0 response writes within this controller.
            ACC2_Response response = new ACC2_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Update vip infor view
            View.OnUpdateView("Vip_UpdateVipInfor", new object[]
            {
                AppConfig.ClientConfig.UserInfo.VIP,
                AppConfig.ClientConfig.UserInfo.VIP_POINT
            });

            // Update list vip view
            View.OnUpdateView("Vip_UpdateVipDetails", new object[] { response.VipDetails });

            yield return null;
        }

        // 3. Submit deposit
        IEnumerator OnResponse_SubmitDepositACC3(string coderun, Dictionary<byte, object> data)
        {
            ACC3_Response response = new ACC3_Response(data);
            // ErrorCode 2 gets its own prompt to set a phone number, 0 is success, and any other
            // value shows a plain error dialog.
            if (response.ErrorCode == 2) // Need to update phone number
            {
                View.OnUpdateView("ShowMessageAndUpdatePhone", new object[] { response.ErrorMsg });
            }
            else if (response.ErrorCode == 0)
            {
                // Update money bar
                AppConfig.ClientConfig.UserInfo.CASH = response.Cash;
                // Both balances are replaced with the server's totals rather than adjusted
                // locally. The safebox and the home money bar are refreshed afterwards.
                AppConfig.ClientConfig.UserInfo.CASH_SAFE = response.CashSafe;

                // Update infor view
                View.OnUpdateView("Safebox_UpdateInfor", new object[] { response.ErrorMsg });
                View.OnUpdateView("Home_UpdateUserMoney");
            }
            else
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
            }

            yield return null;
        }

        // 4. Submit withdraw
        IEnumerator OnResponse_SubmitWithdrawACC4(string coderun, Dictionary<byte, object> data)
        {
            ACC4_Response response = new ACC4_Response(data);
            // Unlike the deposit reply, every non-zero code here, including 2, goes to the plain
            // error dialog.
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Update money bar
            AppConfig.ClientConfig.UserInfo.CASH = response.Cash;
            AppConfig.ClientConfig.UserInfo.CASH_SAFE = response.CashSafe;

            // Update infor view
            View.OnUpdateView("Safebox_UpdateInfor", new object[] { response.ErrorMsg });
            View.OnUpdateView("Home_UpdateUserMoney");
            yield return null;
        }

        // 6. Get OTP
        IEnumerator OnResponse_GetOtpACC6(string coderun, Dictionary<byte, object> data)
        {
            ACC6_Response response = new ACC6_Response(data);
            // Uses the same three-way ErrorCode split as the deposit reply. On success it stores
            // the balances from the reply and refreshes the safebox and money bar.
            if (response.ErrorCode == 2) // Need to update phone number
            {
                View.OnUpdateView("ShowMessageAndUpdatePhone", new object[] { response.ErrorMsg });
            }
            else if (response.ErrorCode == 0)
            {
                AppConfig.ClientConfig.UserInfo.CASH = response.Cash;
                AppConfig.ClientConfig.UserInfo.CASH_SAFE = response.CashSafe;

                // Update infor view
                View.OnUpdateView("Safebox_UpdateInfor", new object[] { response.ErrorMsg });
                View.OnUpdateView("Home_UpdateUserMoney");
            }
            else
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
            }

            yield return null;
        }

        // 2. Get list exchange histories
        IEnumerator OnResponse_GetExchageHistoryCOU2(string coderun, Dictionary<byte, object> data)
        {
            COU2_Response response = new COU2_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Update history view
            cacheExchangeHistories = response.CashoutHistories;
            // The cache is set only on success. A failed fetch leaves the previous cache, or null,
            // so the next request retries.
            View.OnUpdateView("History_ShowExchangeHistories", new object[] { cacheExchangeHistories });
            yield return null;
        }

        // 50. Get list transfer histories
        IEnumerator OnResponse_GetTransferHistoryACC50(string coderun, Dictionary<byte, object> data)
        {
            ACC50_Response response = new ACC50_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Update history view
            cacheTransferHistories = response.Histories;
            // Cached only after a successful reply, so a failed fetch is retried on the next
            // request.
            View.OnUpdateView("History_ShowTransferHistories", new object[] { cacheTransferHistories });
            yield return null;
        }

        // 20. Get list payment histories
        IEnumerator OnResponse_GetChargingHistoryPAY20(string coderun, Dictionary<byte, object> data)
        {
            PAY20_Response response = new PAY20_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
                yield break;
            }

            // Update history view
            cacheChargingHistories = response.Histories;
            // Cached only after a successful reply, so a failed fetch is retried on the next
            // request.
            View.OnUpdateView("History_ShowChargingHistories", new object[] { cacheChargingHistories });
            yield return null;
        }

        #endregion
    }
}
