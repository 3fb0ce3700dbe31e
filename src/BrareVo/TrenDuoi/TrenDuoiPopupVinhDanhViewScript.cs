/*
 * Gives the shared honour board the TREN_DUOI game id, which its controller receives.
 */
namespace BrareVo.TrenDuoi
{
    /// <summary>
    /// TrenDuoi's honour board.
    /// </summary>
    public class TrenDuoiPopupVinhDanhViewScript : PopupVinhDanhViewScript
    {
        protected override string GameId
        {
            get { return "TREN_DUOI"; }
        }
    }
}
