/*
 * Drives the home screen's sign-in flow: it hands request methods for login, registration, logout,
 * Facebook login, captcha, game list and EVN1 to RegisterEventHandler, and sends each request as a
 * network operation with a DataListener. Each response coroutine checks ErrorCode, writes results
 * into the shared ClientConfig.UserInfo, and tells the view what to do through string-named
 * OnUpdateView calls. On first start it starts the network, initialises the client config and
 * registers the custom Photon types. When the base class reports the network ready, a UDT0 request
 * loads feature flags and links. Server pushes for ATH, MSG and ACC codes come in through
 * HandlePush. Login and register requests keep the typed credentials in two fields until the
 * matching response arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppConfig;
using Broadcast;
using CoreBase.Controller;
using ExitGames.Client.Photon;
using GameProtocol.ACC;
using GameProtocol.ANN;
using GameProtocol.ATH;
using GameProtocol.MSG;
using GameProtocol.PAY;
using Home.Interface;
using Listener;
using Network;
using UnityEngine;
using Utilities.Custom;
using static Utilities.Custom.ExtraEx;
using static Utilities.Custom.DataDispatcher;
using GameProtocol.UDT;
using GameProtocol.COU;
using GameProtocol.SLT;
using GameProtocol.DOG;
using GameProtocol.MPK;
using GameProtocol.MBS;
using GameProtocol.SLF;
using GameProtocol.EVN;
using GameProtocol.BSF;
using GameProtocol.SPN;
using GameConfig = AppConfig.GameConfig;

namespace BrareVo.Home.Controller
{
    public class HomeController : ScreenController
    {
        /// <summary>
        /// Username from the last ATH0 or ATH1 request, held until its response arrives. A
        /// successful login copies it into UserInfo.UNAME and then clears it. A successful
        /// registration passes it to the view but does not clear it. A failed response leaves it in
        /// place until the next request overwrites it.
        /// </summary>
        private string cacheUsername = string.Empty;

        /// <summary>
        /// Password counterpart of cacheUsername, with the same lifetime: cleared only after a
        /// successful ATH0 login.
        /// </summary>
        private string cachePassword = string.Empty;

        public HomeController(IView view) : base(view)
        {
        }

        /// <summary>
        /// The base class starts first, then the request methods are handed to
        /// RegisterEventHandler, and only then is the network state checked.
        /// </summary>
        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_LoginATH0); //ATH0
            RegisterEventHandler(Request_RegisterATH1); //ATH1
            RegisterEventHandler(Request_LogoutATH2); //ATH2
            RegisterEventHandler(Request_LoginFacebookATH5); //ATH5
            RegisterEventHandler(Request_GetCaptchaATH6); //ATH6
            RegisterEventHandler(Request_GetListGameATH8); //ATH8

            RegisterEventHandler(Request_EVN1); //EVN1
            // When no connection exists yet, three steps run: the network is started, the client
            // config is initialised and the custom serialisable types are registered. When a
            // connection already exists, those steps are skipped; the view is asked to reload its
            // scene data and to rebuild its header layout with false.
            if (!Network.Network.IsNetworkConnected())
            {
                Network.Network.StartNetwork();
                ClientConfig.InitClient();
                // Custom Photon types are registered only in this branch. Reaching the home screen
                // with the network already connected does not register them again.
                RegisterCustomObjects();
            }
            else
            {
                View.OnUpdateView("RequestGetSceneData");
                View.OnUpdateView("ReModifyHeaderLayout", false);
            }
        }

        public override void StopController()
        {
            base.StopController();
        }

        #region Handle Push 

        /// <summary>
        /// Subscribes this controller to pushes for the ATH, MSG and ACC request codes and to APP
        /// broadcast messages. UnregisterPushHandlers removes exactly these four, so any code added
        /// here must also be removed there.
        /// </summary>
        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            PushManager.Instance.RegisterPushHandler(GameConfig.RequestCode.ATH, this);
            PushManager.Instance.RegisterPushHandler(GameConfig.RequestCode.MSG, this);
            PushManager.Instance.RegisterPushHandler(GameConfig.RequestCode.ACC, this);
            BroadcastReceiver.Instance.AddMessenger(MessageCode.APP, this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler(GameConfig.RequestCode.ATH, this);
            PushManager.Instance.UnRegisterPushHandler(GameConfig.RequestCode.MSG, this);
            PushManager.Instance.UnRegisterPushHandler(GameConfig.RequestCode.ACC, this);
            BroadcastReceiver.Instance.RemoveMessenger(MessageCode.APP, this);
        }

        /// <summary>
        /// coderun is a request code joined with a number, for example "ACC5". Any code not listed,
        /// such as "ATH1" or "MSG0", matches no case, and the iterator ends without yielding
        /// anything.
        /// </summary>
        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            switch (coderun)
            {
                case "ATH0":
                    yield return OnPush_LoginOnOtherDeviceATH0(data);
                    break;
                case "MSG2":
                    yield return OnPush_GetBroadCastMSG2(data);
                    break;
                case "ACC5":
                    yield return OnPush_GiveCashACC5(data);
                    break;
            }
        }

        /// <summary>
        /// ATH0 push: only its Message is forwarded, to the view's OnLoginOnOtherDeviceATH0
        /// handler. No UserInfo fields are changed here.
        /// </summary>
        private IEnumerator OnPush_LoginOnOtherDeviceATH0(Dictionary<byte, object> data)
        {
            ATH0_Push push = new ATH0_Push(data);
            View.OnUpdateView("OnLoginOnOtherDeviceATH0", push.Message);
            yield return null;
        }

        /// <summary>
        /// MSG2 push: the list of broadcast messages is passed to the view as it is.
        /// </summary>
        private IEnumerator OnPush_GetBroadCastMSG2(Dictionary<byte, object> data)
        {
            MSG2_Push push = new MSG2_Push(data);
            View.OnUpdateView("OnGetBroadCastMSG2", push.Messages);
            yield return null;
        }

        /// <summary>
        /// The new cash, VIP id and VIP points are written to UserInfo before the view refreshes,
        /// so UpdateCashAfterReceive and UpdateVipIconBottom read the pushed values. The push's
        /// Message is then shown through the error dialog.
        /// </summary>
        private IEnumerator OnPush_GiveCashACC5(Dictionary<byte, object> data)
        {
            ACC5_Push push = new ACC5_Push(data);
            ClientConfig.UserInfo.CASH = push.Cash;
            ClientConfig.UserInfo.VIP = push.VipId;
            ClientConfig.UserInfo.VIP_POINT = push.VipPoint;

            View.OnUpdateView("UpdateCashAfterReceive");
            View.OnUpdateView("UpdateVipIconBottom");
            View.OnUpdateView("ShowErrorDialog", push.Message);
            yield return null;
        }

        #endregion

        #region Request

        /// <summary>
        /// The param array is ignored. The EVN1 request carries no fields, and its response is
        /// shown as popups.
        /// </summary>
        private void Request_EVN1(params object[] param)
        {
            DataListener listener = new DataListener(OnResponse_EVN1);
            EVN1_Request request = new EVN1_Request();
            Network.Network.SendOperation(request, listener);

        }

        /// <summary>
        /// Expects param[0] username, param[1] password and param[2] a LoginType. Fewer than three
        /// elements throw IndexOutOfRangeException; elements of the wrong type throw
        /// InvalidCastException. LOGIN_TYPE is set at once, before the server answers, so it holds
        /// even if the login then fails.
        /// </summary>
        private void Request_LoginATH0(params object[] param)
        {
            string username = (string)param[0];
            string password = (string)param[1];
            ClientConfig.UserInfo.LoginType type = (ClientConfig.UserInfo.LoginType)param[2];
            ClientConfig.UserInfo.LOGIN_TYPE = type;
            cacheUsername = username;
            cachePassword = password;


            // The stored SESSION from an earlier successful login is sent with the credentials.
            // SenderId is the hash code of this particular listener.
            DataListener listener = new DataListener(OnResponse_LoginATH0);
            ATH0_Request request = new ATH0_Request
            {
                Username = username,
                Password = password,
                Session = ClientConfig.UserInfo.SESSION,
                SenderId = listener.GetHashCode()
            };
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// Expects param[0] username, param[1] password and param[2] captcha text. The credentials
        /// are cached so that OnResponse_RegisterATH1 can pass them to the view.
        /// </summary>
        private void Request_RegisterATH1(params object[] param)
        {
            string username = (string)param[0];
            string password = (string)param[1];
            string captcha = (string)param[2];
            cacheUsername = username;
            cachePassword = password;

            DataListener listener = new DataListener(OnResponse_RegisterATH1);
            ATH1_Request request = new ATH1_Request
            {
                Username = username,
                Password = password,
                Captcha = captcha,
                SenderId = listener.GetHashCode()
            };
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// IS_LOGGED_IN is cleared locally before the request is sent. The flag is therefore false
        /// even if no logout response ever arrives, because OnResponse_LogoutATH2 does nothing.
        /// </summary>
        private void Request_LogoutATH2(params object[] param)
        {
            ClientConfig.UserInfo.IS_LOGGED_IN = false;
            DataListener listener = new DataListener(OnResponse_LogoutATH2);
            ATH2_Request request = new ATH2_Request();
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// Expects five strings in this order: Facebook id, full name, first name, last name,
        /// avatar. No credentials are cached on this path.
        /// </summary>
        private void Request_LoginFacebookATH5(params object[] param)
        {
            string facebookId = (string)param[0];
            string fullname = (string)param[1];
            string firstname = (string)param[2];
            string lastname = (string)param[3];
            string avatar = (string)param[4];

            DataListener listener = new DataListener(OnResponse_LoginFacebookATH5);
            ATH5_Request request = new ATH5_Request
            {
                FacebookID = facebookId,
                Fullname = fullname,
                Firstname = firstname,
                Lastname = lastname,
                Avatar = avatar,
                SenderId = listener.GetHashCode()
            };
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// OnResponse_RegisterATH1 also calls this with no arguments to fetch a fresh captcha;
        /// params then supplies an empty array, which is never read.
        /// </summary>
        private void Request_GetCaptchaATH6(params object[] param)
        {
            DataListener listener = new DataListener(OnResponse_GetCaptchaATH6);
            ATH6_Request request = new ATH6_Request();
            Network.Network.SendOperation(request, listener);
        }

        private void Request_GetListGameATH8(params object[] param)
        {
            DataListener listener = new DataListener(OnResponse_GetListGameATH8);
            ATH8_Request request = new ATH8_Request();
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// Handles the UDT0 response to the request sent from HandleNetworkReady. On a non-zero
        /// ErrorCode it shows the error and stops. The flags and HOME links then keep their earlier
        /// values, and OnConnectedSuccess is never raised.
        /// </summary>
        private IEnumerator UDT0_Handler(string CodeRun, Dictionary<byte, object> data)
        {
            UDT0_Response response = new UDT0_Response(data);

            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            // A flag becomes true only for the value 1; 0, 2 or any other value makes it false.
            ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE = response.IsExChange == 1;
            ClientConfig.UserInfo.IS_ACTIVE_AGENCY = response.IsDistributor == 1;
            // The WelvaTo flag is true only when the server sends a non-empty WelvaTo URL.
            ClientConfig.UserInfo.IS_ACTIVE_WELVATO = !string.IsNullOrEmpty(response.WelvaToUrl);
            // Hotline, policy, WelvaTo and fanpage links are stored under the HOME key for other
            // screens to read.
            DataDispatcher.Instance().SetExtras(GameConfig.KeyDatadispatcher.HOME
            ).PutExtra(GameConfig.KeyDatadispatcher.HOTLINE, response.Hotline
            ).PutExtra(GameConfig.KeyDatadispatcher.POLICY, response.PolicyUrl
            ).PutExtra(GameConfig.KeyDatadispatcher.WELVATO_URL, response.WelvaToUrl
            ).PutExtra(GameConfig.KeyDatadispatcher.WELVATO_IMG, response.WelvaToImage
            ).PutExtra(GameConfig.KeyDatadispatcher.FANPAGE_URL, response.FanpageUrl);

            // Sent only after the flags and links are stored, so the view can read them when it
            // reacts to OnConnectedSuccess.
            View.OnUpdateView("OnConnectedSuccess", true);
            yield return null;
        }

        /// <summary>
        /// Each call passes one protocol type together with its RegisterType code, serializer and
        /// deserializer to Network.RegisterPhotonObject.
        /// </summary>
        private void RegisterCustomObjects()
        {
            Network.Network.RegisterPhotonObject(typeof(AnnCate), AnnCate.RegisterType, AnnCate.Serialize, AnnCate.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Announce), Announce.RegisterType, Announce.Serialize, Announce.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(VipDetail), VipDetail.RegisterType, VipDetail.Serialize, VipDetail.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Distributor), Distributor.RegisterType, Distributor.Serialize, Distributor.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(TelcoDetail), TelcoDetail.RegisterType, TelcoDetail.Serialize, TelcoDetail.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(SmsPackage), SmsPackage.RegisterType, SmsPackage.Serialize, SmsPackage.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(SmsDetail), SmsDetail.RegisterType, SmsDetail.Serialize, SmsDetail.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Product), Product.RegisterType, Product.Serialize, Product.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(ChatDetail), ChatDetail.RegisterType, ChatDetail.Serialize, ChatDetail.Desserialize);
            // Spelled out in full because the GameConfig alias in this file points to
            // AppConfig.GameConfig, not to the ATH protocol type.
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ATH.GameConfig), GameProtocol.ATH.GameConfig.RegisterType, GameProtocol.ATH.GameConfig.Serialize, GameProtocol.ATH.GameConfig.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(EventDetail), EventDetail.RegisterType, EventDetail.Serialize, EventDetail.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(CashoutHistory), CashoutHistory.RegisterType, CashoutHistory.Serialize, CashoutHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(ItemCashout), ItemCashout.RegisterType, ItemCashout.Serialize, ItemCashout.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(WinLine), WinLine.RegisterType, WinLine.Serialize, WinLine.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Slot3History), Slot3History.RegisterType, Slot3History.Serialize, Slot3History.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(TopGame), TopGame.RegisterType, TopGame.Serialize, TopGame.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Player), Player.RegisterType, Player.Serialize, Player.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Segment), Segment.RegisterType, Segment.Serialize, Segment.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(DogRacing), DogRacing.RegisterType, DogRacing.Serialize, DogRacing.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(DogRacingHistory), DogRacingHistory.RegisterType, DogRacingHistory.Serialize, DogRacingHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(DogRacingHistoryByUser), DogRacingHistoryByUser.RegisterType, DogRacingHistoryByUser.Serialize, DogRacingHistoryByUser.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(PokerHistory), PokerHistory.RegisterType, PokerHistory.Serialize, PokerHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(BigSmallHistory), BigSmallHistory.RegisterType, BigSmallHistory.Serialize, BigSmallHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Slot5WinLine), Slot5WinLine.RegisterType, Slot5WinLine.Serialize, Slot5WinLine.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Slot5History), Slot5History.RegisterType, Slot5History.Serialize, Slot5History.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(Popup), Popup.RegisterType, Popup.Serialize, Popup.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(PlayerWinLose), PlayerWinLose.RegisterType, PlayerWinLose.Serialize, PlayerWinLose.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(PayCash), PayCash.RegisterType, PayCash.Serialize, PayCash.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(SlotPayCash), SlotPayCash.RegisterType, SlotPayCash.Serialize, SlotPayCash.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(SpinItem), SpinItem.RegisterType, SpinItem.Serialize, SpinItem.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(BSFHistory), BSFHistory.RegisterType, BSFHistory.Serialize, BSFHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(BSFHistoryByUser), BSFHistoryByUser.RegisterType, BSFHistoryByUser.Serialize, BSFHistoryByUser.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GiveCashHistory), GiveCashHistory.RegisterType, GiveCashHistory.Serialize, GiveCashHistory.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(ChargingHistory), ChargingHistory.RegisterType, ChargingHistory.Serialize, ChargingHistory.Desserialize);
        }

        #endregion

        #region Response

        /// <summary>
        /// On success the server's popups go to the view's DisplayPopupEVN1 handler. On failure
        /// only the error dialog is shown.
        /// </summary>
        private IEnumerator OnResponse_EVN1(string CodeRun, Dictionary<byte, object> data)
        {
            EVN1_Response response = new EVN1_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            View.OnUpdateView("DisplayPopupEVN1", response.Popups);

            yield return null;
        }

        /// <summary>
        /// Cached credentials are moved into UserInfo only when ErrorCode is 0. On failure the
        /// cache is left in place and no UserInfo field changes apart from LOGIN_TYPE, which the
        /// request already set.
        /// </summary>
        private IEnumerator OnResponse_LoginATH0(string coderun, Dictionary<byte, object> data)
        {
            ATH0_Response response = new ATH0_Response(data);

            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            ClientConfig.UserInfo.UNAME = cacheUsername;
            ClientConfig.UserInfo.PASSWORD = cachePassword;
            // Clearing here means a later registration response cannot pick up a password from
            // this login.
            cacheUsername = string.Empty;
            cachePassword = string.Empty;
            ClientConfig.UserInfo.USER_ID = response.UserId;
            ClientConfig.UserInfo.DISPLAY_NAME = response.Nickname;
            ClientConfig.UserInfo.AVATAR = response.Avatar;
            ClientConfig.UserInfo.CASH = response.Cash;
            ClientConfig.UserInfo.CASH_SAFE = response.CashSafe;
            ClientConfig.UserInfo.VIP = response.VipId;
            ClientConfig.UserInfo.IS_LOGGED_IN = true;
            // The stored session is sent back in the Session field of the next ATH0 request.
            ClientConfig.UserInfo.SESSION = response.Session;
            ClientConfig.UserInfo.PHONE = response.PhoneNumber;
            ClientConfig.UserInfo.TOTAL_SPIN = response.TotalSpin;

            View.OnUpdateView("OnLoginSuccess");

            yield return null;
        }

        /// <summary>
        /// On failure a new captcha is requested first, so ShowCaptchaImage fires after the error
        /// dialog. On success the server's ErrorMsg text is passed to OnRegisterSuccess with the
        /// cached credentials, and the cache is not cleared.
        /// </summary>
        private IEnumerator OnResponse_RegisterATH1(string coderun, Dictionary<byte, object> data)
        {

            ATH1_Response response = new ATH1_Response(data);

            if (response.ErrorCode != 0)
            {
                Request_GetCaptchaATH6();

                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("OnRegisterSuccess", response.ErrorMsg, cacheUsername, cachePassword);

            yield return null;
        }

        /// <summary>
        /// Ignores the logout response; the local logged-in flag was already cleared when the
        /// request was sent.
        /// </summary>
        private IEnumerator OnResponse_LogoutATH2(string coderun, Dictionary<byte, object> data)
        {
            yield return null;
        }

        /// <summary>
        /// On success only the server-returned Username and Password go to the view's
        /// OnRegisterFBSuccess handler. UserInfo is not updated on this path.
        /// </summary>
        private IEnumerator OnResponse_LoginFacebookATH5(string coderun, Dictionary<byte, object> data)
        {
            ATH5_Response response = new ATH5_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("OnRegisterFBSuccess", response.Username, response.Password);
            yield return null;
        }

        /// <summary>
        /// Passes only the captcha image URL to the view; the image itself is not fetched here.
        /// </summary>
        private IEnumerator OnResponse_GetCaptchaATH6(string coderun, Dictionary<byte, object> data)
        {
            ATH6_Response response = new ATH6_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("ShowCaptchaImage", response.Url);
            yield return null;
        }

        /// <summary>
        /// Passes the server's game list to DisplayListGame without filtering or sorting.
        /// </summary>
        private IEnumerator OnResponse_GetListGameATH8(string coderun, Dictionary<byte, object> data)
        {
            ATH8_Response response = new ATH8_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("DisplayListGame", response.Games);
            yield return null;
        }

        #endregion

        #region Handle Network 

        /// <summary>
        /// Assumes Msg is a UDT0_Response; any other type throws InvalidCastException. Only a
        /// failure is acted on, so a successful update leaves the view untouched.
        /// </summary>
        protected override void HandleNetworkUpdateChange(object Msg)
        {
            UDT0_Response response = (UDT0_Response)Msg;
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
            }
        }

        protected override void HandleNetworkDisconnect(object Msg)
        {
            base.HandleNetworkDisconnect(Msg);
        }

        protected override void HandleNetworkDeath(object Msg)
        {
            base.HandleNetworkDeath(Msg);
        }

        /// <summary>
        /// After base handling the view is told to reload its scene data, the same request that
        /// StartController makes when the network is already connected.
        /// </summary>
        protected override void HandleNetworkLostSession(object Msg)
        {
            base.HandleNetworkLostSession(Msg);
            View.OnUpdateView("RequestGetSceneData");
        }

        protected override void HandleNetworkConnecting(object Msg)
        {
            base.HandleNetworkConnecting(Msg);
        }

        /// <summary>
        /// Assumes Msg is an ATH0_Response. A null or empty GameId also raises OnLoginSuccess.
        /// RequestGetSceneData is sent whether or not GameId is set.
        /// </summary>
        protected override void HandleNetworkReconnected(object Msg)
        {
            base.HandleNetworkReconnected(Msg);

            ATH0_Response response = (ATH0_Response)Msg;
            if (string.IsNullOrEmpty(response.GameId))
            {
                View.OnUpdateView("OnLoginSuccess");
            }

            View.OnUpdateView("RequestGetSceneData");
        }

        /// <summary>
        /// Once the base class reports the network ready, a UDT0 request goes out with the device
        /// id, language, platform and app version. UDT0_Handler then stores the feature flags and
        /// HOME links from the reply.
        /// </summary>
        protected override void HandleNetworkReady(object Msg)
        {
            base.HandleNetworkReady(Msg);
            //UDT0_Request

            UDT0_Request request = new UDT0_Request
            {
                DeviceID = ClientConfig.HardWare.IMEI,
                Language = ClientConfig.Language.LANG,
                Platform = ClientConfig.HardWare.PLATFORM,
                Version = ClientConfig.SoftWare.VERSION
            };

            DataListener listener = new DataListener(UDT0_Handler);
            Network.Network.SendOperation(request, listener);
        }

        #endregion
    }
}
