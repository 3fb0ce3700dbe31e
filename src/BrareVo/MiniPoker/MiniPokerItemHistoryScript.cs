/*
 * Fills one row of the mini poker history list from a PokerHistory record. Amounts are formatted
 * with Utils.formatNumber, and each dealt card is shown as a sprite. The sprites come from the
 * shared MiniPokerScript instance, which maps a card code to an index in its sprite array.
 */
using GameProtocol.MPK;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.MiniPoker
{
    public class MiniPokerItemHistoryScript : MonoBehaviour
    {
        [SerializeField] private Text textSession;
        [SerializeField] private Text textTime;
        [SerializeField] private Text textBet;
        [SerializeField] private Text textEat;
        [SerializeField] private Transform tfCards;

        public void SetData(PokerHistory history)
        {
            textSession.text = "#" + history.GameSession;
            textTime.text = history.CreateTime;
            textBet.text = Utils.formatNumber(history.Blind);
            textEat.text = Utils.formatNumber(history.WinCash);
            // Card i is drawn on child i of tfCards, so tfCards needs at least as many children as
            // the record has cards. Extra children keep whatever sprite they had before.
            for (int i = 0; i < history.Cards.Length; i++)
            {
                // MiniPokerScript.Instance must exist when a row is filled, or this line throws.
                int pos = MiniPokerScript.Instance.CardToPos(history.Cards[i]);
                tfCards.GetChild(i).GetComponent<Image>().sprite = MiniPokerScript.Instance.sprCards[pos];
            }
        }

        private string CardToString(int card)
        {
            string[] arrType = { string.Empty, "♠", "♦", "♣", "♥" };
            string[] arrValue = { string.Empty, "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
            string digits = card.ToString();
            int type = int.Parse(digits.Substring(digits.Length - 1, 1));
            switch (type)
            {
                case 0:
                    type = 4;
                    break;
                case 1:
                    type = 2;
                    break;
                case 2:
                    type = 3;
                    break;
                case 3:
                    type = 1;
                    break;
            }
            int value = int.Parse(digits.Substring(0, digits.Length - 1));
            if (value == 14) value = 1;
            return arrValue[value] + arrType[type];
        }
    }
}
