/*
 * A guide popup with no controller: CreateController returns null.
 */
using Interface;
using BrareVo.MiniPoker;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiPopupGuideViewScript : PopupScript
    {
        protected override IController CreateController()
        {
            return null;
        }
    }
}
