/*
 * Shows one seat: avatar, username, money and a short-lived chat bubble. Awake finds the child
 * objects by path, so the other methods assume that hierarchy exists. FillBasicInfo makes the seat
 * visible, and HidePlayer clears it again, emptying USERNAME so name lookups stop matching the old
 * player. PlayerChat shows a message for three seconds and restarts the timer when a new message
 * arrives.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace View.GamePlay.TaiXiu
{
    public class TaiXiuPlayerView : MonoBehaviour
    {
        private Transform tranMask;
        private Transform tranInfo;

        private Image imgAvatar;
        private Text txtUserName;
        private Text txtMoney;

        private string UserName;
        public string USERNAME
        {
            get { return UserName; }
        }
        public Vector3 basePosition;
        //GameObject chat
        private GameObject objChat;
        private Text txtChat;
        private Coroutine coroutineChat;

        private void Awake()
        {
            Init();
        }

        private void Start()
        {
            // This is captured in Start, after Awake has found txtMoney, so it holds the money
            // text's local position as laid out in the scene.
            basePosition = txtMoney.transform.localPosition;
        }

        private void Init()
        {
            tranMask = transform.Find("BgAvatar/Mask");
            tranInfo = transform.Find("Info");

            imgAvatar = tranMask.Find("Avatar").GetComponent<Image>();
            txtUserName = tranInfo.Find("bgInfo/txtUserName").GetComponent<Text>();
            txtMoney = tranInfo.Find("bgInfo/txtMoney").GetComponent<Text>();
            objChat = this.transform.Find("Chat").gameObject;
            txtChat = this.transform.Find("Chat/Text").GetComponent<Text>();
        }

        public void FillBasicInfo(string username, long money, string avatar)
        {
            UserName = username;
            tranMask.gameObject.SetActive(true);
            tranInfo.gameObject.SetActive(true);
            txtUserName.text = username;
            txtMoney.text = Utilites.MoneyHelper.FormatNumberAbsolute(money);
            // The avatar loads inside a coroutine, so the image changes after this method returns.
            StartCoroutine(ImageLoader.HTTPLoadImage(imgAvatar, avatar, null));
        }

        public void UpdateAvatar(string avatar)
        {
            StartCoroutine(ImageLoader.HTTPLoadImage(imgAvatar, avatar, null));
        }

        public void UpdateMoney(long money)
        {
            txtMoney.text = Utilites.MoneyHelper.FormatNumberAbsolute(money);
        }

        public void HidePlayer()
        {
            imgAvatar.sprite = null;
            tranInfo.gameObject.SetActive(false);
            tranMask.gameObject.SetActive(false);
            // Because this is empty rather than null, a cleared seat is still matched by a lookup
            // for an empty username.
            UserName = string.Empty;
            txtUserName.text = txtMoney.text = string.Empty;
        }

        /// <summary>
        /// Returns the money text's transform, the same object whose starting local position is
        /// stored in basePosition.
        /// </summary>
        public Transform GetTranParent()
        {
            return txtMoney.transform;
        }

        public void PlayerChat(string txt)
        {
            try
            {
                txtChat.text = txt;
                if (coroutineChat != null)
                {
                    // Stopping the earlier timer keeps it from hiding the new message before the
                    // new message's own three seconds are up.
                    StopCoroutine(coroutineChat);
                }
                coroutineChat = StartCoroutine(IeChat());
            }
            catch
            {
            }
        }

        IEnumerator IeChat()
        {
            objChat.SetActive(true);
            // If PlayerChat stops this coroutine during the wait, the hide step below never runs
            // for that message; the newly started coroutine hides the bubble instead.
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(3.0f));
            objChat.SetActive(false);
        }
    }
}
