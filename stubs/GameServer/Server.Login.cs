// Stand-in for the game server: accounts, login (password, session, device, Facebook),
// register with a captcha, logout, the game list and the event popups.
using System;
using System.Collections.Generic;
using GameProtocol;
using GameProtocol.ATH;
using GameProtocol.EVN;
using GameProtocol.MSG;

namespace GameServer
{
    public partial class Server
    {
        private readonly Dictionary<Connection, string> captchas = new Dictionary<Connection, string>();
        private readonly List<string> news = new List<string>();

        /// <summary>
        /// Announces news (a big win) to every player in the lobby, with the latest few before it.
        /// </summary>
        public void Broadcast(string message)
        {
            KeepNewest(news, message, 5);
            foreach (Connection connection in connections.ToArray())
            {
                if (connection.Account != null)
                {
                    connection.Push("MSG2", new MSG2_Push { Messages = news.ToArray() });
                }
            }
        }

        /// <summary>
        /// Opens an account with the starting cash.
        /// </summary>
        public Account CreateAccount(string username, string password)
        {
            Account account = new Account
            {
                UserId = 100000 + Accounts.Count + 1,
                Username = username,
                Password = password,
                Cash = Settings.StartCash,
                TotalSpin = Settings.StartSpin
            };
            Accounts.Add(account);
            return account;
        }

        private string NewPassword()
        {
            return Random.Next(100000, 1000000).ToString();
        }

        private ATH0_Response ATH0(Connection connection, ATH0_Request request)
        {
            Account account = Accounts.Find(a => a.Username == request.Username);
            bool bySession = account != null && !string.IsNullOrEmpty(request.Session) && request.Session == account.Session;
            if (account == null || (account.Password != request.Password && !bySession))
            {
                return Error<ATH0_Response>("Tên đăng nhập hoặc mật khẩu không đúng.");
            }
            foreach (Connection other in connections.ToArray())
            {
                if (other != connection && other.Account == account)
                {
                    other.Push("ATH0", new ATH0_Push { Message = "Tài khoản của bạn vừa đăng nhập trên thiết bị khác." });
                    other.Account = null;
                }
            }
            if (!bySession)
            {
                account.Session = Guid.NewGuid().ToString("N");
            }
            connection.Account = account;
            return new ATH0_Response
            {
                UserId = account.UserId,
                Nickname = account.Nickname,
                Avatar = account.Avatar,
                Cash = account.Cash,
                CashSafe = account.CashSafe,
                VipId = account.Vip,
                Session = account.Session,
                PhoneNumber = account.Phone,
                TotalSpin = account.TotalSpin,
                GameId = string.Empty
            };
        }

        private ATH1_Response ATH1(Connection connection, ATH1_Request request)
        {
            if (!UseCaptcha(connection, request.Captcha))
            {
                return Error<ATH1_Response>("Mã xác nhận không đúng.");
            }
            if (string.IsNullOrEmpty(request.Username) || request.Username.Length < 6 || request.Username.Length > 15
                || string.IsNullOrEmpty(request.Password) || request.Password.Length < 6 || request.Password.Length > 15)
            {
                return Error<ATH1_Response>("Tên đăng nhập và mật khẩu phải dài từ 6 đến 15 ký tự.");
            }
            if (Accounts.Find(a => string.Equals(a.Username, request.Username, StringComparison.OrdinalIgnoreCase)) != null)
            {
                return Error<ATH1_Response>("Tên đăng nhập đã có người sử dụng.");
            }
            CreateAccount(request.Username, request.Password);
            return new ATH1_Response { ErrorMsg = "Đăng ký thành công." };
        }

        private ATH2_Response ATH2(Connection connection, ATH2_Request request)
        {
            connection.Account = null;
            return new ATH2_Response();
        }

        private ATH5_Response ATH5(Connection connection, ATH5_Request request)
        {
            if (string.IsNullOrEmpty(request.FacebookID))
            {
                return Error<ATH5_Response>("Đăng nhập Facebook không thành công.");
            }
            Account account = Accounts.Find(a => a.FacebookId == request.FacebookID);
            if (account == null)
            {
                account = CreateAccount("fb" + request.FacebookID, NewPassword());
                account.FacebookId = request.FacebookID;
                account.Nickname = request.Fullname ?? string.Empty;
                account.Avatar = request.Avatar ?? string.Empty;
            }
            return new ATH5_Response { Username = account.Username, Password = account.Password };
        }

        /// <summary>
        /// A new captcha for this connection. Its image can't be seen at a text screen, so the
        /// server writes the code out.
        /// </summary>
        private ATH6_Response ATH6(Connection connection, ATH6_Request request)
        {
            string code = Random.Next(1000, 10000).ToString();
            captchas[connection] = code;
            Console.WriteLine("[server] captcha: " + code);
            return new ATH6_Response { Url = "http://localhost/captcha/" + Guid.NewGuid().ToString("N") + ".png" };
        }

        /// <summary>
        /// Uses up the captcha the connection was last given if it is this one (in any case).
        /// </summary>
        private bool UseCaptcha(Connection connection, string code)
        {
            string captcha;
            if (!captchas.TryGetValue(connection, out captcha) || !string.Equals(captcha, code, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            captchas.Remove(connection);
            return true;
        }

        private ATH7_Response ATH7(Connection connection, ATH7_Request request)
        {
            if (string.IsNullOrEmpty(request.DeviceId))
            {
                return Error<ATH7_Response>("Không nhận ra thiết bị.");
            }
            Account account = Accounts.Find(a => a.DeviceId == request.DeviceId);
            if (account == null)
            {
                account = CreateAccount("guest" + (Accounts.Count + 1), NewPassword());
                account.DeviceId = request.DeviceId;
            }
            return new ATH7_Response { UserName = account.Username, Password = account.Password };
        }

        private ATH8_Response ATH8(Connection connection, ATH8_Request request)
        {
            return new ATH8_Response { Games = Settings.Games.ToArray() };
        }

        private EVN1_Response EVN1(Connection connection, EVN1_Request request)
        {
            return new EVN1_Response { Popups = Settings.Events.ToArray() };
        }
    }
}
