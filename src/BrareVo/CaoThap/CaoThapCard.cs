using System;
using BrareVo.MiniPoker;

namespace BrareVo.CaoThap
{
    /// <summary>
    /// The card that spins and turns over: a MiniPoker column whose reveal calls back once.
    /// </summary>
    public class CaoThapCard : MinipokerColumn
    {
        public void ShowResult(Action onShown)
        {
            // Cleared when it runs, so the end of a later clip does not call it again.
            onColumnShowedResult = idx =>
            {
                onColumnShowedResult = null;
                onShown();
            };
            ShowResult();
        }
    }
}
