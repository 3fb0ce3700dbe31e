using BrareVo.MiniPoker;
using GameProtocol.MPK;
using Interface;
using UnityEngine;

namespace BrareVo.CaoThap
{
    /// <summary>
    /// The player's rounds, newest first, fetched again each time the popup opens.
    /// </summary>
    public class CaoThapPopupHistoryScript : PopupScript
    {
        [SerializeField] private Transform listContent;
        [SerializeField] private CaoThapItemHistoryScript itemTemplate;

        protected override IController CreateController()
        {
            return new CaoThapHistoryController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            itemTemplate.gameObject.SetActive(false);
            RegisterUpdateEvent(Response_HOL3);
        }

        public new void Show(bool show)
        {
            base.Show(show);
            if (show)
            {
                Controller.OnHandleUIEvent("Request_HOL3");
            }
        }

        void Response_HOL3(params object[] param)
        {
            // Destroy takes effect at frame end, so the old rows go as the new ones come.
            foreach (Transform row in listContent)
            {
                Destroy(row.gameObject);
            }
            foreach (PokerHistory history in (PokerHistory[])param)
            {
                CaoThapItemHistoryScript item = Instantiate(itemTemplate, listContent);
                item.gameObject.SetActive(true);
                item.SetData(history);
            }
        }
    }
}
