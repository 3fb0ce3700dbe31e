/*
 * Fills one history row: the session with a leading #, the time as given, the bet and the win
 * through Utils.formatNumber, and the cards through CaoThapScript.Instance, which must exist when
 * SetData runs.
 */
using GameProtocol.MPK;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.CaoThap
{
    /// <summary>
    /// One round in the history: its cards in order, written as text ("J♠ 3♦ A♥").
    /// </summary>
    public class CaoThapItemHistoryScript : MonoBehaviour
    {
        [SerializeField] private Text textSession;
        [SerializeField] private Text textTime;
        [SerializeField] private Text textBet;
        [SerializeField] private Text textCards;
        [SerializeField] private Text textWin;

        public void SetData(PokerHistory history)
        {
            textSession.text = "#" + history.GameSession;
            textTime.text = history.CreateTime;
            textBet.text = Utils.formatNumber(history.Blind);
            // The cards keep their array order, and an empty array gives an empty string.
            textCards.text = string.Join(" ", System.Array.ConvertAll(history.Cards, card => CaoThapScript.Instance.CardToString(card)));
            textWin.text = Utils.formatNumber(history.WinCash);
        }
    }
}
