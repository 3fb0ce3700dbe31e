/*
 * Gives the shared honour board the MINI_POKER game id, which its controller receives.
 */
namespace BrareVo.MiniPoker
{
    /// <summary>
    /// MiniPoker's honour board.
    /// </summary>
    public class MiniPokerPopupVinhDanhViewScript : PopupVinhDanhViewScript
    {
        protected override string GameId
        {
            get { return "MINI_POKER"; }
        }
    }
}
