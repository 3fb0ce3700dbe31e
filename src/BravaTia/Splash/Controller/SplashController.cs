/*
 * Drives the splash screen's first exchange with the server. StartController resets the stored
 * user info. If the network is not yet connected, it starts the network, initializes the client
 * config and registers the custom protocol types. When the base class reports the network ready, a
 * UDT0 request carrying device, language, platform and version is sent. UDT0_Handler stores the
 * reply's links and flags in DataDispatcher under the HOME key, then sends "OnConnectedSuccess" to
 * the view. The lost-session hook reads those stored values back, and the other network hooks
 * mostly pass through to ScreenController.
 */
using UnityEngine;
using GameProtocol.UDT;
using Utilities.Custom;
using System.Collections;
using CoreBase.Controller;
using Listener;

namespace BravaTia.Splash.Controller
{
    /// <summary>
    /// Passes its view to the ScreenController constructor and speaks to it only through
    /// View.OnUpdateView, using a string command name plus arguments such as "ShowErrorDialog",
    /// "OnConnectedSuccess" and "OnLoginSuccess".
    /// </summary>
    public class SplashController : ScreenController
    {

        public SplashController(Interface.IView view)
            : base(view)
        {

        }

        /// <summary>
        /// Runs the base start first, then clears the user info on every start, even when a
        /// connection already exists.
        /// </summary>
        public override void StartController()
        {
            base.StartController();
            AppConfig.ClientConfig.UserInfo.ClearUserInfo();
            // Only the unconnected branch does setup, in this order: StartNetwork, InitClient,
            // then RegisterCustomObjects. When already connected, none of the three runs, so the
            // custom types are registered only by a start that found no connection.
            if (!Network.Network.IsNetworkConnected())
            {
                Network.Network.StartNetwork();
                AppConfig.ClientConfig.InitClient();
                RegisterCustomObjects();
            }
            else
            {
            }
        }

        public override void StopController()
        {
            base.StopController();
        }

        /// <summary>
        /// Msg is cast directly to UDT0_Response, so any other type throws InvalidCastException,
        /// and null throws NullReferenceException at ErrorCode.
        /// </summary>
        protected override void HandleNetworkUpdateChange(object Msg)
        {
            UDT0_Response response = (UDT0_Response)Msg;
            // A nonzero ErrorCode sends ErrorMsg to "ShowErrorDialog". A zero code leaves the
            // method without any view update.
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                return;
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
        /// After the base handling, this sends "OnConnectedSuccess" again, this time from the
        /// latest version and bundle url that UDT0_Handler stored under HOME.
        /// </summary>
        protected override void HandleNetworkLostSession(object Msg)
        {
            base.HandleNetworkLostSession(Msg);
            // GetExtra is given null as its default, so before any successful UDT0 reply has been
            // stored, latest and bundleUrl may both reach the view as null.
            string latest = (string)DataDispatcher.Instance().GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME, AppConfig.GameConfig.KeyDatadispatcher.LATEST_VERSION, null);
            string bundleUrl = (string)DataDispatcher.Instance().GetExtra(AppConfig.GameConfig.KeyDatadispatcher.HOME, AppConfig.GameConfig.KeyDatadispatcher.BUNDLE_URL, null);
            View.OnUpdateView("OnConnectedSuccess", latest, bundleUrl);
        }

        protected override void HandleNetworkConnecting(object Msg)
        {
            base.HandleNetworkConnecting(Msg);
        }

        protected override void HandleNetworkReconnected(object Msg)
        {

            // The base handling runs first, then the reconnect is logged at error level before Msg
            // is examined.
            base.HandleNetworkReconnected(Msg);
            Debug.LogError("Reconnected !!!!");
            // Msg must be an ATH0_Response; the cast throws InvalidCastException for any other
            // type.
            GameProtocol.ATH.ATH0_Response response = (GameProtocol.ATH.ATH0_Response)Msg;
            // The view receives "OnLoginSuccess" only when the response GameId or the configured
            // GAMESERVER_HOST is null or empty. When both are set, nothing further happens in this
            // method.
            if (!string.IsNullOrEmpty(response.GameId) && !string.IsNullOrEmpty(AppConfig.ServerConfig.GAMESERVER_HOST))
            {
            }
            else
            {
                View.OnUpdateView("OnLoginSuccess");
            }
        }

        /// <summary>
        /// Runs after the base ready handling and opens the UDT0 exchange, whose reply is processed
        /// in UDT0_Handler.
        /// </summary>
        protected override void HandleNetworkReady(object Msg)
        {
            base.HandleNetworkReady(Msg);
            // Every request field is read from AppConfig.ClientConfig, which StartController
            // initializes with InitClient in its unconnected branch.
            UDT0_Request request = new UDT0_Request
            {
                DeviceID = AppConfig.ClientConfig.HardWare.IMEI,
                Language = AppConfig.ClientConfig.Language.LANG,
                Platform = AppConfig.ClientConfig.HardWare.PLATFORM,
                Version = AppConfig.ClientConfig.SoftWare.VERSION
            };

            // UDT0_Handler is wrapped in a DataListener so Network.Network.SendOperation can hand
            // the byte-keyed reply dictionary back to it.
            DataListener listener = new DataListener(UDT0_Handler);
            Network.Network.SendOperation(request, listener);
        }

        /// <summary>
        /// Handles the UDT0 reply as an iterator. It parses the dictionary into a UDT0_Response and
        /// stops on error. Otherwise it sets three user flags, stores the server settings under
        /// HOME, notifies the view, and yields once.
        /// </summary>
        private IEnumerator UDT0_Handler(string CodeRun, System.Collections.Generic.Dictionary<byte, object> data)
        {
            UDT0_Response response = new UDT0_Response(data);
            // On a nonzero ErrorCode the dialog is shown and yield break ends the handler, so a
            // failed reply changes no flags and stores no HOME values.
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            // Only the exact value 1 counts as active. For example, IsExChange 2 or 0 sets
            // IS_ACTIVE_EXCHANGE to false, and IsDistributor follows the same rule for
            // IS_ACTIVE_AGENCY.
            AppConfig.ClientConfig.UserInfo.IS_ACTIVE_EXCHANGE = response.IsExChange == 1 ? true : false;
            AppConfig.ClientConfig.UserInfo.IS_ACTIVE_AGENCY = response.IsDistributor == 1 ? true : false;
            // WelvaTo counts as active whenever the server sends a non-empty url.
            AppConfig.ClientConfig.UserInfo.IS_ACTIVE_WELVATO = !string.IsNullOrEmpty(response.WelvaToUrl);

            // All seven values go into one HOME entry through SetExtras and chained PutExtra
            // calls. HandleNetworkLostSession later reads LATEST_VERSION and BUNDLE_URL back from
            // this entry.
            DataDispatcher.Instance().SetExtras(AppConfig.GameConfig.KeyDatadispatcher.HOME)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.BUNDLE_URL, response.BundleUrl)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.HOTLINE, response.Hotline)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.POLICY, response.PolicyUrl)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.FANPAGE_URL, response.FanpageUrl)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.WELVATO_URL, response.WelvaToUrl)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.WELVATO_IMG, response.WelvaToImage)
                .PutExtra(AppConfig.GameConfig.KeyDatadispatcher.LATEST_VERSION, response.LatestVersion);
            // The latest version is passed on here. The lost-session path passes the stored
            // value or null instead.
            View.OnUpdateView("OnConnectedSuccess", response.LatestVersion, response.BundleUrl);
            // The single yield comes after all the work, so every assignment and the view update
            // happen before the iterator first pauses.
            yield return null;
        }

        /// <summary>
        /// Calls Network.Network.RegisterPhotonObject once per protocol type, passing the type, its
        /// RegisterType value and its Serialize and Desserialize members. It is called only from
        /// StartController's unconnected branch, after StartNetwork and InitClient.
        /// </summary>
        private void RegisterCustomObjects()
        {
            // The calls are grouped by protocol namespace: ANN, ACC, PAY, MSG, ATH, EVN and COU
            // first, then the game-specific groups marked below.
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ANN.AnnCate),
                                                               GameProtocol.ANN.AnnCate.RegisterType,
                                                               GameProtocol.ANN.AnnCate.Serialize,
                                                               GameProtocol.ANN.AnnCate.Desserialize);
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ANN.Announce),
                                                               GameProtocol.ANN.Announce.RegisterType,
                                                               GameProtocol.ANN.Announce.Serialize,
                                                               GameProtocol.ANN.Announce.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ACC.VipDetail),
                GameProtocol.ACC.VipDetail.RegisterType,
                GameProtocol.ACC.VipDetail.Serialize,
                GameProtocol.ACC.VipDetail.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ACC.Distributor),
                GameProtocol.ACC.Distributor.RegisterType,
                GameProtocol.ACC.Distributor.Serialize,
                GameProtocol.ACC.Distributor.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.PAY.TelcoDetail),
                GameProtocol.PAY.TelcoDetail.RegisterType,
                GameProtocol.PAY.TelcoDetail.Serialize,
                GameProtocol.PAY.TelcoDetail.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.PAY.SmsPackage),
                GameProtocol.PAY.SmsPackage.RegisterType,
                GameProtocol.PAY.SmsPackage.Serialize,
                GameProtocol.PAY.SmsPackage.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.PAY.SmsDetail),
                GameProtocol.PAY.SmsDetail.RegisterType,
                GameProtocol.PAY.SmsDetail.Serialize,
                GameProtocol.PAY.SmsDetail.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.PAY.Product),
                GameProtocol.PAY.Product.RegisterType,
                GameProtocol.PAY.Product.Serialize,
                GameProtocol.PAY.Product.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.MSG.ChatDetail),
                GameProtocol.MSG.ChatDetail.RegisterType,
                GameProtocol.MSG.ChatDetail.Serialize,
                GameProtocol.MSG.ChatDetail.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ATH.GameConfig),
                 GameProtocol.ATH.GameConfig.RegisterType,
                 GameProtocol.ATH.GameConfig.Serialize,
                 GameProtocol.ATH.GameConfig.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.EVN.EventDetail),
                GameProtocol.EVN.EventDetail.RegisterType,
                GameProtocol.EVN.EventDetail.Serialize,
                GameProtocol.EVN.EventDetail.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.COU.CashoutHistory),
                GameProtocol.COU.CashoutHistory.RegisterType,
                GameProtocol.COU.CashoutHistory.Serialize,
                GameProtocol.COU.CashoutHistory.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.COU.ItemCashout),
                GameProtocol.COU.ItemCashout.RegisterType,
                GameProtocol.COU.ItemCashout.Serialize,
                GameProtocol.COU.ItemCashout.Desserialize);

            // slot
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SLT.WinLine), GameProtocol.SLT.WinLine.RegisterType,
                GameProtocol.SLT.WinLine.Serialize,
                GameProtocol.SLT.WinLine.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SLT.Slot3History),
                GameProtocol.SLT.Slot3History.RegisterType,
                GameProtocol.SLT.Slot3History.Serialize,
                GameProtocol.SLT.Slot3History.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SLT.TopGame),
                GameProtocol.SLT.TopGame.RegisterType,
                GameProtocol.SLT.TopGame.Serialize,
                GameProtocol.SLT.TopGame.Desserialize);

            // Dog

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.DOG.Player), GameProtocol.DOG.Player.RegisterType,
                GameProtocol.DOG.Player.Serialize,
                GameProtocol.DOG.Player.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.DOG.Segment),
                GameProtocol.DOG.Segment.RegisterType,
                GameProtocol.DOG.Segment.Serialize,
                GameProtocol.DOG.Segment.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.DOG.DogRacing),
                GameProtocol.DOG.DogRacing.RegisterType,
                GameProtocol.DOG.DogRacing.Serialize,
                GameProtocol.DOG.DogRacing.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.DOG.DogRacingHistory),
                GameProtocol.DOG.DogRacingHistory.RegisterType,
                GameProtocol.DOG.DogRacingHistory.Serialize,
                GameProtocol.DOG.DogRacingHistory.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.DOG.DogRacingHistoryByUser),
                GameProtocol.DOG.DogRacingHistoryByUser.RegisterType,
                GameProtocol.DOG.DogRacingHistoryByUser.Serialize,
                GameProtocol.DOG.DogRacingHistoryByUser.Desserialize);

            // MPoker
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.MPK.PokerHistory),
                GameProtocol.MPK.PokerHistory.RegisterType,
                GameProtocol.MPK.PokerHistory.Serialize,
                GameProtocol.MPK.PokerHistory.Desserialize);

            // MBS3
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.MBS.BigSmallHistory),
                GameProtocol.MBS.BigSmallHistory.RegisterType,
                GameProtocol.MBS.BigSmallHistory.Serialize,
                GameProtocol.MBS.BigSmallHistory.Desserialize);

            // SLF5
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SLF.Slot5WinLine), GameProtocol.SLF.Slot5WinLine.RegisterType,
                GameProtocol.SLF.Slot5WinLine.Serialize,
                GameProtocol.SLF.Slot5WinLine.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SLF.Slot5History),
                GameProtocol.SLF.Slot5History.RegisterType,
                GameProtocol.SLF.Slot5History.Serialize,
                GameProtocol.SLF.Slot5History.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.EVN.Popup),
                GameProtocol.EVN.Popup.RegisterType,
                GameProtocol.EVN.Popup.Serialize,
                GameProtocol.EVN.Popup.Desserialize);

            // BSF
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.BSF.PlayerWinLose),
                GameProtocol.BSF.PlayerWinLose.RegisterType,
                GameProtocol.BSF.PlayerWinLose.Serialize,
                GameProtocol.BSF.PlayerWinLose.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.BSF.PayCash),
                GameProtocol.BSF.PayCash.RegisterType,
                GameProtocol.BSF.PayCash.Serialize,
                GameProtocol.BSF.PayCash.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.BSF.SlotPayCash),
                GameProtocol.BSF.SlotPayCash.RegisterType,
                GameProtocol.BSF.SlotPayCash.Serialize,
                GameProtocol.BSF.SlotPayCash.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.SPN.SpinItem),
                GameProtocol.SPN.SpinItem.RegisterType,
                GameProtocol.SPN.SpinItem.Serialize,
                GameProtocol.SPN.SpinItem.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.BSF.BSFHistory),
               GameProtocol.BSF.BSFHistory.RegisterType,
               GameProtocol.BSF.BSFHistory.Serialize,
               GameProtocol.BSF.BSFHistory.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.BSF.BSFHistoryByUser),
                GameProtocol.BSF.BSFHistoryByUser.RegisterType,
                GameProtocol.BSF.BSFHistoryByUser.Serialize,
                GameProtocol.BSF.BSFHistoryByUser.Desserialize);

            // A new custom type needs its own call in the same four-argument form, with all four
            // arguments taken from that same type.
            Network.Network.RegisterPhotonObject(typeof(GameProtocol.ACC.GiveCashHistory),
                GameProtocol.ACC.GiveCashHistory.RegisterType,
                GameProtocol.ACC.GiveCashHistory.Serialize,
                GameProtocol.ACC.GiveCashHistory.Desserialize);

            Network.Network.RegisterPhotonObject(typeof(GameProtocol.PAY.ChargingHistory),
                GameProtocol.PAY.ChargingHistory.RegisterType,
                GameProtocol.PAY.ChargingHistory.Serialize,
                GameProtocol.PAY.ChargingHistory.Desserialize);


        }
    }
}
