using System.Collections.Generic;
using BrareVo;
using CoreBase;
using CoUp.View;
using DG.Tweening;
using GameProtocol.SLT;
using UnityEngine;

namespace View.GamePlay.Slot
{
    /// <summary>
    /// The top winners of a game ("PanelRichestMan"), from the hall-of-fame list (SLT4) of the
    /// game id it is opened with. The list is asked for each time the panel has grown in.
    /// </summary>
    public class RichestManViewScript : PopupScript
    {
        [SerializeField] private UIButton btnClose;
        [SerializeField] private Transform container;
        [SerializeField] private Transform listContent;
        [SerializeField] private ItemVinhDanhScript itemTemp;

        private float TIME_SHOW_UP = 0.3f;
        private List<ItemVinhDanhScript> items = new List<ItemVinhDanhScript>();
        /// <summary>
        /// Made on the first opening, once the game id is known.
        /// </summary>
        private PopupVinhDanhController vinhDanhController;

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();
            itemTemp.gameObject.SetActive(false);
            btnClose.onClick.AddListener(BtnCloseClicked);
            RegisterUpdateEvent(Response_ListSLT4);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            if (vinhDanhController != null)
                vinhDanhController.StopController();
        }

        public void OpenRichestMan(string gameId)
        {
            if (vinhDanhController == null)
            {
                vinhDanhController = new PopupVinhDanhController(this, gameId);
                vinhDanhController.StartController();
            }
            container.localScale = Vector3.zero;
            container.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack).OnComplete(() =>
            {
                vinhDanhController.OnHandleUIEvent("RequestList_SLT4");
            });
        }

        private void BtnCloseClicked()
        {
            container.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack)
                .OnComplete(() => gameObject.SetActive(false));
        }

        /// <summary>
        /// The rows arrive as the parameters themselves (TopGame[]).
        /// </summary>
        private void Response_ListSLT4(params object[] param)
        {
            TopGame[] tops = (TopGame[])param;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < tops.Length; i++)
            {
                if (i == items.Count)
                {
                    items.Add(Instantiate(itemTemp, listContent));
                }
                items[i].gameObject.SetActive(true);
                items[i].SetData(tops[i]);
            }
        }
    }
}
