/*
 * A base controller for popups that adds nothing to BaseController.
 */
namespace CoreBase.Controller
{
    public class PopupController : BaseController
    {
        public PopupController(Interface.IView view) : base(view)
        {
        }
    }
}
