/*
 * Runs a chat panel: on start it registers the list and send handlers and asks for the chat list,
 * then turns each server reply into a view update. Both requests carry TYPE_CHAT as their type. A
 * non-zero error code becomes a "ShowErrorDialog" update with the server message; otherwise the
 * list goes to "Response_MSG1" and a successful send to "Response_MSG0".
 */
using CoreBase.Controller;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using View;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiChatController : UIController
    {
        public static byte TYPE_CHAT = 0;

        public TrenDuoiChatController(Interface.IView view) : base(view) { }
        public override void StartController()
        {
            base.StartController();

            // Registered by method name, so the view reaches them through OnHandleUIEvent with
            // these same strings, as the chat script's three-second refresh and send do.
            RegisterEventHandler(RequestGetListChat_MSG1);
            RegisterEventHandler(RequestChat_MSG0);

            RequestGetListChat_MSG1();
        }

        private void RequestGetListChat_MSG1(params object[] param)
        {
            var listener = new Listener.DataListener(OnResponse_MSG1);

            var request = new GameProtocol.MSG.MSG1_Request();
            request.Type = TYPE_CHAT;

            Network.Network.SendOperation(request, listener);
        }

        private IEnumerator OnResponse_MSG1(string CodeRun, Dictionary<byte, object> data)
        {
            GameProtocol.MSG.MSG1_Response response = new GameProtocol.MSG.MSG1_Response(data);

            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            View.OnUpdateView("Response_MSG1", response.Chats);
            yield return null;
        }

        private void RequestChat_MSG0(params object[] param)
        {
            // The view passes the trimmed text as the first parameter; a missing or non-string
            // argument throws here before anything is sent.
            var message = (string)param[0];

            var listener = new Listener.DataListener(OnResponse_MSG0);

            var request = new GameProtocol.MSG.MSG0_Request();
            request.Type = TYPE_CHAT;
            request.Message = message;

            Network.Network.SendOperation(request, listener);
        }

        private IEnumerator OnResponse_MSG0(string CodeRun, Dictionary<byte, object> data)
        {
            GameProtocol.MSG.MSG0_Response response = new GameProtocol.MSG.MSG0_Response(data);

            // A refused message shows the server's message, as a failed list does.
            if (response.ErrorCode != 0)
            {
                View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            View.OnUpdateView("Response_MSG0");
            yield return null;
        }

    }
}
