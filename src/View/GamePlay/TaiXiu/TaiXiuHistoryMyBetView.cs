using System.Collections.Generic;
using CoUp.View;
using GameProtocol.BSF;
using UnityEngine;

namespace View.GamePlay.TaiXiu
{
    /// <summary>
    /// The player's own rounds in the history popup: one ItemTaiXiuHistoryMyBet row per round,
    /// made from the hidden row template.
    /// </summary>
    public class TaiXiuHistoryMyBetView : MonoBehaviour
    {
        [SerializeField]
        Transform content;
        [SerializeField]
        ItemTaiXiuHistoryMyBet itemMyBet;
        [SerializeField]
        UIButton btnClose;

        private void Awake()
        {
            itemMyBet.gameObject.SetActive(false);
            btnClose.onClick.AddListener(BtnCloseClick);
        }

        /// <summary>
        /// The rows of the last call are replaced, newest round first as the server sends them.
        /// </summary>
        public void ShowDetail(BSFHistoryByUser[] histories, Dictionary<byte, string> mapSlotID)
        {
            foreach (Transform row in content)
            {
                Destroy(row.gameObject);
            }
            for (int i = 0; i < histories.Length; i++)
            {
                GameObject row = Instantiate(itemMyBet.gameObject, content);
                row.SetActive(true);
                row.GetComponent<ItemTaiXiuHistoryMyBet>().ShowDetail(histories[i].GameSession, histories[i].TotalMoney,
                    histories[i].DoorBets, histories[i].Dices, mapSlotID);
            }
        }

        private void BtnCloseClick()
        {
            gameObject.SetActive(false);
        }
    }
}
