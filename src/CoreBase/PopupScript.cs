namespace CoreBase
{
    /// <summary>
    /// View of a popup. Each popup opens and closes itself.
    /// </summary>
    public class PopupScript : ViewScript
    {
    }
}
