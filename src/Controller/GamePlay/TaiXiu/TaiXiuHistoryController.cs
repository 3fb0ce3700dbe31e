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
    /// Requests the round results (BSF7) and the player's own rounds (BSF8) for the history popup.
    /// Each round goes to the view as "ShowHistory"; the own rounds go as one "ShowDetail".
    /// </summary>
    public class TaiXiuHistoryController : PopupController
    {
        public TaiXiuHistoryController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(RequestHistory);
            RegisterEventHandler(GetDetail);
        }

        private void RequestHistory(params object[] param)
        {
            DataListener listener = new DataListener(HandlerResponseHistory);
            Network.Network.SendOperation(new BSF7_Request(), listener);
        }

        private IEnumerator HandlerResponseHistory(string coderun, Dictionary<byte, object> data)
        {
            BSF7_Response response = new BSF7_Response(data);
            // A non-zero error code leaves the popup unchanged.
            if (response.ErrorCode != 0)
            {
                yield break;
            }
            for (int i = 0; i < response.Histories.Length; i++)
            {
                View.OnUpdateView("ShowHistory", response.Histories[i]);
            }
            yield return null;
        }

        private void GetDetail(params object[] param)
        {
            DataListener listener = new DataListener(HandlerResponseDetail);
            Network.Network.SendOperation(new BSF8_Request(), listener);
        }

        private IEnumerator HandlerResponseDetail(string coderun, Dictionary<byte, object> data)
        {
            BSF8_Response response = new BSF8_Response(data);
            if (response.ErrorCode != 0)
            {
                yield break;
            }
            // The whole array is the one parameter.
            View.OnUpdateView("ShowDetail", (object)response.Histories);
            yield return null;
        }
    }
}
