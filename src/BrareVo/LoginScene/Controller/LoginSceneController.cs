/*
 * Handles the login scene's account requests. Each registered handler builds an ATH request from
 * its positional parameters and sends it through Network.SendOperation, with a DataListener bound
 * to the matching response coroutine. That coroutine parses the reply and reports to the view by
 * string key; any nonzero ErrorCode instead ends in a ShowErrorDialog update carrying the server
 * message. Username and password are held in two cache fields between a request and its reply. A
 * successful ATH0 login copies them, with the server's profile data, into ClientConfig.UserInfo
 * and marks the user logged in.
 */
using Utilities.Custom;
using System.Collections;
using System.Collections.Generic;
using CoreBase.Controller;
using Network;
using GameProtocol.ATH;
using Listener;
using Interface;
using UnityEngine;
using AppConfig;

namespace BrareVo.LoginScene.Controller {
	public class LoginSceneController : ScreenController {
		/// <summary>
		/// Shared by login and registration, so a newer request of either kind overwrites
		/// credentials still waiting on an earlier reply.
		/// </summary>
		private string cacheUsername = string.Empty;
		private string cachePassword = string.Empty;

		public LoginSceneController(Interface.IView view) : base(view) { }

		public override void StartController() {
			base.StartController();
			// The five request methods become reachable only after this registration, which
			// happens after the base controller has started.
			RegisterEventHandler(Request_LoginATH0);
			RegisterEventHandler(Request_RegisterATH1);
			RegisterEventHandler(Request_LoginFacebookATH5);
			RegisterEventHandler(Request_GetCaptchaATH6);
			RegisterEventHandler(Request_LoginATH7);
		}

		public override void StopController() {
			base.StopController();
		}

		void Request_LoginATH7(params object[] param) {
			DataListener dataListener = new DataListener(OnResponse_LoginATH7);
			// Only the device identifier is sent; the reply's username and password go to the view
			// under the same key as a Facebook login.
			ATH7_Request req = new ATH7_Request() {
				DeviceId = ClientConfig.HardWare.IMEI
			};
			Network.Network.SendOperation(req, dataListener);
		}

		void Request_LoginATH0(params object[] param) {
			string username = (string)param[0];
			string password = (string)param[1];
			ClientConfig.UserInfo.LoginType loginType = (ClientConfig.UserInfo.LoginType)param[2];
			// The login type is stored before the request goes out, so it stays set even if the
			// server rejects the login.
			ClientConfig.UserInfo.LOGIN_TYPE = loginType;
			cacheUsername = username;
			cachePassword = password;

			DataListener dataListener = new DataListener(OnResponse_LoginATH0);
			// SenderId carries the listener's hash code, and the current SESSION value is sent
			// along with the credentials.
			ATH0_Request req = new ATH0_Request() {
				Username = username,
				Password = password,
				Session = ClientConfig.UserInfo.SESSION,
				SenderId = dataListener.GetHashCode()
			};
			Network.Network.SendOperation(req, dataListener);
		}

		void Request_RegisterATH1(params object[] param) {
			string username = (string)param[0];
			string password = (string)param[1];
			// Parameters are positional: username, password, then the captcha answer.
			string captchaRes = (string)param[2];
			cacheUsername = username;
			cachePassword = password;

			DataListener dataListener = new DataListener(OnResponse_RegisterATH1);
			ATH1_Request req = new ATH1_Request() {
				Username = username,
				Password = password,
				Captcha = captchaRes,
				SenderId = dataListener.GetHashCode()
			};
			Network.Network.SendOperation(req, dataListener);
		}

		void Request_LoginFacebookATH5(params object[] param) {
			string FacebookID = (string)param[0];
			string Fullname = (string)param[1];
			string Firstname = (string)param[2];
			string Lastname = (string)param[3];
			string Avatar = (string)param[4];

			DataListener dataListener = new DataListener(OnResponse_LoginFacebookATH5);
			ATH5_Request req = new ATH5_Request() {
				FacebookID = FacebookID,
				Fullname = Fullname,
				Firstname = Firstname,
				Lastname = Lastname,
				Avatar = Avatar,
				SenderId = dataListener.GetHashCode()
			};
			Network.Network.SendOperation(req, dataListener);
		}

		void Request_GetCaptchaATH6(params object[] param) {
			DataListener dataListener = new DataListener(OnResponse_GetCaptchaATH6);
			ATH6_Request req = new ATH6_Request();
			Network.Network.SendOperation(req, dataListener);
		}

		IEnumerator OnResponse_LoginATH7(string coderun, Dictionary<byte, object> data) {
			ATH7_Response response = new ATH7_Response(data);
			if(response.ErrorCode != 0) {
				View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
				yield break;
			}
			View.OnUpdateView("OnRegisterFBSuccess", new object[] { response.UserName, response.Password });
			yield return null;
		}

		IEnumerator OnResponse_LoginATH0(string coderun, Dictionary<byte, object> data) {
			ATH0_Response response = new ATH0_Response(data);
			if(response.ErrorCode != 0) {
				View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
				yield break;
			}
			// The cached credentials are committed to UserInfo only on success and then cleared,
			// so a failed login leaves UserInfo's previous values in place.
			ClientConfig.UserInfo.UNAME = cacheUsername;
			ClientConfig.UserInfo.PASSWORD = cachePassword;
			cacheUsername = string.Empty;
			cachePassword = string.Empty;

			ClientConfig.UserInfo.USER_ID = response.UserId;
			ClientConfig.UserInfo.DISPLAY_NAME = response.Nickname;
			ClientConfig.UserInfo.AVATAR = response.Avatar;
			ClientConfig.UserInfo.CASH = response.Cash;
			ClientConfig.UserInfo.VIP = response.VipId;
			// IS_LOGGED_IN becomes true here; the lobby buttons check it to choose between their
			// popup and the login screen.
			ClientConfig.UserInfo.IS_LOGGED_IN = true;
			ClientConfig.UserInfo.SESSION = response.Session;
			ClientConfig.UserInfo.PHONE = response.PhoneNumber;
			ClientConfig.UserInfo.TOTAL_SPIN = response.TotalSpin;

			View.OnUpdateView("OnLoginSceneSuccess");

			yield return null;
		}

		IEnumerator OnResponse_RegisterATH1(string coderun, Dictionary<byte, object> data) {
			ATH1_Response response = new ATH1_Response(data);
			if(response.ErrorCode != 0) {
				// A failed registration first requests a fresh captcha, passing null params since
				// ATH6 reads none, and then shows the error.
				Request_GetCaptchaATH6(null);
				View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
				yield break;
			}
			// On success, the server message is passed along with the cached credentials, which
			// stay in the cache fields because only a successful ATH0 login clears them.
			View.OnUpdateView("OnRegisterSuccess", new object[] { response.ErrorMsg, cacheUsername, cachePassword });
			yield return null;
		}

		IEnumerator OnResponse_LoginFacebookATH5(string coderun, Dictionary<byte, object> data) {
			ATH5_Response response = new ATH5_Response(data);
			if(response.ErrorCode != 0) {
				View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
				yield break;
			}
			View.OnUpdateView("OnRegisterFBSuccess", new object[] { response.Username, response.Password });
			yield return null;
		}

		IEnumerator OnResponse_GetCaptchaATH6(string coderun, Dictionary<byte, object> data) {
			ATH6_Response response = new ATH6_Response(data);
			if(response.ErrorCode != 0) {
				View.OnUpdateView("ShowErrorDialog", new object[] { response.ErrorMsg });
				yield break;
			}
			View.OnUpdateView("ShowCaptchaImage", new object[] { response.Url });
			yield return null;
		}

		/// <summary>
		/// This and the other network-state overrides only defer to the base controller.
		/// </summary>
		protected override void HandleNetworkDisconnect(object Msg) {
			base.HandleNetworkDisconnect(Msg);
		}

		protected override void HandleNetworkDeath(object Msg) {
			base.HandleNetworkDeath(Msg);
		}

		protected override void HandleNetworkLostSession(object Msg) {
			base.HandleNetworkLostSession(Msg);
		}

		protected override void HandleNetworkConnecting(object Msg) {
			base.HandleNetworkConnecting(Msg);
		}

		protected override void HandleNetworkReconnected(object Msg) {
			base.HandleNetworkReconnected(Msg);
		}

		protected override void HandleNetworkReady(object Msg) {
			base.HandleNetworkReady(Msg);
		}
	}
}
