// Stand-in for the game server: the account box (ACC0 profile, ACC1 nickname/password/phone/avatar
// change, ACC2 VIP tiers, ACC3 safebox deposit, ACC4 withdraw, ACC6 OTP) and the three histories
// (ACC50 transfers, COU2 cash-outs, PAY20 top-ups), kept per account from what it really did. An
// OTP costs OtpFee and is written out, since the text screen has no phone to receive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using GameProtocol.ACC;
using GameProtocol.COU;
using GameProtocol.PAY;
using Utilites;

namespace GameServer
{
    public partial class Server
    {
        private const long OtpFee = 500;
        private const float OtpSeconds = 300f;
        private const int HistoryCount = 50;

        /// <summary>
        /// VIP tiers by the points an account earns from top-ups (one point per 1.000 VND).
        /// </summary>
        private static readonly int[] VipMinPoints = { 0, 100, 500, 2000, 10000 };
        private static readonly string[] VipNames = { "Đồng", "Bạc", "Vàng", "Bạch kim", "Kim cương" };

        /// <summary>
        /// What the server keeps of an account beside Account: its OTP and its histories.
        /// </summary>
        public class AccountRecord
        {
            public int Otp;
            public string OtpPhone;
            public float OtpExpires;
            public readonly List<GiveCashHistory> Transfers = new List<GiveCashHistory>();
            public readonly List<CashoutHistory> Cashouts = new List<CashoutHistory>();
            public readonly List<ChargingHistory> Chargings = new List<ChargingHistory>();
            public readonly HashSet<string> GiftCodes = new HashSet<string>();
            public float LastFreeCoin = float.MinValue;
        }

        private readonly Dictionary<Account, AccountRecord> accountRecords = new Dictionary<Account, AccountRecord>();

        public AccountRecord RecordOf(Account account)
        {
            AccountRecord record;
            if (!accountRecords.TryGetValue(account, out record))
            {
                record = new AccountRecord();
                accountRecords[account] = record;
            }
            return record;
        }

        private static string HistoryTime()
        {
            return DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The name other players see: the nickname, or the username while there is none.
        /// </summary>
        private static string DisplayName(Account account)
        {
            return string.IsNullOrEmpty(account.Nickname) ? account.Username : account.Nickname;
        }

        private static void AddVipPoint(Account account, int points)
        {
            account.VipPoint += points;
            for (int i = 0; i < VipMinPoints.Length; i++)
            {
                if (account.VipPoint >= VipMinPoints[i])
                {
                    account.Vip = (byte)i;
                }
            }
        }

        /// <summary>
        /// Uses up the account's OTP if it is this one, was sent to this phone and is still valid.
        /// </summary>
        private bool UseOtp(Account account, int otp, string phone)
        {
            AccountRecord record = RecordOf(account);
            if (record.Otp == 0 || otp != record.Otp || phone != record.OtpPhone || UnityEngine.Time.time > record.OtpExpires)
            {
                return false;
            }
            record.Otp = 0;
            return true;
        }

        private static bool IsPhoneNumber(string phone)
        {
            if (phone.Length < 9 || phone.Length > 11)
            {
                return false;
            }
            foreach (char c in phone)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        private ACC0_Response ACC0(Connection connection, ACC0_Request request)
        {
            Account account = connection.Account;
            if (account.Username != request.Username)
            {
                return Error<ACC0_Response>(NotLoggedIn);
            }
            return new ACC0_Response
            {
                UserId = account.UserId,
                Username = account.Username,
                Nickname = account.Nickname,
                Cash = account.Cash,
                CashSafe = account.CashSafe,
                VipId = account.Vip,
                VipPoint = account.VipPoint,
                Avatar = account.Avatar,
                PhoneNumber = account.Phone
            };
        }

        /// <summary>
        /// Changes what the request fills in; every check passes before anything changes.
        /// </summary>
        private ACC1_Response ACC1(Connection connection, ACC1_Request request)
        {
            Account account = connection.Account;
            bool nickname = !string.IsNullOrEmpty(request.Nickname);
            bool password = !string.IsNullOrEmpty(request.Password);
            bool phone = !string.IsNullOrEmpty(request.PhoneNumber);
            bool avatar = !string.IsNullOrEmpty(request.Avatar);
            if (!nickname && !password && !phone && !avatar)
            {
                return Error<ACC1_Response>("Không có thông tin nào được thay đổi.");
            }
            if (nickname && (request.Nickname.Length < 6 || request.Nickname.Length > 20))
            {
                return Error<ACC1_Response>("Tên nhân vật phải dài từ 6 đến 20 ký tự.");
            }
            if (nickname && Accounts.Exists(a => a != account && string.Equals(a.Nickname, request.Nickname, StringComparison.OrdinalIgnoreCase)))
            {
                return Error<ACC1_Response>("Tên nhân vật đã có người sử dụng.");
            }
            if (password && request.OldPassword != account.Password)
            {
                return Error<ACC1_Response>("Mật khẩu cũ không đúng.");
            }
            if (password && (request.Password.Length < 6 || request.Password.Length > 15))
            {
                return Error<ACC1_Response>("Mật khẩu mới phải dài từ 6 đến 15 ký tự.");
            }
            if (password && !string.IsNullOrEmpty(account.Phone) && !UseOtp(account, request.Otp, account.Phone))
            {
                return Error<ACC1_Response>("Mã xác thực không đúng hoặc đã hết hạn.");
            }
            if (phone && !string.IsNullOrEmpty(account.Phone))
            {
                return Error<ACC1_Response>("Tài khoản đã có số điện thoại.");
            }
            if (phone && !UseOtp(account, request.Otp, request.PhoneNumber))
            {
                return Error<ACC1_Response>("Mã xác thực không đúng hoặc đã hết hạn.");
            }
            if (nickname)
            {
                account.Nickname = request.Nickname;
            }
            if (password)
            {
                account.Password = request.Password;
            }
            if (phone)
            {
                account.Phone = request.PhoneNumber;
            }
            if (avatar)
            {
                account.Avatar = request.Avatar;
            }
            return new ACC1_Response { ErrorMsg = "Cập nhật thông tin thành công." };
        }

        private ACC2_Response ACC2(Connection connection, ACC2_Request request)
        {
            VipDetail[] tiers = new VipDetail[VipMinPoints.Length];
            for (int i = 0; i < tiers.Length; i++)
            {
                tiers[i] = new VipDetail { MinVip = VipMinPoints[i], VipName = VipNames[i] };
            }
            return new ACC2_Response { VipDetails = tiers };
        }

        /// <summary>
        /// The safebox needs a bound phone (code 2 sends the player to bind one).
        /// </summary>
        private ACC3_Response ACC3(Connection connection, ACC3_Request request)
        {
            Account account = connection.Account;
            if (string.IsNullOrEmpty(account.Phone))
            {
                return new ACC3_Response { ErrorCode = 2, ErrorMsg = "Quý khách cần cập nhật số điện thoại để dùng két sắt. Cập nhật ngay?" };
            }
            if (request.Cash <= 0)
            {
                return Error<ACC3_Response>("Số KON phải lớn hơn 0.");
            }
            if (request.Cash > account.Cash)
            {
                return Error<ACC3_Response>("Số dư không đủ.");
            }
            account.Cash -= request.Cash;
            account.CashSafe += request.Cash;
            return new ACC3_Response
            {
                ErrorMsg = "Đã cất " + MoneyHelper.FormatAbsoluteWithoutUnit(request.Cash) + " KON vào két.",
                Cash = account.Cash,
                CashSafe = account.CashSafe
            };
        }

        private ACC4_Response ACC4(Connection connection, ACC4_Request request)
        {
            Account account = connection.Account;
            if (request.Cash <= 0)
            {
                return Error<ACC4_Response>("Số KON phải lớn hơn 0.");
            }
            if (request.Cash > account.CashSafe)
            {
                return Error<ACC4_Response>("Số KON trong két không đủ.");
            }
            if (string.IsNullOrEmpty(account.Phone) || !UseOtp(account, request.OTP, account.Phone))
            {
                return Error<ACC4_Response>("Mã xác thực không đúng hoặc đã hết hạn.");
            }
            account.CashSafe -= request.Cash;
            account.Cash += request.Cash;
            return new ACC4_Response
            {
                ErrorMsg = "Đã rút " + MoneyHelper.FormatAbsoluteWithoutUnit(request.Cash) + " KON khỏi két.",
                Cash = account.Cash,
                CashSafe = account.CashSafe
            };
        }

        /// <summary>
        /// An OTP to the given phone (to bind it) or to the bound phone; each costs OtpFee.
        /// </summary>
        private ACC6_Response ACC6(Connection connection, ACC6_Request request)
        {
            Account account = connection.Account;
            string phone = account.Phone;
            if (!string.IsNullOrEmpty(request.PhoneNumber))
            {
                if (!string.IsNullOrEmpty(account.Phone))
                {
                    return Error<ACC6_Response>("Tài khoản đã có số điện thoại.");
                }
                if (!IsPhoneNumber(request.PhoneNumber))
                {
                    return Error<ACC6_Response>("Số điện thoại không hợp lệ.");
                }
                phone = request.PhoneNumber;
            }
            else if (string.IsNullOrEmpty(phone))
            {
                return new ACC6_Response { ErrorCode = 2, ErrorMsg = "Quý khách chưa cập nhật số điện thoại để nhận OTP. Cập nhật ngay?" };
            }
            // The fee comes from the cash, or from the safebox when the cash can't pay it.
            if (account.Cash >= OtpFee)
            {
                account.Cash -= OtpFee;
            }
            else if (account.CashSafe >= OtpFee)
            {
                account.CashSafe -= OtpFee;
            }
            else
            {
                return Error<ACC6_Response>("Số dư không đủ để trả phí OTP.");
            }
            AccountRecord record = RecordOf(account);
            record.Otp = Random.Next(100000, 1000000);
            record.OtpPhone = phone;
            record.OtpExpires = UnityEngine.Time.time + OtpSeconds;
            Console.WriteLine("[server] OTP sent to " + phone + ": " + record.Otp);
            return new ACC6_Response
            {
                ErrorMsg = "Mã OTP đã được gửi tới số " + phone.Substring(0, 2) + new string('*', phone.Length - 4) + phone.Substring(phone.Length - 2) + ".",
                Cash = account.Cash,
                CashSafe = account.CashSafe
            };
        }

        private ACC50_Response ACC50(Connection connection, ACC50_Request request)
        {
            return new ACC50_Response { Histories = RecordOf(connection.Account).Transfers.ToArray() };
        }

        private COU2_Response COU2(Connection connection, COU2_Request request)
        {
            return new COU2_Response { CashoutHistories = RecordOf(connection.Account).Cashouts.ToArray() };
        }

        private PAY20_Response PAY20(Connection connection, PAY20_Request request)
        {
            return new PAY20_Response { Histories = RecordOf(connection.Account).Chargings.ToArray() };
        }
    }
}
