/*
 * Controller behind the chat popup. It registers two UI event handlers that send MSG0 and MSG1
 * requests through Network.Network and routes the replies back to the view. MSG1 replies are shown
 * as chat messages or as an error dialog, and MSG0 replies are received but not used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameProtocol;
using GameProtocol.MSG;
using View.DialogEx;
using CoreBase.Controller;
using Interface;
using Network;



namespace BrareVo.Home.ChatBox
{
    public class ChatViewController : PopupController
    {
        public ChatViewController(IView view) : base(view)
        {

        }

        #region - Implement Controller

        public override void StartController()
        {
            base.StartController();

            RegisterEventHandler(new DlgHandleUIEvent(Request_MSG0));
            RegisterEventHandler(new DlgHandleUIEvent(Request_MSG1));
        }

        private void Request_MSG0(params object[] param)
        {
            // param[0] must be a boxed byte, because a boxed int fails this unboxing cast with
            // InvalidCastException. param[1] must be a string.
            byte type = (byte)param[0];
            string message = (string)param[1];

            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_MSG0);
            MSG0_Request request = new MSG0_Request
            {
                Type = type,
                Message = message,
            };
            Network.Network.SendOperation(request, dataListener);
        }

        private void Request_MSG1(params object[] param)
        {
            // Has the same boxed-byte requirement as Request_MSG0, and only the type is sent.
            byte type = (byte)param[0];

            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_MSG1);
            MSG1_Request request = new MSG1_Request
            {
                Type = type,
            };
            Network.Network.SendOperation(request, dataListener);
        }

        private IEnumerator OnResponse_MSG1(string CodeRun, Dictionary<byte, object> data)
        {
            MSG1_Response response = new MSG1_Response(data);
            // Any code other than SUCCESS shows ErrorMsg and ends the coroutine before the final
            // yield. Otherwise, Chats is passed to the view through the OnDisplayMessage update.
            if (response.ErrorCode != GameErrorCode.SUCCESS)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }
            else
            {
                View.OnUpdateView("OnDisplayMessage", response.Chats);
            }

            yield return null;
        }

        /// <summary>
        /// Yields once and ignores the reply data.
        /// </summary>
        private IEnumerator OnResponse_MSG0(string CodeRun, Dictionary<byte, object> Data)
        {
            yield return null;
        }

        #endregion


    }
}
