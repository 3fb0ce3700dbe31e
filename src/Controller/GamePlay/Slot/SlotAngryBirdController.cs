using System.Collections;
using System.Collections.Generic;
using AppConfig;
using CoreBase.Controller;
using GameProtocol.ACC;
using GameProtocol.SLT;
using Interface;
using Listener;
using View.GamePlay.Slot;

namespace Controller.GamePlay.Slot
{
    /// <summary>
    /// Controller of the AngryBird slot screen ("SLOT3"). It asks the server for the jackpot and
    /// the spins at the stake in SlotData.BLIND, and passes the logins elsewhere and the cash
    /// received to the screen.
    /// </summary>
    public class SlotAngryBirdController : ScreenController
    {
        private const string GAME_ID = "SLOT3";

        public SlotAngryBirdController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(RequestJackpot);
            RegisterEventHandler(RequestRollCell);
            RegisterEventHandler(StartNetWork);
        }

        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            PushManager.Instance.RegisterPushHandler(GameConfig.RequestCode.ATH, this);
            PushManager.Instance.RegisterPushHandler(GameConfig.RequestCode.ACC, this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler(GameConfig.RequestCode.ATH, this);
            PushManager.Instance.UnRegisterPushHandler(GameConfig.RequestCode.ACC, this);
        }

        /// <summary>
        /// The session is gone, so the player goes back to the lobby.
        /// </summary>
        protected override void HandleNetworkLostSession(object Msg)
        {
            base.HandleNetworkLostSession(Msg);
            View.OnUpdateView("ShowHome");
        }

        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            switch (coderun)
            {
                case "ATH0":
                    yield return OnPush_LoginOnOtherDeviceATH0(data);
                    break;
                case "ACC5":
                    yield return OnPush_GiveCashACC5(data);
                    break;
            }
        }

        /// <summary>
        /// The account logged in on another device. No later push reaches this screen.
        /// </summary>
        private IEnumerator OnPush_LoginOnOtherDeviceATH0(Dictionary<byte, object> data)
        {
            GameProtocol.ATH.ATH0_Push push = new GameProtocol.ATH.ATH0_Push(data);
            UnregisterPushHandlers();
            View.OnUpdateView("OnLoginOnOtherDeviceATH0", push.Message);
            yield return null;
        }

        /// <summary>
        /// Cash received: the balance, VIP and VIP points are the server's new values.
        /// </summary>
        private IEnumerator OnPush_GiveCashACC5(Dictionary<byte, object> data)
        {
            ACC5_Push push = new ACC5_Push(data);
            ClientConfig.UserInfo.CASH = push.Cash;
            ClientConfig.UserInfo.VIP = push.VipId;
            ClientConfig.UserInfo.VIP_POINT = push.VipPoint;
            View.OnUpdateView("UpdateCashChange");
            View.OnUpdateView("ShowNoti", push.Message);
            yield return null;
        }

        private void RequestJackpot(params object[] param)
        {
            SLT0_Request request = new SLT0_Request
            {
                Blind = SlotData.BLIND,
                GameId = GAME_ID
            };
            Network.Network.SendOperation(request, new DataListener(OnResponse_JackpotSLT0));
        }

        /// <summary>
        /// The event message is empty unless a jackpot event (x4) runs.
        /// </summary>
        private IEnumerator OnResponse_JackpotSLT0(string coderun, Dictionary<byte, object> data)
        {
            SLT0_Response response = new SLT0_Response(data);
            View.OnUpdateView("ShowJackPot", response.Jackpot, response.IconEvent);
            yield return null;
        }

        private void RequestRollCell(params object[] param)
        {
            SLT1_Request request = new SLT1_Request
            {
                Blind = SlotData.BLIND
            };
            Network.Network.SendOperation(request, new DataListener(OnResponse_RollCellSLT1));
        }

        /// <summary>
        /// The result goes to the screen as [0] total win, [1] 3x3 reels, [2] win lines, [3] win
        /// type, [4] 2x3 reels, [5] new balance.
        /// </summary>
        private IEnumerator OnResponse_RollCellSLT1(string coderun, Dictionary<byte, object> data)
        {
            SLT1_Response response = new SLT1_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorRollCell", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("ShowResultGame", response.TotalWin, response.Result3x3, response.WinLines,
                response.WinType, response.Result2x3, response.Cash);
            yield return null;
        }

        private void StartNetWork(params object[] param)
        {
            Network.Network.StartNetwork();
        }
    }
}
