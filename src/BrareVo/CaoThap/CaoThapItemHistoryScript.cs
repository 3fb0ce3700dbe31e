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
            string[] cards = new string[history.Cards.Length];
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i] = CaoThapScript.Instance.CardToString(history.Cards[i]);
            }
            textCards.text = string.Join(" ", cards);
            textWin.text = Utils.formatNumber(history.WinCash);
        }
    }
}
