/*
 * Lets the MiniPoker history popup fetch the player's hands: after StartController registers the
 * handler, each RequestList_MPK3 event sends one MPK3 request, and its reply is parsed and handed
 * back only when it carries no error.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.MPK;
using Interface;
using Listener;

namespace BrareVo.MiniPoker
{
    /// <summary>
    /// The RequestList_MPK3 event sends an MPK3 request, and the player's returned hands reach the
    /// view as Response_MPK3.
    /// </summary>
    public class MiniPokerHistoryController : UIController
    {
        public MiniPokerHistoryController(IView view) : base(view) { }

        public override void StartController()
        {
            base.StartController();
            // The view raises this handler with the string "RequestList_MPK3", which matches the
            // method's name.
            RegisterEventHandler(RequestList_MPK3);
        }

        private void RequestList_MPK3(params object[] param)
        {
            DataListener onResponse = new DataListener(OnResponse_ListMPK3);
            Network.Network.SendOperation(new MPK3_Request(), onResponse);
        }

        private IEnumerator OnResponse_ListMPK3(string coderun, Dictionary<byte, object> data)
        {
            MPK3_Response response = new MPK3_Response(data);
            // On a non-zero error code the view gets no update, so it keeps whatever rows it
            // already shows.
            if (response.ErrorCode == 0)
            {
                View.OnUpdateView("Response_MPK3", response.Histories);
            }
            yield return null;
        }
    }
}
