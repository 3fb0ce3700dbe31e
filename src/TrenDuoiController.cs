/*
 * Controls the big-small game screen. On start it registers the MBS1 and MBS2 request handlers and
 * sends an MBS1 request. It also subscribes to "MBS" pushes, so MBS0 pushes reach the view as
 * "Push_MBS0" updates. An MBS1 reply reaches the view only when its error code is 0, while every
 * MBS2 bet reply is forwarded, whatever its error code.
 */
using GameProtocol.MBS;
using Listener;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Network;
using CoreBase.Controller;
using CoreBase;

public class TrenDuoiController : UIController
{
    public TrenDuoiController(Interface.IView view) : base(view) { }

    public override void StartController()
    {
        base.StartController();

        RegisterEventHandler(Request_MBS1);
        RegisterEventHandler(Request_MBS2);

        Request_MBS1();
    }

    protected override void RegisterPushHandlers()
    {
        base.RegisterPushHandlers();

        // Paired with the unregister below under the same "MBS" key; HandlePush ignores every push
        // code except MBS0.
        PushManager.Instance.RegisterPushHandler("MBS", this);
    }

    public override void UnregisterPushHandlers()
    {
        base.UnregisterPushHandlers();

        PushManager.Instance.UnRegisterPushHandler("MBS", this);
    }

    public override IEnumerator HandlePush(string coderun, Dictionary<byte, object> data)
    {
        switch (coderun)
        {
            case "MBS0":
                {
                    yield return HandlerPush_MBS0(coderun, data);
                }
                break;
        }

        yield return null;
    }

    IEnumerator HandlerPush_MBS0(string coderun, Dictionary<byte, object> data)
    {
        var response = new MBS0_Push(data);

        View.OnUpdateView("Push_MBS0", response);

        yield return null;
    }

    #region MBS1

    void Request_MBS1(params object[] param)
    {
        // Sent only while connected and logged in; otherwise the request is dropped and the view
        // gets no update.
        if (Network.Network.IsNetworkConnected() && AppConfig.ClientConfig.UserInfo.IS_LOGGED_IN)
        {
            var request = new MBS1_Request();
            var listener = new DataListener(OnResponse_MBS1);
            Network.Network.SendOperation(request, listener);
        }
    }

    #endregion

    #region MBS2

    void Request_MBS2(params object[] param)
    {
        // Expects a byte slot and a long bet amount as the first two parameters; a boxed value of
        // another type, such as an int, fails these unboxing casts.
        var option = (byte)param[0];
        var cashBet = (long)param[1];

        var request = new MBS2_Request();
        request.Slot = option;
        request.CashBet = cashBet;

        var listener = new DataListener(OnResponse_MBS2);
        Network.Network.SendOperation(request, listener);
    }

    IEnumerator OnResponse_MBS2(string coderun, Dictionary<byte, object> data)
    {
        var response = new MBS2_Response(data);

        View.OnUpdateView("Response_MBS2", response);

        yield return null;
    }

    #endregion

    #region MBS1

    IEnumerator OnResponse_MBS1(string coderun, Dictionary<byte, object> data)
    {
        var response = new MBS1_Response(data);

        if (response.ErrorCode != 0)
        {
            yield break;
        }

        View.OnUpdateView("Response_MBS1", response);

        yield return null;
    }

    #endregion
}
