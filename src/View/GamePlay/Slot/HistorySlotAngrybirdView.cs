using System.Collections.Generic;
using CoreBase;
using CoUp.View;
using DG.Tweening;
using GameProtocol.SLT;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The player's spins ("PanelHistory"), newest first. The list is asked for each time the
    /// panel has grown in.
    /// </summary>
    public class HistorySlotAngrybirdView : PopupScript
    {
        [SerializeField] private UIButton btnClose;
        [SerializeField] private Transform container;
        [SerializeField] private Transform listContent;
        /// <summary>
        /// The row template, with the texts TextSession, TextTime, TextBlind, TextWin and TextType.
        /// </summary>
        [SerializeField] private GameObject itemTemp;

        private float TIME_SHOW_UP = 0.3f;
        private List<GameObject> items = new List<GameObject>();
        private string[] winTypes = { "Thắng", "Thắng lớn", "Siêu thắng", "Nổ hũ" };

        protected override Interface.IController CreateController()
        {
            return new Controller.GamePlay.Slot.HistorySlotAngryBirdController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            itemTemp.SetActive(false);
            btnClose.onClick.AddListener(BtnCloseClicked);
            RegisterUpdateEvent(ShowHistory);
        }

        public void OpenHistory()
        {
            container.localScale = Vector3.zero;
            container.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack).OnComplete(() =>
            {
                Controller.OnHandleUIEvent("RequestHistory");
            });
        }

        private void BtnCloseClicked()
        {
            container.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack)
                .OnComplete(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// The rows arrive as the parameters themselves (Slot3History[]). Rows of the previous
        /// list are reused or hidden.
        /// </summary>
        private void ShowHistory(params object[] param)
        {
            Slot3History[] histories = (Slot3History[])param;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetActive(false);
            }
            for (int i = 0; i < histories.Length; i++)
            {
                if (i == items.Count)
                {
                    items.Add(Instantiate(itemTemp, listContent));
                }
                GameObject item = items[i];
                Slot3History history = histories[i];
                item.SetActive(true);
                item.transform.Find("TextSession").GetComponent<Text>().text = "#" + history.Session;
                item.transform.Find("TextTime").GetComponent<Text>().text = history.CreateTime;
                item.transform.Find("TextBlind").GetComponent<Text>().text = MoneyHelper.FormatNumberAbsolute(history.Blind);
                item.transform.Find("TextWin").GetComponent<Text>().text = MoneyHelper.FormatNumberAbsolute(history.WinCash);
                // A spin that won nothing has no win type.
                item.transform.Find("TextType").GetComponent<Text>().text = history.WinCash > 0 ? winTypes[history.WinType] : string.Empty;
            }
        }
    }
}
