/*
 * Wires the lobby's header and footer buttons to the popups and actions of other home screens,
 * which it reaches through their static Instance singletons. Start attaches a handler only to
 * buttons assigned in the Inspector, so unassigned ones are skipped. Most footer handlers first
 * check ClientConfig.UserInfo.IS_LOGGED_IN; when it is false, they open the login screen instead
 * of their popup. Two public methods let other code change which buttons are visible, one for the
 * logged-in state and one for feature flags.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities.Custom;
using AppConfig;
using CoUp.View;
using BrareVo.Home.AccountBox;
using BrareVo.Home.ChargingBox;
using BrareVo.Home.ChatBox;
using BrareVo.Home.EventBox;
using BrareVo.Home.View;
using BrareVo.Home.Wheel;
using BrareVo.Home.Inbox;

namespace BrareVo.Lobby.View {
	public class LobbyButtonManager : MonoBehaviour {
		public static LobbyButtonManager Instance;
		[Header("Header Panel")]
		[SerializeField]
		private UIButton btnLogout;
		[SerializeField]
		private UIButton btnLogin;
		[SerializeField]
		private UIButton btnLoginFB;
		[SerializeField]
		private UIButton btnRegister;
		[SerializeField]
		private UIButton btnIAP;
		[SerializeField]
		private UIButton btnAgency;
		[SerializeField]
		private UIButton btnExchange;
		[SerializeField]
		private UIButton btnFanpage;
		[SerializeField]
		private UIButton btnPhoneSupport;
		[SerializeField]
		private UIButton btnMenu;
		[SerializeField]
		private UIButton btnWelvaTo;
		[Header("Footer Panel")]
		[SerializeField]
		private UIButton btnInbox;
		[SerializeField]
		private UIButton btnEvent;
		[SerializeField]
		private UIButton btnChatAdmin;
		[SerializeField]
		private UIButton btnIconGameBottom;
		[SerializeField]
		private UIButton btnProfileBottom;
		[SerializeField]
		private UIButton btnSafebox;
		[SerializeField]
		private UIButton btnGiftbox;
		[SerializeField]
		private UIButton btnLuckyWheel;

		void Awake() {
			// Only the first instance becomes Instance; a second copy still wires its own buttons
			// but cannot be reached through it.
			if(Instance == null)
			{
				Instance = this;
			}
		}

		void Start() {
			// The Unity object truth test skips buttons left unassigned or destroyed, so a missing
			// reference does not throw here.
			if(btnLogout) btnLogout.onClick.AddListener(BtnLogoutClicked);
			if(btnLogin) btnLogin.onClick.AddListener(BtnLoginClicked);
			if(btnLoginFB) btnLoginFB.onClick.AddListener(BtnLoginFBClicked);
			if(btnRegister) btnRegister.onClick.AddListener(BtnRegisterClicked);
			if(btnIAP) btnIAP.onClick.AddListener(BtnIAPClicked);
			if(btnAgency) btnAgency.onClick.AddListener(BtnAgencyClicked);
			if(btnExchange) btnExchange.onClick.AddListener(BtnExchangeClicked);
			if(btnFanpage) btnFanpage.onClick.AddListener(BtnFanpageClicked);
			if(btnPhoneSupport) btnPhoneSupport.onClick.AddListener(BtnPhoneSupportClicked);
			if(btnMenu) btnMenu.onClick.AddListener(BtnMenuClicked);
			if(btnWelvaTo) btnWelvaTo.onClick.AddListener(BtnWelvaToClicked);
			if(btnInbox) btnInbox.onClick.AddListener(BtnInboxClicked);
			if(btnEvent) btnEvent.onClick.AddListener(BtnEventClicked);
			if(btnChatAdmin) btnChatAdmin.onClick.AddListener(BtnChatAdminClicked);
			if(btnIconGameBottom) btnIconGameBottom.onClick.AddListener(BtnIconGameBottomClicked);
			if(btnProfileBottom) btnProfileBottom.onClick.AddListener(BtnProfileBottomClicked);
			if(btnSafebox) btnSafebox.onClick.AddListener(BtnSafeboxClicked);
			if(btnGiftbox) btnGiftbox.onClick.AddListener(BtnGiftboxClicked);
			if(btnLuckyWheel) btnLuckyWheel.onClick.AddListener(BtnLuckyWheelClicked);
		}

		public void ModifyLayoutButton(bool is_logged_in) {
			// Exactly one of the two bottom buttons is shown: profile when logged in, the game
			// icon when logged out. Both references must be assigned, since there is no null check
			// here.
			btnProfileBottom.gameObject.SetActive(is_logged_in);
			btnIconGameBottom.gameObject.SetActive(!is_logged_in);
		}

		public void DynamicEnableButton(bool show_exchange, bool show_agency, bool show_welvato) {
			// Each flag directly sets one button's visibility, and none depends on the others.
			btnExchange.gameObject.SetActive(show_exchange);
			btnAgency.gameObject.SetActive(show_agency);
			btnWelvaTo.gameObject.SetActive(show_welvato);
		}

		void BtnLogoutClicked() {
			if (HomeScript.Instance) HomeScript.Instance.RequestLogoutClicked();
		}

		void BtnLoginClicked() {
			if (HomeScript.Instance) HomeScript.Instance.BtnOpenLoginClicked();
		}

		void BtnLoginFBClicked() {
			if (HomeScript.Instance) HomeScript.Instance.BtnLoginFBClicked();
		}

		void BtnRegisterClicked() {
			if (HomeScript.Instance) HomeScript.Instance.BtnOpenRegisterClicked();
		}

		void BtnIAPClicked() {
			// The IAP, agency, exchange and gift buttons all open the same charging popup, each
			// through its own entry method.
			if (ChargingBoxInitializer.Instance) ChargingBoxInitializer.Instance.ShowPopup(true);
		}

		void BtnAgencyClicked() {
			if (ChargingBoxInitializer.Instance) ChargingBoxInitializer.Instance.ShowPopupAndOpenAgency();
		}

		public void BtnExchangeClicked () {
			if (ChargingBoxInitializer.Instance) ChargingBoxInitializer.Instance.ShowPopupAndOpenExchange();
		}

		void BtnFanpageClicked() {
			// The URL is read from the HOME extras of DataDispatcher and cast to string, so the
			// value stored under FANPAGE_URL must be a string or null.
			string fanpage = (string)DataDispatcher.Instance().GetExtra(GameConfig.KeyDatadispatcher.HOME, GameConfig.KeyDatadispatcher.FANPAGE_URL);
			Application.OpenURL(fanpage);
		}

		void BtnPhoneSupportClicked() {
			string hotline = (string)DataDispatcher.Instance().GetExtra(GameConfig.KeyDatadispatcher.HOME, GameConfig.KeyDatadispatcher.HOTLINE);
			Application.OpenURL(String.Format("tel://{0}", hotline));
		}
		void BtnMenuClicked() {
			HomeScript.Instance.OpenSettingPanel();
		}

		void BtnWelvaToClicked() {
			// Both extras are read before the popup check and passed through unchanged, so
			// WelvaToInitializer receives whatever was stored, including null.
			string image = (string)DataDispatcher.Instance().GetExtra(GameConfig.KeyDatadispatcher.HOME, GameConfig.KeyDatadispatcher.WELVATO_IMG);
			string url   = (string)DataDispatcher.Instance().GetExtra(GameConfig.KeyDatadispatcher.HOME, GameConfig.KeyDatadispatcher.WELVATO_URL);

			if(WelvaToInitializer.Instance != null) {
				WelvaToInitializer.Instance.ShowPopup(image, url);
			}
		}

		void BtnInboxClicked() {
			// Logged-out users are sent to the login screen and the popup is not opened; the same
			// guard starts each handler below.
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if(InboxInitializer.Instance != null) {
				InboxInitializer.Instance.ShowPopup();
			}
		}

		void BtnEventClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if(EventViewScript.Instance != null) {
				EventViewScript.Instance.OnClickButtonEvent();
			}
		}

		void BtnChatAdminClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if(ChatInitializer.Instance != null) {
				ChatInitializer.Instance.ShowPopup();
			}
		}

		void BtnIconGameBottomClicked() {
			// Because ModifyLayoutButton shows this button only while logged out, a click normally
			// leads to the login screen.
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
		}

		void BtnProfileBottomClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if(AccountBoxInitializer.Instance) AccountBoxInitializer.Instance.ShowPopup(true);
		}

		void BtnSafeboxClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if (AccountBoxInitializer.Instance) AccountBoxInitializer.Instance.ShowPopupAndOpenSafebox();
		}

		void BtnGiftboxClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			if (ChargingBoxInitializer.Instance) ChargingBoxInitializer.Instance.ShowPopupAndOpenTransfer();
		}

		void BtnLuckyWheelClicked() {
			if(!ClientConfig.UserInfo.IS_LOGGED_IN) {
				HomeScript.Instance.BtnOpenLoginClicked();
				return;
			}
			/**
			* OPEN WHEEL CALLBACK
			**/
			if(SpinWheelInitializer.Instance != null) {
				// SpinWheelInitializer loads the wheel panel on first use and reuses it
				// afterwards.
				SpinWheelInitializer.Instance.ShowPopup();
			}
		}
	}
}
