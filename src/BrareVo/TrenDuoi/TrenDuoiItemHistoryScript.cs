/*
 * Fills one history row from a server record: the session number, time, bet totals for the big and
 * small sides, refunds for each side, the dice result and the amount won.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiItemHistoryScript : MonoBehaviour
    {

        [SerializeField]
        private Text textSession;
        [SerializeField]
        private Text textTime;
        [SerializeField]
        private Text textBetHight;
        [SerializeField]
        private Text textBetLow;
        [SerializeField]
        private Text textRefun;
        [SerializeField]
        private Text textResult;
        [SerializeField]
        private Text textWin;

        public void SetData(GameProtocol.MBS.BigSmallHistory history)
        {
            textSession.text = "#" + history.GameSession;
            textTime.text = history.CreateTime;
            textBetHight.text = Utils.formatNumber(history.TotalBigBet);
            textBetLow.text = Utils.formatNumber(history.TotalSmallBet);

            textRefun.text = "Tài: " + Utils.abbreviateNumber(history.TotalBigRefund, 2) + "\nXỉu: " + Utils.abbreviateNumber(history.TotalSmallRefund, 2);

            int sum = 0;
            foreach (var dice in history.Dices) sum += dice;
            // A dice sum of 11 or more gets the big-side label, otherwise the small one; for
            // example, dice 4, 3 and 5 sum to 12 and get the big label.
            textResult.text = sum + " Điểm " + (sum >= 11 ? "Tài" : "Xỉu");

            textWin.text = Utils.formatNumber(history.WinCash);
        }
    }
}
