/*
 * Fetches the recent result history for the history popup. A "RequestHistory" UI event sends a
 * BSF7 request, and each history entry in a successful reply is pushed back to the view as a
 * "ShowResult" update, at most ten of them.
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
    public class HistoryResultController : UIController
    {

        public HistoryResultController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            // Bound to the UI event that HistoryResultView raises after its panel slides in.
            RegisterEventHandler(RequestHistory);
        }

        public override void StopController()
        {
            base.StopController();
        }

        private void RequestHistory(params object[] param)
        {
            DataListener listener = new DataListener(HandlerResponseHistory);
            Network.Network.SendOperation(new BSF7_Request(), listener);
        }

        private IEnumerator HandlerResponseHistory(string coderun, Dictionary<byte, object> data)
        {
            BSF7_Response response = new BSF7_Response(data);
            // Any non-zero error code ends the coroutine with nothing sent to the view, so the
            // popup stays empty.
            if (response.ErrorCode != 0)
            {
                yield break;
            }

            int count = response.Histories.Length;
            //Nếu lấy nhiều hơn 10 thì sẽ bug hiện UI
            if (count > 10)
                count = 10;
            for (int i = 0; i < count; i++)
            {
                // Entries go out in the order the server sent them, and each one spawns one row in
                // the view.
                View.OnUpdateView("ShowResult", response.Histories[i]);
            }
            yield return null;
        }
    }
}
