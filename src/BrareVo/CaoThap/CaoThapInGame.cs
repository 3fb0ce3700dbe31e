namespace BrareVo.CaoThap
{
    /// <summary>
    /// The game panel; its enable and disable reach the listeners as MiniPokerInGame's do.
    /// </summary>
    public class CaoThapInGame : MiniPoker.MiniPokerInGame
    {
    }
}
