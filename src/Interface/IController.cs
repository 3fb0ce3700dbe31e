namespace Interface
{
    /// <summary>
    /// A controller as its view sees it: the view raises UI events by handler name.
    /// </summary>
    public interface IController
    {
        void StartController();
        void StopController();
        void OnHandleUIEvent(string handlerName, params object[] param);
    }
}
