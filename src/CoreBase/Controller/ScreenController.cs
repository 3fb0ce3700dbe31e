/*
 * Tracks the running screen controller in Current and maps each network state to a virtual
 * handler. StartController sets Current after the base has registered push handlers.
 * StopController clears it only if this controller is still the current one, so stopping an older
 * screen after a newer one started leaves the newer one in place. The default handlers send the
 * reconnecting and retry view events; subclasses override them and call the base to keep that
 * behaviour.
 */
namespace CoreBase.Controller
{
    /// <summary>
    /// Controller of a scene. The running one receives the connection states from the network
    /// layer; by default they open and hide the screen's reconnecting and retry indicators.
    /// </summary>
    public class ScreenController : BaseController
    {
        public static ScreenController Current { get; private set; }

        public ScreenController(Interface.IView view) : base(view)
        {
        }

        public override void StartController()
        {
            base.StartController();
            Current = this;
        }

        public override void StopController()
        {
            base.StopController();
            if (Current == this)
            {
                Current = null;
            }
        }

        public enum NetworkState { Connecting, Connected, Disconnect, Death, LostSession, Ready, Reconnected, UpdateChange }

        /// <summary>
        /// A value outside the listed states matches no case and is ignored.
        /// </summary>
        public void HandleNetwork(NetworkState state, object Msg)
        {
            switch (state)
            {
                case NetworkState.Connecting: HandleNetworkConnecting(Msg); break;
                case NetworkState.Connected: HandleNetworkConnected(Msg); break;
                case NetworkState.Disconnect: HandleNetworkDisconnect(Msg); break;
                case NetworkState.Death: HandleNetworkDeath(Msg); break;
                case NetworkState.LostSession: HandleNetworkLostSession(Msg); break;
                case NetworkState.Ready: HandleNetworkReady(Msg); break;
                case NetworkState.Reconnected: HandleNetworkReconnected(Msg); break;
                case NetworkState.UpdateChange: HandleNetworkUpdateChange(Msg); break;
            }
        }

        protected virtual void HandleNetworkConnecting(object Msg)
        {
        }

        protected virtual void HandleNetworkConnected(object Msg)
        {
        }

        protected virtual void HandleNetworkDisconnect(object Msg)
        {
            View.OnUpdateView("OpenReconnecting");
        }

        protected virtual void HandleNetworkDeath(object Msg)
        {
            View.OnUpdateView("OpenRetryPopup");
        }

        /// <summary>
        /// Losing the session, becoming ready and reconnecting all end the reconnecting wait, so
        /// each hides the indicator that Disconnect opened.
        /// </summary>
        protected virtual void HandleNetworkLostSession(object Msg)
        {
            View.OnUpdateView("HideReconnecting");
        }

        protected virtual void HandleNetworkReady(object Msg)
        {
            View.OnUpdateView("HideReconnecting");
        }

        protected virtual void HandleNetworkReconnected(object Msg)
        {
            View.OnUpdateView("HideReconnecting");
        }

        protected virtual void HandleNetworkUpdateChange(object Msg)
        {
        }
    }
}
