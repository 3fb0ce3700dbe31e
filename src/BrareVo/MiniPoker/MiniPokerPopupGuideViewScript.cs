/*
 * A guide popup that adds nothing to PopupScript's own behaviour.
 */
namespace BrareVo.MiniPoker
{
    public class MiniPokerPopupGuideViewScript : PopupScript
    {
    }
}
