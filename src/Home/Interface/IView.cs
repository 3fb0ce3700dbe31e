namespace Home.Interface
{
    /// <summary>
    /// The lobby's view, as HomeController sees it.
    /// </summary>
    public interface IView : global::Interface.IView
    {
    }
}
