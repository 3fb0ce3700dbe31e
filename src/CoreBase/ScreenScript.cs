namespace CoreBase
{
    /// <summary>
    /// View of a whole scene. Its controller raises the network states as the update events
    /// below, which a screen overrides to show or hide its own indicators.
    /// </summary>
    public class ScreenScript : ViewScript
    {
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            RegisterUpdateEvent(OpenReconnecting);
            RegisterUpdateEvent(HideReconnecting);
            RegisterUpdateEvent(OpenRetryPopup);
        }

        protected virtual void OpenReconnecting(params object[] parameters)
        {
        }

        protected virtual void HideReconnecting(params object[] parameters)
        {
        }

        protected virtual void OpenRetryPopup(params object[] parameters)
        {
        }

        protected virtual void OpenLoadingProgress(params object[] parameters)
        {
        }

        protected virtual void HideLoadingProgress(params object[] parameters)
        {
        }
    }
}
