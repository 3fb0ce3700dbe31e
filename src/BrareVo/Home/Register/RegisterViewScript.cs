/*
 * Drives a registration form. It wires four buttons, shows a captcha image downloaded from a URL
 * and checks the typed fields before it submits them. Every action goes to
 * LoginSceneViewScript.Instance when that exists and to HomeScript.Instance otherwise, so the form
 * works inside either scene. CreateController returns null, so nothing is routed through a
 * controller.
 */
using BrareVo.LoginScene.View;
using Utilites;
using View.DialogEx;
using CoreBase;
using Interface;
using BrareVo.Home.View;
using CoUp.View;
using System.Collections;
using System;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityEngine;

namespace BrareVo.Home.Register
{
	public class RegisterViewScript : ViewScript
	{
		[SerializeField] InputField inputUsername;
		[SerializeField] InputField inputPassword;
		[SerializeField] InputField inputConfirmPassword;
		[SerializeField] InputField inputCaptcha;
		[SerializeField] Image imgCaptcha;
		[SerializeField] UIButton btnRefreshCaptcha;
		[SerializeField] UIButton btnSignUp;
		[SerializeField] UIButton btnLogin;
		[SerializeField] UIButton btnLoginFB;

		/// <summary>
		/// Matches only a username of 6 to 15 digits, ASCII letters, underscores or dots.
		/// </summary>
		Regex reg_username = new Regex("^[0-9a-zA-Z_.]{6,15}$");
		Regex reg_password = new Regex("^[0-9a-zA-Z]{6,15}");
		Regex reg_email = new Regex("^[0-9a-zA-Z]{6,30}");

		float TIME_SHOW_UP = 0.3f;

		protected override IController CreateController()
		{
			return null;
		}

		protected override void InitGameScriptInStart()
		{
			AddButtonListener();
		}

		void AddButtonListener()
		{
			if (btnRefreshCaptcha != null)
			{
				btnRefreshCaptcha.onClick.AddListener(BtnRefreshCaptchaClicked);
			}
			if (btnSignUp != null)
			{
				btnSignUp.onClick.AddListener(BtnSignUpClicked);
			}
			if (btnLogin != null)
			{
				btnLogin.onClick.AddListener(BtnLoginClicked);
			}
			if (btnLoginFB != null)
			{
				btnLoginFB.onClick.AddListener(BtnLoginFBClicked);
			}
		}

		public void ShowCaptchaImage(string url)
		{
			StartCoroutine(LoadCaptcha(url));
		}

		IEnumerator LoadCaptcha(string url)
		{
			if (!string.IsNullOrEmpty(url))
			{
				WWW www = new WWW(url);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					if (imgCaptcha != null)
					{
						// The sprite is cut from a fixed 150×80 region starting at the texture's
						// bottom-left corner, with its pivot at that corner.
						imgCaptcha.sprite = Sprite.Create(www.texture, new Rect(0f, 0f, 150f, 80f), Vector2.zero);
					}
				}
				else
				{
					DialogExViewScript.Instance.ShowNotification(www.error);
				}
				www.Dispose();
			}
			yield return null;
		}

		void BtnRefreshCaptchaClicked()
		{
			// The login scene takes priority, and HomeScript.Instance is used without a null
			// check. The typed captcha is cleared whenever a refresh is requested.
			if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.RequestRefreshCaptchaClicked(); else HomeScript.Instance.RequestRefreshCaptchaClicked();
			inputCaptcha.text = string.Empty;
		}

		//Thực hiện chức năng đăng ký tài khoản
		void BtnSignUpClicked()
		{
			// Inputs are trimmed, so "  user01 " is checked as "user01". The checks run in order
			// and only the first failing message is shown. The captcha is passed on without any
			// check.
			string username = inputUsername.text.Trim();
			string password = inputPassword.text.Trim();
			string confirmPassword = inputConfirmPassword.text.Trim();
			string captcha = inputCaptcha.text.Trim();
			string strError = string.Empty;

			if (string.IsNullOrEmpty(username))
			{
				strError = "Username cannot be empty!";
			}
			else if (string.IsNullOrEmpty(password))
			{
				strError = "Password cannot be empty!";
			}
		
			else if (string.IsNullOrEmpty(confirmPassword))
			{
				strError = "Confirm password cannot be empty!";
			}
			else if (!reg_username.IsMatch(username))
			{
				strError = "Username must be between 6 and 15 characters long!";
			}
			else if (password.Length < 6 || password.Length > 15)
			{
				strError = "Password must be between 6 and 15 characters long!";
			}
			else if (password != confirmPassword)
			{
				strError = "Password does not match the confirm password!";
			}
			else
			{
				// This branch is reached only when every check passed, so strError stays empty and
				// no dialog is shown.
				if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.RequestRegisterClicked(
					username,
					password, captcha);
				else HomeScript.Instance.RequestRegisterClicked(username, password, captcha);
			}

			if (!string.IsNullOrEmpty(strError))
			{
				// The title and button arguments look like localization keys passed on to
				// DialogExViewScript.
				DialogExViewScript.Instance.ShowDialog(strError, null, "popup_tittle_thongbao", "popup_ok_dongy");
			}
		}

		void BtnLoginClicked()
		{
			if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.BtnOpenLoginClicked(); else HomeScript.Instance.BtnOpenLoginClicked();
		}

		void BtnLoginFBClicked()
		{
			if (LoginSceneViewScript.Instance) LoginSceneViewScript.Instance.BtnLoginFBClicked(); else HomeScript.Instance.BtnLoginFBClicked();
		}

		void ResetForm()
		{
			inputUsername.text = string.Empty;
			inputPassword.text = string.Empty;
			inputConfirmPassword.text = string.Empty;
			inputCaptcha.text = string.Empty;
		}

	}
}
