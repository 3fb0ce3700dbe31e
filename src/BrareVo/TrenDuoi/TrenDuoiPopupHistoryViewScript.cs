using BrareVo.MiniPoker;
using GameProtocol.MBS;
using UnityEngine;

namespace BrareVo.TrenDuoi
{
    /// <summary>
    /// The player's rounds: each opening asks the server for them and lists them in rows copied
    /// from the template.
    /// </summary>
    public class TrenDuoiPopupHistoryViewScript : PopupScript
    {
        [SerializeField] private Transform listContent;
        [SerializeField] private TrenDuoiItemHistoryScript itemTemplate;

        protected override Interface.IController CreateController()
        {
            return new TrenDuoiPopupHistoryController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            itemTemplate.gameObject.SetActive(false);
            RegisterUpdateEvent(Response_MBS3);
        }

        public new void Show(bool show)
        {
            base.Show(show);
            if (show)
            {
                Controller.OnHandleUIEvent("RequestList_MBS3");
            }
        }

        private void Response_MBS3(params object[] param)
        {
            // The rows of the last opening are replaced by the new list.
            foreach (Transform row in listContent)
            {
                Destroy(row.gameObject);
            }
            foreach (BigSmallHistory history in (BigSmallHistory[])param)
            {
                TrenDuoiItemHistoryScript item = Instantiate(itemTemplate, listContent);
                item.gameObject.SetActive(true);
                item.SetData(history);
            }
        }
    }
}
