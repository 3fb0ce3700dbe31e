using CoreBase.Controller;
using Interface;
using GameProtocol.ANN;
using System.Collections;
using System.Collections.Generic;
using Network;

namespace BrareVo.Home.Controller
{
    /// <summary>
    /// Turns the inbox's UI events into server requests: ANN0 for the categories and ANN1 for the
    /// announcements of one category.
    /// </summary>
    public class InboxController : PopupController
    {
        public InboxController(IView view) : base(view)
        {

        }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_ANN0);
            RegisterEventHandler(Request_ANN1);
        }

        private void Request_ANN0(object[] parameters)
        {
            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_ANN0);
            ANN0_Request request = new ANN0_Request();
            Network.Network.SendOperation(request, dataListener);
        }

        private void Request_ANN1(object[] parameters)
        {
            // parameters[0] must be a boxed byte, the category id of the clicked tab.
            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_ANN1);
            ANN1_Request request = new ANN1_Request
            {
                CateId = (byte)parameters[0],
            };
            Network.Network.SendOperation(request, dataListener);
        }

        IEnumerator OnResponse_ANN0(string CodeRun, Dictionary<byte, object> Data)
        {
            ANN0_Response response = new ANN0_Response(Data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            // The array is the whole param list: each element is one AnnCate.
            this.View.OnUpdateView("OnDisplayInboxTab", response.Cates);
            yield return null;
        }

        IEnumerator OnResponse_ANN1(string CodeRun, Dictionary<byte, object> Data)
        {
            ANN1_Response response = new ANN1_Response(Data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            // Each element is one Announce.
            this.View.OnUpdateView("OnDisplayContentLeft", response.Announces);
            yield return null;
        }
    }
}
