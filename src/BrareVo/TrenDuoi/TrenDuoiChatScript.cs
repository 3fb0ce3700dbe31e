/*
 * Chat panel view that keeps a pool of text rows cloned from the first child of the list layout.
 * While active, it asks the controller for the chat list every three real-time seconds and
 * rebuilds the rows from each reply. A sent message is shown at once as a new row, before the
 * server answers. After 0.3 s the view is scrolled to the bottom, for a sent message always and
 * for a refresh only if the user was already near the bottom. A row is free when inactive, so
 * hiding all rows before a rebuild is what returns them to the pool.
 */
using View.DialogEx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BrareVo.TrenDuoi
{
    public class TrenDuoiChatScript : CoreBase.ViewScript
    {
        [SerializeField]
        private Transform tfLayoutListChat;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private InputField ifMsg;
        [SerializeField]
        private Button btnClose;

        /// <summary>
        /// Clone source for rows; it stays inactive and is not in the pool, so GetItemChatPool
        /// never hands it out.
        /// </summary>
        private GameObject chatItemTemp;

        List<GameObject> chatItemPool = new List<GameObject>();

        protected override Interface.IController CreateController()
        {
            return new TrenDuoiChatController(this);
        }

        protected override void InitGameScriptInStart()
        {
            base.InitGameScriptInStart();

            RegisterUpdateEvent(Response_MSG1);
            RegisterUpdateEvent(Response_MSG0);            
            RegisterUpdateEvent(ShowErrorDialog);

            if(btnClose)
                btnClose.onClick.AddListener(BtnCloseClicked);

            chatItemTemp = tfLayoutListChat.GetChild(0).gameObject;
            chatItemTemp.SetActive(false);

            // Twenty rows are built up front; GetItemChatPool clones more when all of them are
            // active.
            for (int i = 0; i < 20; i++)
            {
                var go = Instantiate(chatItemTemp, tfLayoutListChat);
                go.SetActive(false);
                go.name = "i:" + i;
                chatItemPool.Add(go);
            }

            ifMsg.onEndEdit.AddListener(OnInputMsgEndEdit);
        }

        private void OnEnable()
        {
            // Started on every enable; the loop ends once the object is inactive, and Unity also
            // stops the coroutines of a deactivated object.
            StartCoroutine(RefreshMessage());
        }

        void BtnCloseClicked()
        {
            Show(false);
        }

        private IEnumerator RefreshMessage()
        {
            while (gameObject.activeSelf)
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("RequestGetListChat_MSG1");
                }
                yield return new WaitForSecondsRealtime(3f);
            }
        }

        GameObject GetItemChatPool()
        {
            foreach (var go in chatItemPool)
            {
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                    // The template plus N pooled rows give indices 0..N, so index N moves the row
                    // to the end and rows appear in the order they are taken.
                    go.transform.SetSiblingIndex(chatItemPool.Count);

                    return go;
                }
            }

            var row = Instantiate(chatItemTemp, tfLayoutListChat);
            row.SetActive(true);
            chatItemPool.Add(row);
            row.transform.SetSiblingIndex(chatItemPool.Count);

            return row;
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        void ShowErrorDialog(params object[] param)
        {
            var message = (string)param[0];

            DialogExViewScript.Instance.ShowDialog(message, null, "popup_tittle_thongbao", "popup_ok_dongy", true, DialogExViewScript.depth.nomarl, -1f);
        }

        void OnInputMsgEndEdit(string msg)
        {
            // Whitespace-only input is ignored; the trimmed text is both sent and shown.
            if (msg.Trim().Length > 0)
            {
                if (Controller != null)
                {
                    Controller.OnHandleUIEvent("RequestChat_MSG0", msg.Trim());
                }

                var go = GetItemChatPool();
                go.SetActive(true);
                go.GetComponent<Text>().text = string.Format("<b><color='#44f103'>[{0}]:</color></b> {1}", AppConfig.ClientConfig.UserInfo.DISPLAY_NAME, msg.Trim());
                Utils.delayTime(this, 0.3f, () =>
                {
                    scrollRect.verticalNormalizedPosition = 0;
                });

                ifMsg.text = string.Empty;
            }
        }

        void Response_MSG1(params object[] param)
        {
            bool isReScroll = false;

            // Records whether the view was within 5% of the bottom before the rebuild, so only a
            // reader already at the newest messages is scrolled down again.
            if (scrollRect.verticalNormalizedPosition <= 0.05f)
                isReScroll = true;

            foreach (Transform tf in tfLayoutListChat)
            {
                tf.gameObject.SetActive(false);
            }

            var data = ((GameProtocol.MSG.ChatDetail[])param);

            // Walks the reply from last to first, so the first entry becomes the bottom row; rows
            // whose nickname equals the player's display name get a different name color.
            for (int i = data.Length - 1; i >= 0; i--)
            {
                var go = GetItemChatPool();
                go.SetActive(true);
                if (AppConfig.ClientConfig.UserInfo.DISPLAY_NAME.Equals(data[i].Nickname))
                {
                    go.GetComponent<Text>().text = string.Format("<b><color='#44f103'>[{0}]:</color></b> {1}", data[i].Nickname, data[i].Message);
                }
                else
                {
                    go.GetComponent<Text>().text = string.Format("<b><color='#ffc640'>[{0}]:</color></b> {1}", data[i].Nickname, data[i].Message);
                }
            }

            if (isReScroll)
            {
                Utils.delayTime(this, 0.3f, () =>
                {
                    scrollRect.verticalNormalizedPosition = 0;
                });
            }
        }

        void Response_MSG0(params object[] param)
        {

        }
    }
}
