namespace Interface
{
    /// <summary>
    /// A view as its controller sees it: the controller raises update events by name.
    /// </summary>
    public interface IView
    {
        void OnUpdateView(string eventName, params object[] param);
    }
}
