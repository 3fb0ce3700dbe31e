/*
 * Adds nothing to BaseController; it only passes the view on.
 */
namespace CoreBase.Controller
{
    public class UIController : BaseController
    {
        public UIController(Interface.IView view) : base(view)
        {
        }
    }
}
