/*
 * Turns UI events into BSF requests and BSF pushes into view updates. StartController lets the
 * base register push handling, registers the bet, leave and chat events under their method names,
 * and then joins the table at once; a reconnect joins again. A response with a non-zero error code
 * shows its message in an error dialog and stops, except the leave reply, which is ignored. A
 * successful join or bet passes the whole response object to the view.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.BSF;
using Interface;
using Listener;
using Network;

namespace Controller.GamePlay.TaiXiu
{
    /// <summary>
    /// Drives the Tai Xiu table: joins it when the screen starts (BSF0), bets on a door (BSF1),
    /// leaves it (BSF6) and chats (BSF9). The table's pushes (another player's bet, a new round,
    /// the result, the players, a chat message) go to the view.
    /// </summary>
    public class TaiXiuController : ScreenController
    {
        public TaiXiuController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_BettingBSF1);
            RegisterEventHandler(Request_LeaveTableBSF6);
            RegisterEventHandler(Request_ChatBSF9);
            // Joining comes last, so push handling and the event handlers are already registered
            // when the join is sent.
            Request_JoinTableBSF0();
        }

        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            // The module key is the code's three-letter prefix, so this one registration covers
            // every BSF push; codes not listed in HandlePush are ignored.
            PushManager.Instance.RegisterPushHandler("BSF", this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler("BSF", this);
        }

        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            // Each push is wrapped in its typed class and passed whole to the view, which picks
            // the fields it needs.
            switch (coderun)
            {
                case "BSF2":
                    View.OnUpdateView("Push_BettingBSF2", new BSF2_Push(data));
                    break;
                case "BSF3":
                    View.OnUpdateView("Push_NewRoundBSF3", new BSF3_Push(data));
                    break;
                case "BSF4":
                    View.OnUpdateView("Push_ResultBSF4", new BSF4_Push(data));
                    break;
                case "BSF5":
                    View.OnUpdateView("Push_PlayersBSF5", new BSF5_Push(data));
                    break;
                case "BSF9":
                    View.OnUpdateView("Push_ChatBSF9", new BSF9_Push(data));
                    break;
            }
            yield return null;
        }

        /// <summary>
        /// The server seats a player again after a reconnect only when asked.
        /// </summary>
        protected override void HandleNetworkReconnected(object Msg)
        {
            base.HandleNetworkReconnected(Msg);
            // Runs after the base has hidden the reconnecting indicator.
            Request_JoinTableBSF0();
        }

        #region BSF0

        /// <summary>
        /// The params parameter only matches the event delegate; the join is called directly and
        /// not registered, so the view cannot raise it by name.
        /// </summary>
        private void Request_JoinTableBSF0(params object[] param)
        {
            DataListener listener = new DataListener(OnResponse_JoinTableBSF0);
            Network.Network.SendOperation(new BSF0_Request(), listener);
        }

        private IEnumerator OnResponse_JoinTableBSF0(string coderun, Dictionary<byte, object> data)
        {
            BSF0_Response response = new BSF0_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("Response_JoinTableBSF0", response);
            yield return null;
        }

        #endregion

        #region BSF1

        /// <summary>
        /// param: the door as a boxed byte and the stake as a boxed long.
        /// </summary>
        private void Request_BettingBSF1(params object[] param)
        {
            // The casts unbox exactly: a door boxed as an int or a stake boxed as an int throws
            // InvalidCastException, so callers must box a byte and a long.
            BSF1_Request request = new BSF1_Request
            {
                Slot = (byte)param[0],
                CashBet = (long)param[1]
            };
            DataListener listener = new DataListener(OnResponse_BettingBSF1);
            Network.Network.SendOperation(request, listener);
        }

        private IEnumerator OnResponse_BettingBSF1(string coderun, Dictionary<byte, object> data)
        {
            BSF1_Response response = new BSF1_Response(data);
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            View.OnUpdateView("Response_BettingBSF1", response);
            yield return null;
        }

        #endregion

        #region BSF6

        /// <summary>
        /// Sent as the screen closes, so nothing waits for the reply.
        /// </summary>
        private void Request_LeaveTableBSF6(params object[] param)
        {
            DataListener listener = new DataListener(OnResponse_LeaveTableBSF6);
            Network.Network.SendOperation(new BSF6_Request(), listener);
        }

        private IEnumerator OnResponse_LeaveTableBSF6(string coderun, Dictionary<byte, object> data)
        {
            yield break;
        }

        #endregion

        #region BSF9

        private void Request_ChatBSF9(params object[] param)
        {
            // A null first parameter passes the string cast as null; a value of another type
            // throws.
            BSF9_Request request = new BSF9_Request { Message = (string)param[0] };
            DataListener listener = new DataListener(OnResponse_ChatBSF9);
            Network.Network.SendOperation(request, listener);
        }

        private IEnumerator OnResponse_ChatBSF9(string coderun, Dictionary<byte, object> data)
        {
            BSF9_Response response = new BSF9_Response(data);
            // On success nothing from this reply reaches the view; chat text arrives as BSF9
            // pushes.
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
            }
            yield return null;
        }

        #endregion
    }
}
