/*
 * Connects the mini poker view to the server. View events for a spin and a jackpot refresh become
 * MPK2 and SLT0 requests, and each reply is wrapped in its response type and passed back to the
 * view under a named update. StartController registers the three handlers before it tells the view
 * that the controller has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Interface;
using CoreBase.Controller;
using GameProtocol.MPK;
using GameProtocol;
using GameProtocol.SLT;
using Listener;

namespace BrareVo.MiniPoker
{
    public class MiniPokerController : UIController
    {
        public MiniPokerController(IView view) : base(view) { }

        public override void StartController()
        {
            base.StartController();
            RegisterEventHandler(Request_SpinMPK2);
            RegisterEventHandler(Request_ChangeBet);
            RegisterEventHandler(Request_UpdateJackpotSLT0);
            View.OnUpdateView("Response_ControllerStarted");
        }

        #region MPK2
        void Request_SpinMPK2(params object[] param)
        {
            // param[0] is the bet. Convert.ToInt32 accepts a long or a numeric string, turns null
            // into 0 and throws FormatException on a non-numeric string.
            int blind = System.Convert.ToInt32(param[0]);
            MPK2_Request request = new MPK2_Request
            {
                Blind = blind
            };
            DataListener onResponse = new DataListener(OnResponse_SpinMPK2);
            Network.Network.SendOperation(request, onResponse);
        }

        IEnumerator OnResponse_SpinMPK2(string coderun, Dictionary<byte, object> data)
        {
            MPK2_Response response = new MPK2_Response(data);
            View.OnUpdateView("Response_Spin", response);
            // All the work is done before the first yield. The single yield only completes the
            // iterator.
            yield return null;
        }
        #endregion

        #region OTHER
        void Request_ChangeBet(params object[] param)
        {
            // Changing the bet sends no request. It only sends an update back to the view.
            View.OnUpdateView("Response_ChangeBet");
        }

        void Request_UpdateJackpotSLT0(params object[] param)
        {
            int blind = System.Convert.ToInt32(param[0]);
            // The jackpot query carries this game's id and the current blind, which goes through
            // the same conversion as in the spin request.
            SLT0_Request request = new SLT0_Request
            {
                Blind = blind,
                GameId = "MINI_POKER"
            };
            DataListener onResponse = new DataListener(OnResponse_UpdateJackpotSLT0);
            Network.Network.SendOperation(request, onResponse);
        }

        IEnumerator OnResponse_UpdateJackpotSLT0(string coderun, Dictionary<byte, object> data)
        {
            SLT0_Response response = new SLT0_Response(data);
            View.OnUpdateView("Response_UpdateJackpotSLT0", response);
            yield return null;
        }
        #endregion

    }
}
