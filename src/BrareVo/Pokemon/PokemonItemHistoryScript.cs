/*
 * Fills one history row with a record's session (prefixed "#"), time, bet, total bet and win,
 * formatting the amounts with Utils.formatNumber. It keeps the record so the detail button can
 * open the detail popup for it.
 */
using GameProtocol.SLF;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonItemHistoryScript : MonoBehaviour
    {
        [SerializeField]
        private Text textSession;
        [SerializeField]
        private Text textTime;
        [SerializeField]
        private Text textBet;
        [SerializeField]
        private Text textTotalBet;
        [SerializeField]
        private Text textWin;

        [SerializeField]
        private Button btnDetail;

        [SerializeField]
        private PopupHistoryDetailScript popupHistoryDetail;

        private Slot5History history;

        private void Start()
        {
            btnDetail.onClick.AddListener(() =>
            {
                // Taps before any SetData do nothing.
                if (history != null)
                {
                    popupHistoryDetail.Show(history);
                }
            });
        }

        public void SetData(Slot5History history)
        {
            // Rows are reused from a pool, so each call replaces the stored record as well as all
            // five texts.
            this.history = history;
            textSession.text = $"#{history.GameSession}";
            textTime.text = $"{history.CreateTime}";
            textBet.text = $"{Utils.formatNumber(history.Blind)}";
            textTotalBet.text = $"{Utils.formatNumber(history.TotalBet)}";
            textWin.text = $"{Utils.formatNumber(history.WinCash)}";
        }
    }
}
