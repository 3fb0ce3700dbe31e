/*
 * A guide popup whose CreateController returns null, so it sends no requests.
 */
using Interface;
using BrareVo.MiniPoker;

namespace BrareVo.CaoThap
{
    public class CaoThapPopupGuideScript : PopupScript
    {
        protected override IController CreateController()
        {
            return null;
        }
    }
}
