using Base.Utils;
using CoreBase;
using CoUp.View;
using DG.Tweening;
using GameProtocol.MSG;
using Interface;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using View.DialogEx;

namespace BrareVo.Home.ChatBox
{
    /// <summary>
    /// Admin chat popup: the player's conversation with the admin (MSG1) and a field to write to
    /// the admin (MSG0). Closing destroys the popup, so ChatInitializer loads a fresh one next time.
    /// </summary>
    public class ChatViewScript : PopupScript
    {
        [SerializeField]
        private GameObject bgHide;
        [SerializeField]
        private GameObject container;
        [SerializeField]
        private Transform tfLayoutListChat;
        [SerializeField]
        private GameObject chatItemTemp;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private InputField ifMsg;
        [SerializeField]
        private UIButton btnSend;
        [SerializeField]
        private UIButton btnClose;

        /// <summary>
        /// Chat type 1 is the player's conversation with the admin; 0 is the chat of all players.
        /// </summary>
        private const byte TYPE_CHAT = 1;

        private List<GameObject> chatItemPool = new List<GameObject>();

        protected override IController CreateController()
        {
            return new ChatViewController(this);
        }

        protected override void InitGameScriptInAwake()
        {
            base.InitGameScriptInAwake();

            btnSend.onClick.AddListener(BtnSendClicked);
            btnClose.onClick.AddListener(BtnCloseClicked);
            chatItemTemp.SetActive(false);

            // A logout closes the popup. DestroyGameScript unsubscribes.
            EventManager.Instance.SubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();
            RegisterUpdateEvent(ShowErrorDialog);
            RegisterUpdateEvent(OnDisplayMessage);
        }

        protected override void DestroyGameScript()
        {
            base.DestroyGameScript();
            EventManager.Instance.UnSubscribeTopic(EventManager.CLOSE_FEATURE_POPUP, BtnCloseClicked);
        }

        private void BtnCloseClicked()
        {
            ShowPopup(false);
        }

        /// <summary>
        /// Sends the trimmed text, then asks for the conversation again so the message and the
        /// admin's answer appear. Whitespace-only text is ignored.
        /// </summary>
        private void BtnSendClicked()
        {
            string msg = ifMsg.text.Trim();
            if (msg.Length > 0)
            {
                Controller.OnHandleUIEvent("Request_MSG0", TYPE_CHAT, msg);
                ifMsg.text = string.Empty;
                RequestGetListChat();
            }
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // Same opening as the other lobby popups. The conversation is requested after the
                // animation, when the controller has started.
                container.transform.localScale = new Vector3(1.5f, 1.5f, 0);
                container.GetComponent<CanvasGroup>().alpha = 0;

                container.GetComponent<CanvasGroup>().DOFade(1f, 0.2f);
                container.transform.DOScale(Vector3.one, 0.2f).OnComplete(() =>
                {
                    this.bgHide.gameObject.SetActive(true);
                    RequestGetListChat();
                }
                );
            }
            else
            {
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

        private void RequestGetListChat()
        {
            ShowLoading(true);
            Controller.OnHandleUIEvent("Request_MSG1", TYPE_CHAT);
        }

        private void ShowErrorDialog(params object[] param)
        {
            ShowLoading(false);
            string msg = (string)param[0];
            DialogExViewScript.Instance.ShowDialog(msg, null, "popup_tittle_thongbao", "popup_ok_dongy");
        }

        /// <summary>
        /// Rebuilds the list from the chats, which arrive as the whole param array. As in the
        /// TrenDuoi chat, the last chat goes at the top, and the player's own lines are green.
        /// </summary>
        private void OnDisplayMessage(params object[] param)
        {
            ShowLoading(false);
            foreach (GameObject go in chatItemPool)
            {
                go.SetActive(false);
            }

            ChatDetail[] chats = (ChatDetail[])param;
            for (int i = chats.Length - 1; i >= 0; i--)
            {
                GameObject go = GetItemChatPool();
                if (AppConfig.ClientConfig.UserInfo.DISPLAY_NAME.Equals(chats[i].Nickname))
                {
                    go.GetComponent<Text>().text = string.Format("<b><color='#44f103'>[{0}]:</color></b> {1}", chats[i].Nickname, chats[i].Message);
                }
                else
                {
                    go.GetComponent<Text>().text = string.Format("<b><color='#ffc640'>[{0}]:</color></b> {1}", chats[i].Nickname, chats[i].Message);
                }
            }

            // 0 is the bottom of a ScrollRect. The delay lets the layout grow first.
            Utils.delayTime(this, 0.3f, () =>
            {
                scrollRect.verticalNormalizedPosition = 0;
            });
        }

        /// <summary>
        /// Hands out a hidden row, or a new copy of the template, as the last row of the list.
        /// </summary>
        private GameObject GetItemChatPool()
        {
            GameObject row = null;
            foreach (GameObject go in chatItemPool)
            {
                if (!go.activeSelf)
                {
                    row = go;
                    break;
                }
            }
            if (row == null)
            {
                row = Instantiate(chatItemTemp, tfLayoutListChat);
                row.name = "i:" + chatItemPool.Count;
                chatItemPool.Add(row);
            }
            row.SetActive(true);
            row.transform.SetAsLastSibling();
            return row;
        }

        private void ShowLoading(bool isShow)
        {
            DialogExViewScript.Instance.ShowLoading(isShow);
        }
    }
}
