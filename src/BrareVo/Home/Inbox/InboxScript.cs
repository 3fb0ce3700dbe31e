/*
 * Drives the inbox popup through a chain of controller requests and update events. Opening
 * animates the container and then sends "Request_ANN0". The category response builds one header
 * tab per AnnCate and auto-selects the first tab. Selecting a tab sends "Request_ANN1" with that
 * category id. The announcement response builds the left title list, caches each Announce by id
 * and auto-selects the first title, which fills the right panel. Each request turns the shared
 * loading indicator on, and each response handler turns it off. Closing animates out and destroys
 * the popup.
 */
using Base.Utils;
using Co;
using CoreBase;
using CoUp.View;
using DG.Tweening;
using GameProtocol.ANN;
using Interface;
using BrareVo.Home.Controller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.Inbox
{
    public class InboxScript : PopupScript
    {
        [SerializeField]
        private GameObject bgHide;
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private GameObject headerTabParent;
        [SerializeField]
        private GameObject headerTab;
        [SerializeField]
        private GameObject pnlLeftContent;
        [SerializeField]
        private GameObject pnlLeftContentParent;
        [SerializeField]
        private GameObject pnlRightContent;
        [SerializeField]
        private UIButton btnClose;
        [SerializeField]
        public Sprite sprTabActive;
        [SerializeField]
        public Sprite sprTabInactive;

        public object TIME_SHOW_UP { get; private set; }

        /// <summary>
        /// The title row currently highlighted. A click clears its highlight before the clicked row
        /// takes over.
        /// </summary>
        private GameObject prevInboxGO;
        /// <summary>
        /// Announcements of the category now shown, keyed by id. It is replaced on each list
        /// response, and title clicks read their content from it.
        /// </summary>
        private Dictionary<int, Announce> cacheAnnounce = new Dictionary<int, Announce>();
        /// <summary>
        /// Header tab buttons from the latest category response, used to swap active and inactive
        /// sprites.
        /// </summary>
        private Dictionary<Button, GameObject> buttonDic = new Dictionary<Button, GameObject>();
        protected override IController CreateController()
        {
            return new InboxController(this);
        }
        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();

            btnClose.onClick.AddListener(BtnCloseClicked);

            // A broadcast on CLOSE_FEATURE_POPUP closes this popup too. DestroyGameScript removes
            // the subscription.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        private void BtnCloseClicked()
        {
            this.ShowPopup(false);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(OnDisplayInboxTab);
            RegisterUpdateEvent(OnDisplayContentLeft);
        }
        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        /// <summary>
        /// param[0] must be a string. The loading indicator is hidden first so it does not stay
        /// over the dialog.
        /// </summary>
        private void ShowErrorDialog(params object[] param)
        {
            ShowLoading(false);
            string msg = (string)param[0];
            DialogExViewScript.Instance.ShowDialog(msg, null, "popup_tittle_thongbao", "popup_ok_dongy");
        }
        private void OnDisplayInboxTab(params object[] param)
        {
            ShowLoading(false);
            DestroyChildInObject(headerTabParent);
            // Replaced rather than cleared, so tabs from an earlier response never receive sprite
            // changes.
            buttonDic = new Dictionary<Button, GameObject>();
            // Each param is one AnnCate. With zero params the tab bar stays empty and no
            // announcement request is sent.
            for (int i = 0; i < param.Length; i++)
            {
                AnnCate cate = (AnnCate)param[i];
                GameObject tabTileGo = ObjectPool.Spawn(ObjectPool.instance.startupPools[9].prefab, headerTabParent.transform, Vector3.zero, Quaternion.identity);
                tabTileGo.GetComponentInChildren<Text>().text = cate.CateName;

                Button button = tabTileGo.GetComponent<Button>();
                // cate and button are declared inside the loop, so each lambda sends its own
                // category id.
                button.onClick.AddListener(() => { OnInboxTabClick(cate.CateId, button); });

                buttonDic.Add(tabTileGo.GetComponent<Button>(), tabTileGo);
                // Selecting the first tab at once sends the announcement request for it as soon as
                // the tabs exist.
                if (i == 0)
                {
                    tabTileGo.GetComponent<Image>().sprite = sprTabActive;
                    OnInboxTabClick(cate.CateId, button);
                }
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the old children still exist
        /// while the new ones are spawned.
        /// </summary>
        private void DestroyChildInObject(GameObject parent)
        {
            foreach (Transform t in parent.transform)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }

        private void OnDisplayContentLeft(params object[] param)
        {
            ShowLoading(false);
            DestroyChildInObject(pnlLeftContentParent);
            // Add throws on a duplicate AnnouneId, which stops the rebuild at that item.
            cacheAnnounce = new Dictionary<int, Announce>();
            for (int i = 0; i < param.Length; i++)
            {
                Announce ann = (Announce)param[i];
                cacheAnnounce.Add(ann.AnnouneId, ann);

                GameObject go = ObjectPool.Spawn(ObjectPool.instance.startupPools[8].prefab, pnlLeftContentParent.transform, Vector3.zero, Quaternion.identity);
                // The row prefab needs at least two Text children: the first gets the start time
                // and the second the title.
                go.GetComponentsInChildren<Text>()[0].text = ann.StartTime;
                go.GetComponentsInChildren<Text>()[1].text = ann.Title;
                go.GetComponent<Button>().onClick.AddListener(() => { OnInboxTitleClick(ann.AnnouneId, go); });

                // prevInboxGO is set to the first row before its click runs. The click clears that
                // row and then highlights the same row, so it ends up selected.
                if (i == 0)
                {
                    prevInboxGO = go;
                    OnInboxTitleClick(ann.AnnouneId, go);
                }
            }
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // Opens at 1.5x scale and fully transparent, then shrinks to normal size and fades
                // in over 0.2 s. Categories are requested only after the animation completes. A
                // close still running is stopped, so its completion does not destroy the popup.
                container.transform.DOKill();
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0;

                container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                container.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>
                {
                    this.bgHide.gameObject.SetActive(true);
                    RequestGetAnnounceCate();
                }
                );
            }
            else
            {
                // Fades out while scaling up to 1.5x over 0.2 s. On completion the GameObject is
                // destroyed, so InboxInitializer builds a fresh popup next time.
                container.GetComponent<CanvasGroup>().DOFade(0, 0.2f);
                container.transform.DOScale(new Vector3(1.5f, 1.5f, 1), 0.2f).OnComplete(() =>
                {
                    container.transform.localScale = Vector3.zero;
                    this.bgHide.gameObject.SetActive(false);
                    Destroy(gameObject);
                }
                );
            }
        }
        public void RequestGetAnnounceCate()
        {
            // The indicator stays on until a response handler calls ShowLoading(false).
            ShowLoading(true);
            Controller.OnHandleUIEvent("Request_ANN0");
        }

        /// <summary>
        /// Marks only the clicked tab active, moves the title list back to its origin and empties
        /// the right panel, then requests the category's announcements.
        /// </summary>
        private void OnInboxTabClick(byte cateId, Button button)
        {
            foreach (Button tab in buttonDic.Keys)
            {
                if (tab == button)
                {
                    tab.GetComponent<Image>().sprite = sprTabActive;
                }
                else
                {
                    tab.GetComponent<Image>().sprite = sprTabInactive;
                }
            }
            pnlLeftContentParent.GetComponent<RectTransform>().localPosition = Vector3.zero;
            pnlRightContent.GetComponentInChildren<Text>().text = string.Empty;
            ShowLoading(true);
            Controller.OnHandleUIEvent("Request_ANN1", cateId);
        }
        private void OnInboxTitleClick(int announceId, GameObject go)
        {
            // announceId must be in cacheAnnounce, which holds only the current category's titles.
            pnlRightContent.GetComponentInChildren<Text>().text = cacheAnnounce[announceId].Content;
            // Rows are shown as unselected at alpha 0 and selected at 0.7.
            prevInboxGO.GetComponent<Image>().color = new Color(0,0,0,0);
            go.GetComponent<Image>().color = new Color(0, 0,0,0.7f);
            prevInboxGO = go;
        }
        private void ShowLoading(bool isShow)
        {
            DialogExViewScript.Instance.ShowLoading(isShow);
        }

    }
}
