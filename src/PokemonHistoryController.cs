/*
 * Serves the history popup. On start it registers RequestList_SLF3, which sends an SLF3 request
 * with no parameters. The response callback forwards the returned records to the view as
 * "Response_SLF3".
 */
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using GameProtocol.SLF;
using Interface;
using Listener;

public class PokemonHistoryController : UIController
{
    public PokemonHistoryController(IView view) : base(view)
    {
    }

    public override void StartController()
    {
        base.StartController();
        RegisterEventHandler(RequestList_SLF3);
    }

    private void RequestList_SLF3(params object[] param)
    {
        var request = new SLF3_Request();

        DataListener callback = new DataListener(OnResponse_ListSLF3);

        Network.Network.SendOperation(request, callback);
    }

    IEnumerator OnResponse_ListSLF3(string coderun, Dictionary<byte, object> data)
    {
        var response = new SLF3_Response(data);
        // Histories goes as the only argument, and the view casts the received params back to
        // Slot5History[].
        this.View.OnUpdateView("Response_SLF3", response.Histories);
        yield return null;
    }
}
