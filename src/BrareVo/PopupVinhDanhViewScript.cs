using BrareVo.MiniPoker;
using GameProtocol.SLT;
using UnityEngine;

namespace BrareVo
{
    /// <summary>
    /// The honour board of a mini-game: each opening asks the server for the game's top wins and
    /// lists them in rows copied from the template. Each game's board names its game id.
    /// </summary>
    public abstract class PopupVinhDanhViewScript : PopupScript
    {
        [SerializeField] private Transform listContent;
        [SerializeField] private ItemVinhDanhScript itemTemplate;

        protected abstract string GameId { get; }

        protected override Interface.IController CreateController()
        {
            return new PopupVinhDanhController(this, GameId);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            itemTemplate.gameObject.SetActive(false);
            RegisterUpdateEvent(Response_ListSLT4);
        }

        public new void Show(bool show)
        {
            base.Show(show);
            if (show)
            {
                Controller.OnHandleUIEvent("RequestList_SLT4");
            }
        }

        private void Response_ListSLT4(params object[] param)
        {
            // The rows of the last opening are replaced by the new list.
            foreach (Transform row in listContent)
            {
                Destroy(row.gameObject);
            }
            foreach (TopGame top in (TopGame[])param)
            {
                ItemVinhDanhScript item = Instantiate(itemTemplate, listContent);
                item.gameObject.SetActive(true);
                item.SetData(top);
            }
        }
    }
}
