/*
 * Runs the charging, giftcode, transfer and exchange popup. Each request handler builds a protocol
 * request from its untyped params and sends it with a DataListener. That listener's response
 * coroutine parses the reply and pushes named updates to the view. Requests for lists (agencies,
 * categories, IAP products, telcos, SMS packages, exchange items) first check a cached array and,
 * if it is non-empty, replay it to the view without a network call; their responses fill those
 * caches. Responses that change the balance write it into ClientConfig.UserInfo and broadcast
 * CashChanged before updating the view. cacheTypeGetCate and cacheIapMethod are written by a
 * request and read back by its response to pick which view update to send.
 */
using System.Collections;
using System.Collections.Generic;
using AppConfig;
using Broadcast;
using CoreBase.Controller;
using GameProtocol.ACC;
using GameProtocol.ATH;
using GameProtocol.COU;
using GameProtocol.PAY;
using Interface;
using Listener;
using Network;
using UnityEngine;
using PayDefine = BrareVo.Home.ChargingBox.ChargingBoxViewScript.PayDefine;

namespace BrareVo.Home.ChargingBox
{
    public partial class ChargingBoxController : PopupController
    {
        /// <summary>
        /// The byte values match what is sent as the PAY0 Type. Locally they decide whether a
        /// category or telco reply is shown on the payment side or the exchange side.
        /// </summary>
        private enum ChargingType : byte
        {
            CHARGING_PAYMENT = 0,
            EXCHANGE = 1
        }

        /// <summary>
        /// Written by Request_GetCateChargingPAY0 and Request_GetListTelcomPAY5 and read in both of
        /// their responses. A reply is routed by whatever value the most recent of those requests
        /// stored, not by the value current when it was sent.
        /// </summary>
        private ChargingType cacheTypeGetCate;
        /// <summary>
        /// Store chosen for the IAP product list. It is saved on request, sent as the PAY1 Type
        /// byte, and read again by OnResponse_GetListIAPPackagePAY1 to choose the Google or Apple
        /// view update.
        /// </summary>
        private PayDefine cacheIapMethod = PayDefine.GOOGLE;
        /// <summary>
        /// Response caches. When one of these arrays is non-null and non-empty, the matching
        /// request replays it to the view and sends nothing.
        /// </summary>
        private Distributor[] cacheListAgency;
        private SmsPackage[] cacheSmsPackages;
        private SmsDetail[] cacheSmsDetail;
        private TelcoDetail[] cacheTelcoms;
        private ItemCashout[] cacheListExchangeItems;
        private Product[] cacheListIapProducts;
        private byte[] cacheCateChargingPayment;
        private byte[] cacheCateExchange;
        /// <summary>
        /// Denominations and rates for card charging and for cashout. All four are filled from a
        /// single PAY5 reply and always passed to the view together with cacheTelcoms.
        /// </summary>
        private long[] cacheKindOfCharging;
        private long[] cacheKindOfCashout;
        private float cacheRateCharging;
        private float cacheRateCashout;

        public ChargingBoxController(IView view) : base(view)
        {

        }

        public override void StartController()
        {
            base.StartController();

            // Registered like the request handlers so the view can empty the caches and force the
            // next list requests back to the server.
            RegisterEventHandler(ClearControllerData);

            // Handlers receive params object[] and unbox each slot with an explicit cast, so
            // callers must pass values of exactly those types in that order. For example, ACC5
            // needs long, long, string, int; passing a boxed int as the user id would throw
            // InvalidCastException.
            RegisterEventHandler(Request_GetCaptchaATH6);       // Get Captcha

            RegisterEventHandler(Request_GiveCashACC5);          // Give Cash
            RegisterEventHandler(Request_GetOtpACC6);            // Get Otp
            RegisterEventHandler(Request_GetListAgencyACC8);     // Get List Agency
            RegisterEventHandler(Request_ChargingGiftcodeACC9);  // Charging Giftcode

            RegisterEventHandler(Request_GetCateChargingPAY0);       // Get Cate Charging Payment
            RegisterEventHandler(Request_GetListIAPPackagePAY1);     // Get List Iap Packages Payment
            RegisterEventHandler(Request_ChargingCardTelcomPAY2);    // Charging Card Telcom
            RegisterEventHandler(Request_AppleBillingPAY3);          // Billing Apple
            RegisterEventHandler(Request_GoogleBillingPAY4);         // Billing Google
            RegisterEventHandler(Request_GetListTelcomPAY5);         // Get List Telco Pay
            RegisterEventHandler(Request_GetListSMSPackagePAY6);     // Get List Sms Packages

            RegisterEventHandler(Request_GetListExchangeItemCOU0);   // Get List Exchange Items
            RegisterEventHandler(Request_ExchangeCashoutCOU1);       // Exchange Cashout
            
            RegisterEventHandler(RequestGetFreeCoin);                // Request Get Free Coin
        }

        public override void StopController()
        {
            base.StopController();
        }

        /// <summary>
        /// Resets both selections to their defaults and nulls every list cache, so each later list
        /// request fetches again. The telco denominations and rates are left as they are, but they
        /// are only read alongside cacheTelcoms, which is cleared here.
        /// </summary>
        private void ClearControllerData(params object[] param)
        {
            cacheTypeGetCate = ChargingType.CHARGING_PAYMENT;
            cacheIapMethod = PayDefine.GOOGLE;
            cacheListAgency = null;
            cacheSmsPackages = null;
            cacheSmsDetail = null;
            cacheTelcoms = null;
            cacheListExchangeItems = null;
            cacheListIapProducts = null;
            cacheCateChargingPayment = null;
            cacheCateExchange = null;
        }

        #region Request

        //Request get Captcha
        private void Request_GetCaptchaATH6(params object[] param)
        {
            // ATH6 carries no fields. Its reply's Url is handed to the view as a captcha image.
            var listener = new DataListener(OnResponse_GetCaptchaATH6);

            var optSend = new ATH6_Request();
            Network.Network.SendOperation(optSend, listener);
        }

        //Request give cash
        private void Request_GiveCashACC5(params object[] param)
        {
            // Argument order: user id (long), cash amount (long), note (string), OTP (int).
            var listener = new DataListener(OnResponse_GiveCashACC5);

            var optSend = new ACC5_Request
                              {
                                  UserId = (long)param[0],
                                  Cash = (long)param[1],
                                  Note = (string)param[2],
                                  OTP = (int)param[3]
                              };

            Network.Network.SendOperation(optSend, listener);
        }

        //Request get otp
        private void Request_GetOtpACC6(params object[] param)
        {
            var listener = new DataListener(OnResponse_GetOtpACC6);

            // The only argument is the phone number string.
            GameProtocol.ACC.ACC6_Request optSend = new ACC6_Request { PhoneNumber = (string)param[0] };
            Network.Network.SendOperation(optSend, listener);
        }

        //Request Get List Agency
        private void Request_GetListAgencyACC8(params object[] param)
        {
            // The agency list is fetched at most once while the cache holds entries. An empty
            // reply leaves the length check failing, so the next call asks the server again.
            if (this.cacheListAgency != null && this.cacheListAgency.Length > 0)
            {
                this.View.OnUpdateView("Agency_ShowListAgency", new object[] { cacheListAgency });
            }
            else
            {
                var listener = new DataListener(OnResponse_GetListAgencyACC8);

                var optSend = new ACC8_Request();

                Network.Network.SendOperation(optSend, listener);
            }
        }

        //Request Charging Giftcode
        private void Request_ChargingGiftcodeACC9(params object[] param)
        {
            var listener = new DataListener(OnResponse_ChargingGiftcodeACC9);

            // Argument order: giftcode, then captcha text, both strings.
            var optSend = new ACC9_Request
                              {
                                  GiftCode = (string)param[0],
                                  Captcha = (string)param[1]
                              };

            Network.Network.SendOperation(optSend, listener);
        }

        //Request Get cate Charging Payment
        private void Request_GetCateChargingPAY0(params object[] param)
        {
            // The type is stored before the cache check so that OnResponse_GetCateChargingPAY0
            // knows which side to fill. param[0] is expected to be a boxed byte, 0 for payment or
            // 1 for exchange. Example: (byte)1 while cacheCateExchange holds entries shows
            // Exchange_ShowListCate without sending PAY0.
            this.cacheTypeGetCate = (ChargingType)(byte)param[0];
            if (cacheTypeGetCate == ChargingType.CHARGING_PAYMENT && cacheCateChargingPayment != null && cacheCateChargingPayment.Length > 0)
                this.View.OnUpdateView("Payment_ShowListCate", new object[] { cacheCateChargingPayment });
            else if (cacheTypeGetCate == ChargingType.EXCHANGE && cacheCateExchange != null && cacheCateExchange.Length > 0)
                this.View.OnUpdateView("Exchange_ShowListCate", new object[] { cacheCateExchange });
            else
            {
                // No usable cache for the selected type, so the same byte is sent to the server as
                // Type.
                var listener = new DataListener(OnResponse_GetCateChargingPAY0);

                var optSend = new PAY0_Request
                                  {
                                      Type = (byte)param[0]
                                  };

                Network.Network.SendOperation(optSend, listener);
            }
        }

        //Request Get List Iap Package
        private void Request_GetListIAPPackagePAY1(params object[] param)
        {
            // param[0] is unboxed as PayDefine and later narrowed to a byte for the PAY1 request.
            cacheIapMethod = (PayDefine)param[0];

            // With products cached, the selected method only decides which view update receives
            // them. A method other than GOOGLE or APPLE shows nothing and sends nothing.
            if (this.cacheListIapProducts != null && this.cacheListIapProducts.Length > 0)
            {
                if (cacheIapMethod == PayDefine.GOOGLE)
                    this.View.OnUpdateView("Payment_ShowListIapGoogle", new object[] { this.cacheListIapProducts });
                else if (cacheIapMethod == PayDefine.APPLE)
                    this.View.OnUpdateView("Payment_ShowListIapApple", new object[] { this.cacheListIapProducts });
            }
            else
            {
                var listener = new DataListener(OnResponse_GetListIAPPackagePAY1);

                var optSend = new PAY1_Request
                                  {
                                      Type = (byte)cacheIapMethod
                                  };

                Network.Network.SendOperation(optSend, listener);
            }
        }

        //Request Charging Card Telcom
        private void Request_ChargingCardTelcomPAY2(params object[] param)
        {
            var listener = new DataListener(OnResponse_ChargingCardTelcomPAY2);

            // Argument order: telco, card number, serial, all strings.
            var optSend = new PAY2_Request
                              {
                                  Telco = (string)param[0],
                                  CardNumber = (string)param[1],
                                  Seri = (string)param[2]
                              };

            Network.Network.SendOperation(optSend, listener);
        }

        //Request Apple Billing
        private void Request_AppleBillingPAY3(params object[] param)
        {
            var listener = new DataListener(OnResponse_AppleBillingPAY3);

            // The single argument is the Apple purchase receipt string, forwarded to the server
            // unchanged.
            var optSend = new PAY3_Request { Receipt = (string)param[0] };

            Network.Network.SendOperation(optSend, listener);
        }

        //Request Google Billing
        private void Request_GoogleBillingPAY4(params object[] param)
        {
            var listener = new DataListener(OnResponse_GoogleBillingPAY4);

            // Argument order: the Google purchase's signed data, then its signature.
            var optSend = new PAY4_Request
                              {
                                  SignedData = (string)param[0],
                                  Signature = (string)param[1]
                              };

            Network.Network.SendOperation(optSend, listener);
        }

        //Request get List Telco
        private void Request_GetListTelcomPAY5(params object[] param)
        {
            // Shares cacheTypeGetCate with the category request. The telco array is the same for
            // both sides; only the denominations and rate differ: charging uses
            // cacheKindOfCharging and cacheRateCharging, exchange uses the cashout pair.
            this.cacheTypeGetCate = (ChargingType)(byte)param[0];

            if (this.cacheTelcoms != null && this.cacheTelcoms.Length > 0)
            {
                if (this.cacheTypeGetCate == ChargingType.CHARGING_PAYMENT)
                    this.View.OnUpdateView("Payment_ShowListTelcom", new object[] { this.cacheTelcoms, this.cacheKindOfCharging, this.cacheRateCharging});
                else if (this.cacheTypeGetCate == ChargingType.EXCHANGE)
                    this.View.OnUpdateView("Exchange_ShowListTelcom", new object[] { this.cacheTelcoms, this.cacheKindOfCashout, this.cacheRateCashout });
            }
            else
            {
                var listener = new DataListener(OnResponse_GetListTelcomPAY5);

                var optSend = new PAY5_Request();

                Network.Network.SendOperation(optSend, listener);
            }

        }

        //Request Get List SMS Packages
        private void Request_GetListSMSPackagePAY6(params object[] param)
        {
            // Replay needs both SMS arrays to be non-empty. If either is missing, PAY6 refetches
            // both.
            if (this.cacheSmsPackages != null && this.cacheSmsPackages.Length > 0 && this.cacheSmsDetail != null && this.cacheSmsDetail.Length > 0)
                this.View.OnUpdateView("Sms_ShowListPackages", new object[] { this.cacheSmsPackages, this.cacheSmsDetail });
            else
            {
                var listener = new DataListener(OnResponse_GetListSMSPackagePAY6);

                var optSend = new PAY6_Request();

                Network.Network.SendOperation(optSend, listener);
            }
        }

        //Request Get List Exchange Item
        private void Request_GetListExchangeItemCOU0(params object[] param)
        {
            // Same cache-or-fetch pattern as the agency list, using the COU0 exchange item list.
            if (this.cacheListExchangeItems != null && this.cacheListExchangeItems.Length > 0)
            {
                this.View.OnUpdateView("Exchange_ShowListExchangeItems", new object[] { this.cacheListExchangeItems });
            }
            else
            {
                var listener = new DataListener(OnResponse_GetListExchangeItemCOU0);

                var optSend = new COU0_Request();

                Network.Network.SendOperation(optSend, listener);
            }
            
        }

        //Request Exchange Cashout
        private void Request_ExchangeCashoutCOU1(params object[] param)
        {
            var listener = new DataListener(OnResponse_ExchangeCashoutCOU1);

            // Argument order: item id, telco, cash. Cash here is an int, unlike the long used by
            // ACC5.
            var optSend = new COU1_Request
                              {
                                  ItemId = (string)param[0],
                                  Telco = (string)param[1],
                                  Cash = (int)param[2]
                              };

            Network.Network.SendOperation(optSend, listener);
        }

        #endregion

        #region Response

        /// <summary>
        /// Each response coroutine builds a typed response from the raw dictionary. A non-zero
        /// ErrorCode shows ErrorMsg in an error dialog and ends the coroutine early. Otherwise
        /// state and view are updated.
        /// </summary>
        private IEnumerator OnResponse_GetCaptchaATH6(string coderun, Dictionary<byte, object> data)
        {
            var response = new ATH6_Response(data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            this.View.OnUpdateView("Payment_ShowCaptchaImage",
                                   new object[] { response.Url });
            yield return null;
        }

        private IEnumerator OnResponse_GiveCashACC5(string coderun, Dictionary<byte, object> data)
        {
            var response = new ACC5_Response(data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            // The global balance is set before the broadcast, so listeners that read UserInfo.CASH
            // on CashChanged see the new value.
            ClientConfig.UserInfo.CASH = response.Cash;
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            // On success ErrorMsg travels as the message text next to the new balance.
            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.ErrorMsg);
        }

        private IEnumerator OnResponse_GetOtpACC6(string coderun, Dictionary<byte, object> data)
        {
            var response = new GameProtocol.ACC.ACC6_Response(data);
            // Three outcomes: ErrorCode 2 sends the message to ShowMessageAndUpdatePhone, 0
            // applies the returned cash like a give-cash success, and any other code shows the
            // error dialog.
            if (response.ErrorCode == 2)
            {
                this.View.OnUpdateView("ShowMessageAndUpdatePhone", response.ErrorMsg);
            }
            else if (response.ErrorCode == 0)
            {
                ClientConfig.UserInfo.CASH = response.Cash;
                BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);
                this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.ErrorMsg);
            }
            else
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
            }
            yield return null;
        }

        private IEnumerator OnResponse_GetListAgencyACC8(string coderun, Dictionary<byte, object> data)
        {
            // No ErrorCode check here. Distributors are cached and shown as returned, and a null
            // array keeps the cache null so the next request refetches.
            var response = new ACC8_Response(data);

            this.cacheListAgency = response.Distributors;

            this.View.OnUpdateView("Agency_ShowListAgency", new object[] { response.Distributors });
            yield return null;
        }

        private IEnumerator OnResponse_ChargingGiftcodeACC9(string coderun, Dictionary<byte, object> data)
        {
            var response = new ACC9_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }
            ClientConfig.UserInfo.CASH = response.Cash;
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.ErrorMsg);
            yield return null;
        }

        private IEnumerator OnResponse_GetCateChargingPAY0(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY0_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            // Reads the type saved by the latest category or telco request to decide which cache
            // receives Cates and which view update shows it.
            if (cacheTypeGetCate == ChargingBoxController.ChargingType.CHARGING_PAYMENT)
            {
                this.cacheCateChargingPayment = response.Cates;

                this.View.OnUpdateView("Payment_ShowListCate",
                                       new object[] { this.cacheCateChargingPayment });
            }
            else if(cacheTypeGetCate == ChargingBoxController.ChargingType.EXCHANGE)
            {
                this.cacheCateExchange = response.Cates;
                this.View.OnUpdateView("Exchange_ShowListCate",
                                       new object[] { this.cacheCateExchange });
            }
            yield return null;
        }

        private IEnumerator OnResponse_GetListIAPPackagePAY1(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY1_Response(data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            // The product list is cached without noting which store it came from, then shown
            // through the update for the currently selected method.
            this.cacheListIapProducts = response.Products;
            if(cacheIapMethod == PayDefine.GOOGLE)
                this.View.OnUpdateView("Payment_ShowListIapGoogle", new object[] { this.cacheListIapProducts });
            else if (cacheIapMethod == PayDefine.APPLE)
                this.View.OnUpdateView("Payment_ShowListIapApple", new object[] { this.cacheListIapProducts });
        }

        private IEnumerator OnResponse_ChargingCardTelcomPAY2(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY2_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }
            ClientConfig.UserInfo.CASH = response.Cash;
            // A card charge also updates VIP points and VIP level, but only CashChanged is
            // broadcast. The text shown is Msg rather than ErrorMsg.
            ClientConfig.UserInfo.VIP_POINT = response.VipPoint;
            ClientConfig.UserInfo.VIP = response.VipId;

            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.Msg);

            yield return null;
        }

        private IEnumerator OnResponse_AppleBillingPAY3(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY3_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }
            ClientConfig.UserInfo.CASH = response.Cash;
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.Msg);
            yield return null;
        }

        private IEnumerator OnResponse_GoogleBillingPAY4(string coderun, Dictionary<byte, object> data)
        {
            // Sent to the view before the error check, so it happens for failed and successful
            // Google billing replies alike.
            this.View.OnUpdateView("BillingResponseHandler");

            var response = new PAY4_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }
            ClientConfig.UserInfo.CASH = response.Cash;
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.Msg);

            yield return null;
        }

        private IEnumerator OnResponse_GetListTelcomPAY5(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY5_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            // Every telco field is cached at once, whatever the selected type. A later request for
            // the other side is then served from cache with its own denominations and rate.
            this.cacheTelcoms = response.TelcoDetails;
            this.cacheKindOfCharging = response.KindOfCharging;
            this.cacheRateCharging = response.RateCharing;

            this.cacheKindOfCashout = response.KindOfCashout;
            this.cacheRateCashout = response.RateCashout;

            // Example: after Request_GetListTelcomPAY5 with (byte)1, the reply goes to
            // Exchange_ShowListTelcom with KindOfCashout and RateCashout, while the charging pair
            // is still cached for later.
            if (cacheTypeGetCate == ChargingType.CHARGING_PAYMENT)
                this.View.OnUpdateView("Payment_ShowListTelcom", response.TelcoDetails, response.KindOfCharging, response.RateCharing);
            else if(cacheTypeGetCate == ChargingType.EXCHANGE)
                this.View.OnUpdateView("Exchange_ShowListTelcom", response.TelcoDetails, response.KindOfCashout, response.RateCashout);
            yield return null;
        }

        private IEnumerator OnResponse_GetListSMSPackagePAY6(string coderun, Dictionary<byte, object> data)
        {
            var response = new PAY6_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            // Both arrays are cached together because the replay check in
            // Request_GetListSMSPackagePAY6 requires both.
            this.cacheSmsPackages = response.SmsPackages;
            this.cacheSmsDetail = response.Sms;

            this.View.OnUpdateView("Sms_ShowListPackages", response.SmsPackages, this.cacheSmsDetail);
        }

        //Response Get List Exchange Item
        private IEnumerator OnResponse_GetListExchangeItemCOU0(string coderun, Dictionary<byte, object> data)
        {
            var response = new COU0_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            // A successful reply fills the cache, so later item requests replay it until
            // ClearControllerData runs.
            this.cacheListExchangeItems = response.Items;
            this.View.OnUpdateView("Exchange_ShowListExchangeItems", new object[] { response.Items });
            yield return null;
        }

        //Response Exchange Cashout
        private IEnumerator OnResponse_ExchangeCashoutCOU1(string coderun, Dictionary<byte, object> data)
        {
            var response = new COU1_Response(data);

            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog",
                                       new object[]
                                       {
                                           response.ErrorMsg
                                       });
                yield break;
            }

            // An exchange lowers the balance on the server. The returned Cash replaces the local
            // value and is broadcast like the charging results.
            ClientConfig.UserInfo.CASH = response.Cash;
            BroadcastReceiver.Instance.BroadcastMessage(MessageCode.APP, MessageType.CashChanged);

            this.View.OnUpdateView("Payment_UpdateCashAfterCharging", response.Cash, response.ErrorMsg);
            yield return null;
        }

        #endregion
    }
}
