/*
 * Connects the spin wheel view to the server through two UI events, and each event sends one
 * request. Request_SPN0 asks for the wheel's slot items and the remaining spin count, and
 * Request_SPN1 asks for a spin result. Each reply comes back through a listener and is passed to
 * the view as a named update. A nonzero ErrorCode shows an error dialog. Only the spin path also
 * sends "SpinError", so the view can unlock its buttons.
 */
using AppConfig;
using CoreBase.Controller;
using Interface;
using GameProtocol.SPN;
using System.Collections;
using System.Collections.Generic;
using Network;

namespace BrareVo.Home.Controller
{
    public class SpinWheelController : PopupController
    {
        public SpinWheelController(IView view) : base(view)
        {

        }

        public override void StartController()
        {
            base.StartController();
            // SpinWheel raises these handlers with the strings "Request_SPN0" and "Request_SPN1"
            // through OnHandleUIEvent.
            RegisterEventHandler(Request_SPN0);
            RegisterEventHandler(Request_SPN1);
        }

        private void Request_SPN0(object[] parameters)
        {
            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_SPN0);
            SPN0_Request request = new SPN0_Request();
            Network.Network.SendOperation(request, dataListener);
        }

        private void Request_SPN1(object[] parameters)
        {
            Listener.DataListener dataListener = new Listener.DataListener(OnResponse_SPN1);
            SPN1_Request request = new SPN1_Request();
            Network.Network.SendOperation(request, dataListener);
        }

        IEnumerator OnResponse_SPN1(string CodeRun, Dictionary<byte, object> Data)
        {
            SPN1_Response response = new SPN1_Response(Data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                // Without this update the view's isSpin flag stays true and its spin and close
                // buttons stay disabled after a failed spin.
                this.View.OnUpdateView("SpinError");
                yield break;
            }

            // The argument order must match the casts in SpinWheel.OnSpin: a SpinItem, then the
            // cash as a long, then the spin total as an int.
            this.View.OnUpdateView("OnSpin", response.SpinItems, response.CurrentCash, response.TotalSpin);
            yield return null;
        }

        IEnumerator OnResponse_SPN0(string CodeRun, Dictionary<byte, object> Data)
        {
            SPN0_Response response = new SPN0_Response(Data);
            if (response.ErrorCode != 0)
            {
                this.View.OnUpdateView("ShowErrorDialog", response.ErrorMsg);
                yield break;
            }

            // SpinWheel.OnDisplaySpinData casts these arguments as a SpinItem array followed by an
            // int.
            this.View.OnUpdateView("OnDisplaySpinData", response.SpinItems, response.TotalSpin);

            yield return null;
        }


    }
}
