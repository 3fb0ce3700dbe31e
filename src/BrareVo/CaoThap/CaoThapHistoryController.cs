/*
 * Fetches the player's Cao Thap history. Unlike CaoThapController, it registers its one handler in
 * StartController rather than in the constructor, so Request_HOL3 is wired only after the
 * controller has started.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.HOL;
using Interface;
using Listener;

namespace BrareVo.CaoThap
{
    /// <summary>
    /// The player's rounds: Request_HOL3 sends HOL3, and the returned Histories reach the view as
    /// Response_HOL3.
    /// </summary>
    public class CaoThapHistoryController : UIController
    {
        public CaoThapHistoryController(IView view) : base(view) { }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_HOL3);
        }

        void Request_HOL3(params object[] param)
        {
            Network.Network.SendOperation(new HOL3_Request(), new DataListener(OnResponse_HOL3));
        }

        IEnumerator OnResponse_HOL3(string coderun, Dictionary<byte, object> data)
        {
            HOL3_Response response = new HOL3_Response(data);
            // On a nonzero ErrorCode the view receives no update, so rows already on screen stay
            // as they were.
            if (response.ErrorCode == 0)
            {
                View.OnUpdateView("Response_HOL3", response.Histories);
            }
            yield return null;
        }
    }
}
