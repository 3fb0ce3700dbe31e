/*
 * Registers a RequestHistory UI event that sends an SLT2 request. On a reply with error code zero
 * the view gets its Histories; any other code drops the reply without telling the view.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.SLT;
using Interface;
using Listener;

namespace Controller.GamePlay.Slot
{
    /// <summary>
    /// Requests the player's spins of the AngryBird slot and passes them to the view as
    /// "ShowHistory".
    /// </summary>
    public class HistorySlotAngryBirdController : UIController
    {
        public HistorySlotAngryBirdController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            // The event is stored under its method name, so the view raises it with the name
            // "RequestHistory".
            RegisterEventHandler(RequestHistory);
        }

        private void RequestHistory(params object[] param)
        {
            Network.Network.SendOperation(new SLT2_Request(), new DataListener(OnResponse_HistorySLT2));
        }

        private IEnumerator OnResponse_HistorySLT2(string coderun, Dictionary<byte, object> data)
        {
            SLT2_Response response = new SLT2_Response(data);
            if (response.ErrorCode != 0)
            {
                yield break;
            }
            View.OnUpdateView("ShowHistory", response.Histories);
            yield return null;
        }
    }
}
