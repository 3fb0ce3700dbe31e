/*
 * Shows the signed-in user's profile inside the account popup and routes its three buttons to
 * AccountBoxViewScript.Instance; each button does nothing if that popup is gone. The popup fills
 * it from server replies through UpdateProfileInfor, and the avatar is fetched over HTTP in a
 * coroutine.
 */
using Utilites;

using UnityEngine;
using UnityEngine.UI;
using Co;
using CoUp.View;
using System.Collections;

namespace BrareVo.Home.AccountBox
{
    public class ProfileViewScript : MonoBehaviour
    {
        public Image imgAvatar;
        public Text txtUsername;
        public Text txtNickname;
        public Text txtUserId;
        public Text txtMoney;
        public Text txtPhone;
        public UIButton btnChangePass;
        public UIButton btnUpdatePhone;
        public UIButton btnAvatar;

        // Use this for initialization
        void Start()
        {
            if (btnChangePass)
            {
                btnChangePass.onClick.AddListener(BtnChangePassClicked);
            }
            if (btnUpdatePhone)
            {
                btnUpdatePhone.onClick.AddListener(BtnUpdatePhoneClicked);
            }
            if (btnAvatar)
            {
                btnAvatar.onClick.AddListener(BtnAvatarClicked);
            }
        }

        public void UpdateProfileInfor(long userId, string username, string nickname, long money, string phone, string avatar)
        {
            txtUserId.text = string.Format("{0}", userId);
            txtUsername.text = username;
            txtNickname.text = nickname;
            txtMoney.text = string.Format("{0}", MoneyHelper.FormatAbsoluteWithoutUnit(money));
            txtPhone.text = phone;

            // Coroutines can't start on an inactive object, so the avatar load is skipped while
            // the panel is hidden; the text fields still update.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(IELoadAvatar(avatar));
            }
            // Users signed in with Facebook can't press the change-password button; any other
            // login type enables it again.
            if (AppConfig.ClientConfig.UserInfo.LOGIN_TYPE == AppConfig.ClientConfig.UserInfo.LoginType.FACEBOOK)
            {
                btnChangePass.interactable = false;
            }
            else
            {
                btnChangePass.interactable = true;
            }
        }

        public void UpdateAvatar(string avatar)
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(IELoadAvatar(avatar));
            }
        }

        public void UpdateProfileMoney(long money)
        {
            // Unlike UpdateProfileInfor, this adds the KON unit after the amount.
            txtMoney.text = string.Format("{0} KON", MoneyHelper.FormatAbsoluteWithoutUnit(money));
        }

        IEnumerator IELoadAvatar(string avatar)
        {
            yield return StartCoroutine(ImageLoader.HTTPLoadImage(imgAvatar, avatar, null));
        }

        void BtnChangePassClicked()
        {
            if (AccountBoxViewScript.Instance)
            {
                AccountBoxViewScript.Instance.BtnOpenChangePasswordClicked();
            }
        }

        void BtnUpdatePhoneClicked()
        {
            if (AccountBoxViewScript.Instance)
            {
                // Jumps to the secure tab instead of opening a sub-popup.
                AccountBoxViewScript.Instance.BtnTabSecureClicked();
            }
        }

        void BtnAvatarClicked()
        {
            if (AccountBoxViewScript.Instance)
            {
                AccountBoxViewScript.Instance.BtnOpenChangeAvatarClicked();
            }
        }
    }
}
