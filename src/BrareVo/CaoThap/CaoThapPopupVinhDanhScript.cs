/*
 * Points the shared honour board at CaoThap by overriding only its game id.
 */
namespace BrareVo.CaoThap
{
    /// <summary>
    /// CaoThap's honour board.
    /// </summary>
    public class CaoThapPopupVinhDanhScript : PopupVinhDanhViewScript
    {
        protected override string GameId
        {
            get { return "CAO_THAP"; }
        }
    }
}
