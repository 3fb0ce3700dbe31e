/*
 * Checks the login form and passes the credentials to whichever of LoginSceneViewScript.Instance
 * or HomeScript.Instance is present. The Facebook button is routed the same way. Showing the form
 * fills in the saved username, and hiding it clears only the password.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareVo.LoginScene.View;
using View.DialogEx;
using CoUp.View;
using System;
using System.Text.RegularExpressions;

namespace BrareVo.Home.Login
{
    public class LoginViewScript : MonoBehaviour {

        [SerializeField]
        private InputField inputUsername;
        [SerializeField]
        private InputField inputPassword;
        [SerializeField]
        private UIButton btnLogin;
        [SerializeField]
        private UIButton btnLoginFB;

        Regex reg_username = new Regex(@"^[0-9a-zA-Z_]{6,15}");
        Regex reg_password = new Regex(@"^[0-9a-zA-Z]{6,15}");

       private float TIME_SHOW_UP = 0.3f;

	    private void Awake()
	    {

	    }

	    void Start () {

            if (btnLogin != null)
            {
                btnLogin.onClick.AddListener(BtnLoginClicked);
            }
            if (btnLoginFB != null)
            {
                btnLoginFB.onClick.AddListener(BtnLoginFBClicked);
            }

        }


        /// <summary>
        /// The username is kept, so reopening the form still shows it.
        /// </summary>
        private void ResetForm()
        {
            
            inputPassword.text = string.Empty;
        }

        public void BtnLoginFBClicked()
        {
            // The login-scene instance takes priority. HomeScript.Instance handles the click only
            // when no login-scene instance exists.
            if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.LoginFBClick(); else BrareVo.Home.View.HomeScript.Instance.LoginFBClick();
        }

        private void BtnCloseClicked()
        {
            this.ShowPopup(false);
        }
        /// <summary>
        /// Both fields are trimmed, then checked in order: empty, username length, password length.
        /// Only the first failure is shown. For example, "abcde" with any password fails on the
        /// username length, since 5 &lt; 6, and the password is never checked.
        /// </summary>
        private void BtnLoginClicked()
        {
            string username = inputUsername.text.Trim();
            string password = inputPassword.text.Trim();

            string msg = string.Empty;
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                msg = "Username and password cannot be empty!";
            }
            else if(username.Length < 6 || username.Length > 15)
            {
                msg = "Username must be between 6 and 15 characters long";
            }
            else if (password.Length < 6 || password.Length > 15)
            {
                msg = "Password must be between 6 and 15 characters long";
            }
            else
            {
               // Sends the trimmed values with LoginType.GAME.
               if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.RequestLoginClicked(username,password, AppConfig.ClientConfig.UserInfo.LoginType.GAME); else BrareVo.Home.View.HomeScript.Instance.RequestLoginClicked(username, password, AppConfig.ClientConfig.UserInfo.LoginType.GAME);
            }
            if (!string.IsNullOrEmpty(msg))
            {
                DialogExViewScript.Instance.ShowDialog(msg, null, "popup_tittle_thongbao", "popup_ok_dongy");
            }
        }
       
        private void BgHideClicked()
        {
            ShowPopup(false);
        }

        public void ShowPopup(bool isShow)
        {
            if (isShow)
            {
                // A missing "uname" key returns the empty default, which leaves whatever is
                // already in the field.
                string username = PlayerPrefs.GetString("uname", string.Empty);
                if (!string.IsNullOrEmpty(username))
                {
                    inputUsername.text = username;
                }
            }
            else
            {
                ResetForm();
            }
        }
	}
}
