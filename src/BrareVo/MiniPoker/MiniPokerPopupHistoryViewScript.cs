using GameProtocol.MPK;
using UnityEngine;

namespace BrareVo.MiniPoker
{
    /// <summary>
    /// The player's last hands: each opening asks the server for them and lists them in rows
    /// copied from the template.
    /// </summary>
    public class MiniPokerPopupHistoryViewScript : PopupScript
    {
        [SerializeField] private Transform listContent;
        [SerializeField] private MiniPokerItemHistoryScript itemTemplate;

        protected override Interface.IController CreateController()
        {
            return new MiniPokerHistoryController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            itemTemplate.gameObject.SetActive(false);
            RegisterUpdateEvent(Response_MPK3);
        }

        public new void Show(bool show)
        {
            base.Show(show);
            if (show)
            {
                Controller.OnHandleUIEvent("RequestList_MPK3");
            }
        }

        private void Response_MPK3(params object[] param)
        {
            // The rows of the last opening are replaced by the new list.
            foreach (Transform row in listContent)
            {
                Destroy(row.gameObject);
            }
            foreach (PokerHistory history in (PokerHistory[])param)
            {
                MiniPokerItemHistoryScript item = Instantiate(itemTemplate, listContent);
                item.gameObject.SetActive(true);
                item.SetData(history);
            }
        }
    }
}
