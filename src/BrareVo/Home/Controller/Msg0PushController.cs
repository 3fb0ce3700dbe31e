/*
 * Registers for push messages on RequestCode.MSG and turns each "MSG0" push into an update of its
 * view. The base class's register and unregister steps run first, and the same request code is
 * used in both, so a stopped controller no longer receives these pushes. HandlePush runs as a
 * coroutine. For "MSG0" it wraps the raw dictionary in MSG0_Push and forwards only its Message
 * text.
 */
using CoreBase.Controller;
using Interface;
using Network;
using BrareVo.Home.View;
using static AppConfig.GameConfig;
using System.Collections;
using System.Collections.Generic;
using GameProtocol.MSG;

namespace BrareVo.Home.Controller
{
    public class Msg0PushController : PopupController
    {
        public Msg0PushController(IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
        }
        public override void StopController()
        {
            base.StopController();
        }

        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            PushManager.Instance.RegisterPushHandler(RequestCode.MSG, this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler(RequestCode.MSG, this);
        }

        /// <summary>
        /// Any code other than "MSG0" matches no case, so the coroutine ends without touching the
        /// view.
        /// </summary>
        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            switch (coderun)
            {
                case "MSG0":
                    {
                        yield return OnPush_GetMessageMSG0(data);
                        break;
                    }
            }
        }

        IEnumerator OnPush_GetMessageMSG0(Dictionary<byte, object> data)
        {
            MSG0_Push push = new MSG0_Push(data);
            // The event name is the name of the handler that Msg0PushScript registers, and
            // push.Message arrives there as param[0].
            View.OnUpdateView("OnGetMessageMsg0", push.Message);

            yield return null;
        }
    }
}
