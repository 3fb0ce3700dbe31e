/*
 * Shows a popup listing past spin records. Start wires the close button, collapses the container
 * and uses the list's first child as a hidden template. It then pre-creates 20 rows from that
 * template. Show(true) fades and scales the popup in, and only when that tween completes asks the
 * controller for the list. The "Response_SLF3" update hides every row and fills one pooled row per
 * record. Show(false) plays the reverse tween and deactivates the panels at its end.
 */
using System.Collections.Generic;
using CoreBase;
using DG.Tweening;
using GameProtocol.SLF;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.Pokemon
{
    public class PokemonHistoryViewScript : ViewScript
    {
        [SerializeField]
        private Button btnClose;

        [SerializeField]
        private Transform background;

        [SerializeField]
        private Transform container;

        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private Transform listContent;

        private CanvasGroup cgContainer;

        private Image imgBackground;

        private GameObject itemTemplate;

        /// <summary>
        /// Duration in seconds shared by every fade and scale tween, so open and close stay in
        /// step.
        /// </summary>
        private float TIME_SHOW_UP = 0.35f;

        /// <summary>
        /// A row is in use while active; Response_SLF3 frees all rows by deactivating them.
        /// </summary>
        private List<GameObject> itemPools = new List<GameObject>();

        protected override Interface.IController CreateController()
        {
            return new PokemonHistoryController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            AddButtonListener();

            container.localScale = Vector3.zero;

            cgContainer = container.GetComponent<CanvasGroup>();
            imgBackground = background.GetComponent<Image>();
            // The template stays a child of listContent but is never added to itemPools, so it is
            // only cloned and never handed out as a row.
            itemTemplate = listContent.GetChild(0).gameObject;
            itemTemplate.SetActive(false);

            for (int i = 0; i < 20; i++)
            {
                itemPools.Add(Object.Instantiate(itemTemplate, listContent));
            }

            RegisterUpdateEvent(Response_SLF3);
        }

        /// <summary>
        /// Returns the first inactive pooled row after activating it. When all are in use, for
        /// example a 25th record, it clones one more and keeps it, so the pool only grows.
        /// </summary>
        private GameObject GetGameObjectItem()
        {
            foreach (GameObject item in itemPools)
            {
                if (!item.activeSelf)
                {
                    item.SetActive(true);
                    return item;
                }
            }

            var clone = Instantiate(itemTemplate, listContent);
            itemPools.Add(clone);
            clone.SetActive(true);
            return clone;
        }

        private void AddButtonListener()
        {
            if (btnClose)
            {
                btnClose.onClick.AddListener(BtnCloseClicked);
            }
        }

        private void BtnCloseClicked()
        {
            Show(false);
        }

        public void Show(bool show)
        {
            // The list scrolls back to the top on both open and close.
            listContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            if (show)
            {
                background.gameObject.SetActive(true);
                container.gameObject.SetActive(true);

                // Alpha is set to 0 first so the fade always starts from transparent; the
                // background fades to half opacity.
                cgContainer.alpha = 0;

                imgBackground.DOFade(0.5f, TIME_SHOW_UP);
                cgContainer.DOFade(1, TIME_SHOW_UP);
                container.DOScale(Vector3.one, TIME_SHOW_UP).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    // The list is requested only after the open tween ends.
                    if (this.Controller != null)
                    {
                        this.Controller.OnHandleUIEvent("RequestList_SLF3");
                    }
                });
            }
            else
            {
                imgBackground.DOFade(0, TIME_SHOW_UP);
                cgContainer.DOFade(0, TIME_SHOW_UP);
                container.DOScale(Vector3.zero, TIME_SHOW_UP).SetEase(Ease.InBack).OnComplete(() =>
                {
                    background.gameObject.SetActive(false);
                    container.gameObject.SetActive(false);
                });
            }
        }

        private void Response_SLF3(params object[] param)
        {
            // The controller passes response.Histories as the only argument; the cast succeeds
            // only if the params array received is that Slot5History[] itself.
            var histories = (Slot5History[]) param;

            // Hides every child, including rows from earlier responses, so an empty list leaves
            // nothing visible.
            for (int i = 0; i < listContent.childCount; i++)
            {
                listContent.GetChild(i).gameObject.SetActive(false);
            }

            foreach (var history in histories)
            {
                GetGameObjectItem().GetComponent<PokemonItemHistoryScript>().SetData(history);
            }
        }
    }
}
