/*
 * Feeds the TrenDuoi trend popup: after StartController registers the handler, each Request_MBS1
 * event sends one MBS1 request. The recent results from a reply with no error go to the view.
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
    /// The Request_MBS1 event asks for the round state, and the recent results it holds reach the
    /// view as Response_MBS1.
    /// </summary>
    public class TrenDuoiPopupSoiCauController : UIController
    {
        public TrenDuoiPopupSoiCauController(IView view) : base(view) { }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_MBS1);
        }

        private void Request_MBS1(params object[] param)
        {
            DataListener onResponse = new DataListener(OnResponse_MBS1);
            // The view raises this handler with the string "Request_MBS1" each time it opens.
            Network.Network.SendOperation(new MBS1_Request(), onResponse);
        }

        private IEnumerator OnResponse_MBS1(string coderun, Dictionary<byte, object> data)
        {
            MBS1_Response response = new MBS1_Response(data);
            // On a non-zero error code the view gets no update, so the old columns and counts
            // stay.
            if (response.ErrorCode == 0)
            {
                // The view reads this as param[0] cast to byte[].
                View.OnUpdateView("Response_MBS1", response.Histories);
            }
            yield return null;
        }
    }
}
