/*
 * Lets the TrenDuoi history popup fetch the player's rounds: after StartController registers the
 * handler, each RequestList_MBS3 event sends one MBS3 request, and its reply is parsed and handed
 * back only when it carries no error.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.MBS;
using Interface;
using Listener;

namespace BrareVo.TrenDuoi
{
    /// <summary>
    /// The RequestList_MBS3 event sends an MBS3 request, and the player's returned rounds reach the
    /// view as Response_MBS3.
    /// </summary>
    public class TrenDuoiPopupHistoryController : UIController
    {
        public TrenDuoiPopupHistoryController(IView view) : base(view) { }

        public override void StartController()
        {
            base.StartController();
            // The view raises this handler with the string "RequestList_MBS3", which matches the
            // method's name.
            RegisterEventHandler(RequestList_MBS3);
        }

        private void RequestList_MBS3(params object[] param)
        {
            DataListener onResponse = new DataListener(OnResponse_ListMBS3);
            Network.Network.SendOperation(new MBS3_Request(), onResponse);
        }

        private IEnumerator OnResponse_ListMBS3(string coderun, Dictionary<byte, object> data)
        {
            MBS3_Response response = new MBS3_Response(data);
            if (response.ErrorCode == 0)
            {
                // The view casts its whole param array to BigSmallHistory[], so the histories must
                // arrive as that array.
                View.OnUpdateView("Response_MBS3", response.Histories);
            }
            yield return null;
        }
    }
}
