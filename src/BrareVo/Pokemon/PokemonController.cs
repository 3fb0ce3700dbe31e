/*
 * Connects the slot screen's view to the server. StartController registers four request handlers
 * and then tells the view it has started. Spin and jackpot requests build SLF2 and SLT0 requests,
 * and their responses are forwarded to the view as named updates. The test spin asks
 * PokemonSpinDemo locally and never touches the network. Pushes under "ATH" and "ACC" are
 * dispatched by full code. ATH0 unregisters the push handlers and passes its message on. ACC5
 * passes cash and message and broadcasts a cash change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol;
using GameProtocol.SLF;
using GameProtocol.SLT;
using Interface;
using Listener;
using Network;
using UnityEngine;
using Utilities.Custom;

#pragma warning disable 618

namespace BrareVo.Pokemon
{
    public class PokemonController : ScreenController
    {
        public PokemonController(IView view) : base(view)
        {
        }

        /// <summary>
        /// These four connection overrides only defer to the base class.
        /// </summary>
        protected override void HandleNetworkDeath(object Msg)
        {
            base.HandleNetworkDeath(Msg);
        }

        protected override void HandleNetworkDisconnect(object Msg)
        {
            base.HandleNetworkDisconnect(Msg);
        }

        protected override void HandleNetworkLostSession(object Msg)
        {
            base.HandleNetworkLostSession(Msg);
        }

        protected override void HandleNetworkConnected(object Msg)
        {
            base.HandleNetworkConnected(Msg);
        }

        public override void StartController()
        {
            base.StartController();
            // Views raise these by the handler's method name, as the history view does with
            // "RequestList_SLF3", so renaming a handler changes the event a view must send.
            RegisterEventHandler(Request_ChangeBet);
            RegisterEventHandler(Request_SpinSLF2);
            RegisterEventHandler(Request_TestSpinSLF2);
            RegisterEventHandler(Request_UpdateJackpotSLT0);
            // Sent after registration so any request the view makes in response already has a
            // handler.
            this.View.OnUpdateView("Response_ControllerStarted");
        }

        protected override void HandleNetworkReconnected(object Msg)
        {
            base.HandleNetworkReconnected(Msg);
            // After a reconnect the view is asked to reset, since a spin in progress may have lost
            // its response.
            this.View.OnUpdateView("ResetGame");
        }

        protected override void RegisterPushHandlers()
        {
            base.RegisterPushHandlers();
            // Registration is by module prefix; HandlePush then receives full codes such as "ATH0"
            // or "ACC5".
            PushManager.Instance.RegisterPushHandler("ATH", this);
            PushManager.Instance.RegisterPushHandler("ACC", this);
        }

        public override void UnregisterPushHandlers()
        {
            base.UnregisterPushHandlers();
            PushManager.Instance.UnRegisterPushHandler("ATH", this);
            PushManager.Instance.UnRegisterPushHandler("ACC", this);
        }

        /// <summary>
        /// Runs a known code's handler on MonoInstance's coroutine runner and waits for it to
        /// finish; null or unlisted codes just yield once.
        /// </summary>
        public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
        {
            if (coderun != null)
            {
                if (coderun == "ATH0")
                {
                    yield return MonoInstance.Instance
                        .StartCoroutine(HandlerPush_ATH0(coderun, data));
                }
                else if (coderun == "ACC5")
                {
                    yield return MonoInstance.Instance
                        .StartCoroutine(HandlerPush_ACC5(coderun, data));
                }
            }
            yield return null;
        }

        IEnumerator HandlerPush_ATH0(string coderun, Dictionary<byte, object> data)
        {
            var push = new GameProtocol.ATH.ATH0_Push(data);
            // Unregisters before notifying the view, so no further ATH or ACC pushes reach this
            // controller after an ATH0.
            UnregisterPushHandlers();
            this.View.OnUpdateView("Push_ATH0", push.Message);
            yield return null;
        }

        IEnumerator HandlerPush_ACC5(string coderun, Dictionary<byte, object> data)
        {
            var push = new GameProtocol.ACC.ACC5_Push(data);
            this.View.OnUpdateView("Push_ACC5", push.Cash, push.Message);
            // Broadcast so that other listeners outside this screen can refresh the player's cash.
            Broadcast.BroadcastReceiver.Instance.BroadcastMessage(Broadcast.MessageCode.APP,
                Broadcast.MessageType.CashChanged);
            yield return null;
        }

        private void Request_ChangeBet(params object[] param)
        {
            this.View.OnUpdateView("Response_ChangeBet");
        }

        private void Request_SpinSLF2(params object[] param)
        {
            // param[0] may be any boxed number Convert.ToInt32 accepts; param[1] must be a byte[]
            // or the cast throws.
            var bet = Convert.ToInt32(param[0]);
            var lines = (byte[]) param[1];

            var request = new SLF2_Request()
            {
                Blind = bet,
                Lines = lines
            };

            DataListener callback = new DataListener(OnResponse_SpinSLF2);

            // The response arrives later through OnResponse_SpinSLF2, which hands the parsed
            // SLF2_Response to the view.
            Network.Network.SendOperation(request, callback);
        }

        IEnumerator OnResponse_SpinSLF2(string coderun, Dictionary<byte, object> data)
        {
            var response = new SLF2_Response(data);
            this.View.OnUpdateView("Response_SpinSLF2", response);
            yield return null;
        }

        private void Request_UpdateJackpotSLT0(params object[] param)
        {
            var bet = Convert.ToInt32(param[0]);
            // Jackpot requests always carry the fixed game id "SLOT5" with the current bet.
            var gameId = "SLOT5";

            var request = new SLT0_Request()
            {
                Blind = bet,
                GameId = gameId
            };

            DataListener callback = new DataListener(OnResponse_UpdateJackpotSLT0);

            Network.Network.SendOperation(request, callback);
        }

        IEnumerator OnResponse_UpdateJackpotSLT0(string coderun, Dictionary<byte, object> data)
        {
            var response = new SLT0_Response(data);
            this.View.OnUpdateView("Response_UpdateJackpotSLT0", response);
            yield return null;
        }

        private void Request_TestSpinSLF2(params object[] param)
        {
            var bet = Convert.ToInt32(param[0]);
            var lines = (byte[]) param[1];

            // Same parameters as a real spin, but the result is produced locally and reported
            // under its own update name.
            var response = PokemonSpinDemo.GetInstance()
                .GetResult(bet, lines);

            this.View.OnUpdateView("Response_TestSpinSLF2", response);
        }
    }
}
