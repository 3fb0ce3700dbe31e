/*
 * Fetches a top list for one game id. Once the controller is started, its registered handler
 * RequestList_SLT4 sends an SLT4 request with that id, and the response coroutine parses the data
 * and passes its Tops to the view under the name Response_ListSLT4.
 */
using CoreBase.Controller;
using DG.Tweening;
using GameProtocol;
using GameProtocol.SLT;
using Listener;
using Network;
using System.Collections;
using System.Collections.Generic;

namespace BrareVo
{
    public class PopupVinhDanhController : UIController
    {
        string gameId;
        public PopupVinhDanhController(Interface.IView view, string gameId) : base(view)
        {
            this.gameId = gameId;
        }

        public override void StartController()
        {
            base.StartController();
            // The request is sent only when this registered handler is triggered, not when the
            // controller starts.
            RegisterEventHandler(RequestList_SLT4);
        }

        public override void StopController()
        {
            base.StopController();
        }

        private void RequestList_SLT4(params object[] param)
        {
            SLT4_Request request = new SLT4_Request()
            {
                GameId = gameId,
            };
            DataListener listener = new DataListener(OnResponse_ListSLT4);
            Network.Network.SendOperation(request, listener);
        }
        private IEnumerator OnResponse_ListSLT4(string coderun, Dictionary<byte, object> data)
        {
            SLT4_Response response = new SLT4_Response(data);
            View.OnUpdateView("Response_ListSLT4", response.Tops);

            yield return null;
        }

    }
}
