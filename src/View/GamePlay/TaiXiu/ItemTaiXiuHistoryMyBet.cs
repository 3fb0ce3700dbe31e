/*
 * A row of the player's own bet history showing the session, the total result, each door bet with
 * its amount, and the three dice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Utilites;

namespace View.GamePlay.TaiXiu
{
    public class ItemTaiXiuHistoryMyBet : MonoBehaviour
    {
        Text txtSession;
        Text txtTotalMoney;
        [SerializeField]
        Text[] txtDoor;
        [SerializeField]
        Text[] txtMoneyBet;
        [SerializeField]
        Image[] imgDices;

        private void Awake()
        {

        }

        private void InitData()
        {
            txtSession = transform.Find("txtSession").GetComponent<Text>();
            txtTotalMoney = transform.Find("txtResult").GetComponent<Text>();
        }

        public void ShowDetail(long session, long totalmoney, string[] doorbet, byte[] dices, Dictionary<byte, string> mapDoor)
        {
            // txtTotalMoney also serves as the marker that the child lookups have run.
            if (txtTotalMoney == null)
            {
                InitData();
            }
            txtSession.text = string.Format("#{0}", session);
            txtTotalMoney.text = MoneyHelper.FormatNumberAbsolute(totalmoney);
            // Blanks all 29 slots, so txtDoor and txtMoneyBet need at least 29 entries.
            for (int i = 0; i < 29; i++)
            {
                txtDoor[i].text = string.Empty;
                txtMoneyBet[i].text = string.Empty;
            }
            for (int i = 0; i < doorbet.Length; i++)
            {
                // Each entry is "door-amount": for example, "3-5000" shows the name mapDoor[3] and
                // the text 5000 in slot i. Entries that do not split into exactly two parts leave
                // their slot blank, and a non-numeric door id makes byte.Parse throw.
                string[] doorAndAmount = doorbet[i].Split('-');
                if (doorAndAmount.Length == 2)
                {
                    txtDoor[i].text = mapDoor[byte.Parse(doorAndAmount[0])];
                    txtMoneyBet[i].text = doorAndAmount[1];
                }
            }
            for (int i = 0; i < 3; i++)
            {
                TaiXiuViewScript.Instance.GetAtlasDice(imgDices[i], dices[i]);
            }
        }
    }
}
