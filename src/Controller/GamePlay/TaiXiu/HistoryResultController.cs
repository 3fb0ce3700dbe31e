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
    /// Requests the result history and passes each entry to the view as "ShowResult".
    /// </summary>
    public class HistoryResultController : UIController
    {

        public HistoryResultController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(RequestHistory);
        }

        public override void StopController()
        {
            base.StopController();
        }

        private void RequestHistory(params object[] param)
        {
            DataListener listener = new DataListener(HandlerResponseHistory);
            BSF7_Request request_RankUser = new BSF7_Request();
            Network.Network.SendOperation(request_RankUser, listener);
        }

        private IEnumerator HandlerResponseHistory(string coderun, Dictionary<byte, object> data)
        {
            BSF7_Response response = new BSF7_Response(data);
            // A non-zero error code leaves the panel unchanged.
            if (response.ErrorCode != 0)
            {
                yield break;
            }

            int lenght = response.Histories.Length;
            //Nếu lấy nhiều hơn 10 thì sẽ bug hiện UI
            if (lenght > 10)
                lenght = 10;
            // Each entry spawns one row, in the order received.
            for (int i = 0; i < lenght; i++)
            {
                View.OnUpdateView("ShowResult", response.Histories[i]);
            }
            yield return null;
        }
    }
}
