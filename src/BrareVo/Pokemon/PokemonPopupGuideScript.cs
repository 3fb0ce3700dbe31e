/*
 * Guide popup that uses the shared PopupScript behaviour and creates no controller.
 */
using Interface;
using BrareVo.MiniPoker;

namespace BrareVo.Pokemon
{
    public class PokemonPopupGuideScript : PopupScript
    {
        protected override IController CreateController()
        {
            return null;
        }
    }
}
