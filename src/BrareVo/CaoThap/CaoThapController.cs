/*
 * Connects the Cao Thap view to the server. The constructor registers four UI event handlers. Each
 * one turns a view event into a single request (HOL0, HOL1, HOL2, or SLT0 for the jackpot), and
 * its DataListener callback wraps the reply and passes it back to the view under a Response_ key.
 * Server pushes reach HandlePush while the controller is registered on the HOL topic, which
 * RegisterPushHandlers adds and UnregisterPushHandlers removes.
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.HOL;
using GameProtocol.SLT;
using Interface;
using Listener;

namespace BrareVo.CaoThap
{
    public class CaoThapController : UIController
    {
        /// <summary>
        /// The handlers are registered here, when the view creates the controller in Awake: the
        /// view sends Request_HOL0 from its panel's OnEnable, which comes before Start.
        /// </summary>
        public CaoThapController(IView view) : base(view)
        {
            RegisterEventHandler(Request_HOL0);
            RegisterEventHandler(Request_HOL1);
            RegisterEventHandler(Request_HOL2);
            RegisterEventHandler(Request_UpdateJackpotSLT0);
        }

        public override void StartController()
        {
            base.StartController();
            // This runs after base.StartController, so the view hears of the start only once the
            // base setup has finished; no data goes with it.
            View.OnUpdateView("Response_ControllerStarted");
        }

        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            PushManager.Instance.RegisterPushHandler("HOL", this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler("HOL", this);
        }

        /// <summary>
        /// Only the HOL5 code is forwarded; any other code on this topic is dropped, and the
        /// coroutine ends after one frame.
        /// </summary>
        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            // HOL5: the server settled a round whose time ran out.
            if (coderun == "HOL5")
            {
                View.OnUpdateView("Push_HOL5", new HOL5_Push(data));
            }
            yield return null;
        }

        #region HOL
        void Request_HOL0(params object[] param)
        {
            // HOL0 carries no fields, and the whole reply reaches the view as a HOL0_Response.
            Network.Network.SendOperation(new HOL0_Request(), new DataListener(OnResponse_HOL0));
        }

        IEnumerator OnResponse_HOL0(string coderun, Dictionary<byte, object> data)
        {
            View.OnUpdateView("Response_HOL0", new HOL0_Response(data));
            yield return null;
        }

        void Request_HOL1(params object[] param)
        {
            // param[0] must be a boxed long, because an unboxing cast throws InvalidCastException
            // on a boxed int, even for a value such as 1000.
            HOL1_Request request = new HOL1_Request
            {
                Blind = (long)param[0]
            };
            Network.Network.SendOperation(request, new DataListener(OnResponse_HOL1));
        }

        IEnumerator OnResponse_HOL1(string coderun, Dictionary<byte, object> data)
        {
            View.OnUpdateView("Response_HOL1", new HOL1_Response(data));
            yield return null;
        }

        /// <summary>
        /// The choice is 2 for higher, 1 for lower and 0 to take the winnings.
        /// </summary>
        void Request_HOL2(params object[] param)
        {
            // param[0] must be a boxed byte: a literal 2 boxes as an int and the cast throws, so
            // the caller passes (byte)2.
            HOL2_Request request = new HOL2_Request
            {
                Choice = (byte)param[0]
            };
            Network.Network.SendOperation(request, new DataListener(OnResponse_HOL2));
        }

        IEnumerator OnResponse_HOL2(string coderun, Dictionary<byte, object> data)
        {
            View.OnUpdateView("Response_HOL2", new HOL2_Response(data));
            yield return null;
        }
        #endregion

        #region SLT0
        void Request_UpdateJackpotSLT0(params object[] param)
        {
            // Convert.ToInt32 accepts any boxed number, so a boxed long 1000 becomes 1000, while a
            // value beyond the int range throws OverflowException. CAO_THAP is the same id
            // HomeScript uses to open this game.
            SLT0_Request request = new SLT0_Request
            {
                Blind = System.Convert.ToInt32(param[0]),
                GameId = "CAO_THAP"
            };
            Network.Network.SendOperation(request, new DataListener(OnResponse_UpdateJackpotSLT0));
        }

        /// <summary>
        /// Unlike MiniPoker and Pokemon, the view takes the jackpot itself, as a boxed long.
        /// </summary>
        IEnumerator OnResponse_UpdateJackpotSLT0(string coderun, Dictionary<byte, object> data)
        {
            SLT0_Response response = new SLT0_Response(data);
            View.OnUpdateView("Response_UpdateJackpotSLT0", response.Jackpot);
            yield return null;
        }
        #endregion
    }
}
