/*
 * Tests of the account popup: the profile, password change, phone binding, safebox deposit and
 * withdrawal, the VIP tab and the history tab, each driven through GameRun. Open starts the game
 * and clicks the given lobby button, or none when it is null, and can give the account some cash
 * and a bound phone. Type, Click and Shows work on UI paths, and game.Player is the server's
 * account, read to check results and set to prepare a state. Each OTP the server sends is read
 * from game.Otp after it has been requested and its fee confirmed.
 */
using System.Linq;
using AppConfig;
using ExitGames.Client.Photon;
using GameProtocol.ACC;
using GameProtocol.COU;
using GameProtocol.PAY;
using GameServer;
using Xunit;

public class AccountBoxTests
{
    [Fact]
    public void TheProfileShowsTheAccountAndCloses()
    {
        // The phone argument binds a number to the account before the popup opens; the money line
        // is the 50000 start cash written with a dot as the thousands separator.
        GameRun game = GameRun.Open("btnProfileBottom", phone: "0912345678");

        Assert.True(game.Shows("_profile/txtUserId: \"" + game.Player.UserId + "\""));
        Assert.True(game.Shows("_profile/txtUsername: \"player01\""));
        Assert.True(game.Shows("_profile/txtNickname: \"NguoiChoi1\""));
        Assert.True(game.Shows("_profile/txtMoney: \"50.000\""));
        Assert.True(game.Shows("_profile/txtPhone: \"0912345678\""));
        // Only the profile tab is open at first.
        Assert.False(game.Shows("_safebox/"));

        game.Click("AccountBoxPopup/container/BtnClose");
        Assert.False(game.Shows("AccountBoxPopup/"));
    }

    [Fact]
    public void ChangeTheAvatarAndThePassword()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        game.Click("_profile/btnAvatar");
        // The fourth avatar of the list sets the account's avatar to "3", its index.
        game.Click("listAvatars[3]");
        Assert.Equal("3", game.Player.Avatar);
        Assert.True(game.Shows("Cập nhật thông tin thành công."));
        game.Click("btnOk");

        // Without a bound phone the old password alone is enough.
        game.Click("_profile/btnChangePass");
        game.Type("inputOldPassword", "secret1");
        game.Type("inputNewPassword", "newpass1");
        game.Type("inputConfirmPassword", "newpass1");
        game.Click("_changePassword/container/btnSubmit");

        Assert.True(game.Shows("Cập nhật thông tin thành công."));
        Assert.Equal("newpass1", game.Player.Password);
        game.Click("btnOk");

        // With a bound phone the change needs the OTP sent to it.
        game.Player.Phone = "0912345667";
        game.Type("inputOldPassword", "newpass1");
        game.Type("inputNewPassword", "newpass2");
        game.Type("inputConfirmPassword", "newpass2");
        game.Type("_changePassword/container/inputOTP", "123456");
        game.Click("_changePassword/container/btnSubmit");
        // An OTP that was never requested is refused.
        Assert.True(game.Shows("Mã xác thực không đúng hoặc đã hết hạn."));
        game.Click("btnOk");
        // Asking for an OTP first asks to confirm its fee; the next btnOk confirms it.
        game.Click("_changePassword/container/btnGetOTP");
        game.Click("btnOk");
        // All digits but the first two and last two of 0912345667 are masked.
        Assert.True(game.Shows("Mã OTP đã được gửi tới số 09******67."));
        game.Click("btnOk");
        game.Type("_changePassword/container/inputOTP", game.Otp);
        game.Click("_changePassword/container/btnSubmit");
        Assert.Equal("newpass2", game.Player.Password);
    }

    [Fact]
    public void ThePasswordFormIsCheckedInOrderAndAWrongOldPasswordIsRefused()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        game.Click("_profile/btnChangePass");
        // Each row gives a field to type (none in the first), its text and the message expected,
        // and the fields keep their text between rows. The checks then run in order: old empty,
        // new empty, confirm empty, new length 6 to 15 ("abc" has 3), new against confirm
        // ("newpass1" against "abd"), and last the server's check of the old password.
        string[][] steps =
        {
            new[] { null, null, "Old password cannot be empty!" },
            new[] { "inputOldPassword", "wrong12", "New password cannot be empty!" },
            new[] { "inputNewPassword", "abc", "Confirm new password cannot be empty!" },
            new[] { "inputConfirmPassword", "abd", "New password must be between 6 and 15 characters long!" },
            new[] { "inputNewPassword", "newpass1", "New password does not match the confirm password!" },
            new[] { "inputConfirmPassword", "newpass1", "Mật khẩu cũ không đúng." },
        };
        foreach (string[] step in steps)
        {
            if (step[0] != null)
            {
                game.Type(step[0], step[1]);
            }
            game.Click("_changePassword/container/btnSubmit");
            // The expected text is also the failure message, so a failing row names itself.
            Assert.True(game.Shows(step[2]), step[2]);
            game.Click("btnOk");
        }
        // No step changed the password.
        Assert.Equal("secret1", game.Player.Password);
    }

    [Fact]
    public void BindAPhoneWithAnOtpThenItShowsMasked()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        game.Click("_profile/btnUpdatePhone");
        // The secure tab replaces the profile panel.
        Assert.False(game.Shows("_profile/"));
        game.Type("inputPhoneNumber", "0912345678");
        game.Click("_secure/btnGetOTP");
        // The OTP costs 500, taken from the cash once confirmed: 50000 - 500 = 49500, shown in the
        // lobby.
        Assert.True(game.Shows("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần."));
        game.Click("btnOk");
        Assert.True(game.Shows("HomeScript/txtCash: \"49.500\""));
        game.Click("btnOk");

        game.Type("inputPhoneNumber", "0912345678");
        game.Type("inputOTP", game.Otp);
        game.Click("_secure/btnSubmit");

        Assert.Equal("0912345678", game.Player.Phone);
        Assert.Equal("0912345678", ClientConfig.UserInfo.PHONE);
        // Once a phone is bound, the input shows it masked and the submit button is hidden.
        Assert.True(game.Shows("_secure/inputPhoneNumber: [input] \"09******78\""));
        Assert.False(game.Shows("_secure/btnSubmit"));
    }

    [Fact]
    public void ThePhoneFormIsCheckedAndAWrongNumberOrOtpIsRefused()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        game.Click("_profile/btnUpdatePhone");
        game.Click("_secure/btnGetOTP");
        // An empty number is refused before any fee prompt.
        Assert.True(game.Shows("Quý khách chưa nhập Số điện thoại"));
        game.Click("btnOk");
        game.Type("inputPhoneNumber", "0912");
        game.Click("_secure/btnGetOTP");
        game.Click("btnOk");
        // A four-digit number is refused after the fee is confirmed, and no fee is taken.
        Assert.True(game.Shows("Số điện thoại không hợp lệ."));
        Assert.Equal(50000, game.Player.Cash);
        game.Click("btnOk");

        game.Type("inputPhoneNumber", "0912345678");
        game.Click("_secure/btnSubmit");
        // Submitting without an OTP is refused.
        Assert.True(game.Shows("Quý khách chưa nhập Mã xác thực"));
        game.Click("btnOk");
        game.Click("_secure/btnGetOTP");
        game.Click("btnOk");
        game.Click("btnOk");
        // The code was requested for 0912345678, so submitting it with 0987654321 is refused and
        // no phone is bound.
        game.Type("inputPhoneNumber", "0987654321");
        game.Type("inputOTP", game.Otp);
        game.Click("_secure/btnSubmit");
        Assert.True(game.Shows("Mã xác thực không đúng hoặc đã hết hạn."));
        Assert.Equal(string.Empty, game.Player.Phone);
        game.Click("btnOk");
        game.Click("BtnTabSafebox");
        // The safebox tab shows the nickname as its user name.
        Assert.True(game.Shows("_safebox/txtUsername: \"NguoiChoi1\""));
    }

    [Fact]
    public void ADepositOrAnOtpWithoutAPhoneSendsThePlayerToTheSecureTab()
    {
        GameRun game = GameRun.Open("btnSafebox");
        game.Type("inputDepositCash", "1000");
        game.Click("btnDepositSubmit");
        // A deposit without a bound phone asks to update it, and OK moves to the secure tab
        // without moving any cash.
        Assert.True(game.Shows("Quý khách cần cập nhật số điện thoại để dùng két sắt. Cập nhật ngay?"));
        game.Click("btnOk");
        Assert.True(game.Shows("_secure/inputPhoneNumber"));
        Assert.False(game.Shows("_safebox/"));
        Assert.Equal(0, game.Player.CashSafe);

        game.Click("BtnTabSafebox");
        game.Click("BtnTabWithdraw");
        game.Click("btnWithdrawGetOTP");
        game.Click("btnOk");
        // A withdrawal OTP without a phone asks to update it only after the fee is confirmed, and
        // the cash stays 50000.
        Assert.True(game.Shows("Quý khách chưa cập nhật số điện thoại để nhận OTP. Cập nhật ngay?"));
        game.Click("btnOk");
        Assert.True(game.Shows("_secure/btnGetOTP"));
        Assert.Equal(50000, game.Player.Cash);
    }

    [Fact]
    public void TheVipTabShowsLevelPointsAndTiers()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        // These are set on the server's account after the popup opened; opening the VIP tab
        // afterwards shows the new level and points.
        game.Player.VipPoint = 600;
        game.Player.Vip = 2;
        game.Click("BtnTabProfile");
        game.Click("BtnTabVIP");

        Assert.True(game.Shows("_vip/txtVipLevel: \"2\""));
        Assert.True(game.Shows("_vip/txtVipPoint: \"600\""));
        Assert.True(game.Shows("listVip[0]/name: \"Đồng\""));
        Assert.True(game.Shows("listVip[4]/name: \"Kim cương\""));
        Assert.True(game.Shows("listVip[3]/value: \"2.000\""));
        Assert.False(game.Shows("_profile/"));
    }

    [Fact]
    public void DepositAndWithdrawWithAnOtpUpdateTheBoxAndTheLobby()
    {
        GameRun game = GameRun.Open("btnSafebox", phone: "0912345678");
        game.Click("btnDepositSubmit");
        // An empty amount and a zero amount are each refused with their own message.
        Assert.True(game.Shows("Quý khách chưa nhập KON"));
        game.Click("btnOk");
        game.Type("inputDepositCash", "0");
        game.Click("btnDepositSubmit");
        Assert.True(game.Shows("Số KON phải lớn hơn 0."));
        game.Click("btnOk");
        game.Click("listMoneyValues[0]");
        game.Click("listMoneyValues[1]");
        // The two preset buttons add up their amounts, 60.000 in all, which is more than the
        // 50.000 cash.
        Assert.True(game.Shows("inputDepositCash: [input] \"60.000\""));
        game.Click("btnDepositSubmit");
        Assert.True(game.Shows("Số dư không đủ."));
        game.Click("btnOk");

        // Deposit all fills in the whole cash, 50000, which leaves 0 in the lobby.
        game.Click("btnDepositAll");
        game.Click("btnDepositSubmit");
        Assert.True(game.Shows("Đã cất 50.000 KON vào két."));
        Assert.True(game.Shows("_safebox/inputCash: [input] \"0\""));
        Assert.True(game.Shows("_safebox/inputSafeCash: [input] \"50.000\""));
        Assert.True(game.Shows("HomeScript/txtCash: \"0\""));
        game.Click("btnOk");

        game.Click("BtnTabWithdraw");
        game.Type("inputWithdrawCash", "20000");
        // Ask for the OTP, confirm its fee, then close the message that it was sent.
        game.Click("btnWithdrawGetOTP");
        game.Click("btnOk");
        game.Click("btnOk");
        game.Type("inputWithdrawOTP", game.Otp);
        game.Click("btnWithdrawSubmit");

        Assert.True(game.Shows("Đã rút 20.000 KON khỏi két."));
        Assert.Equal(20000, game.Player.Cash);
        // With 0 cash the 500 fee comes from the safe: 50000 - 500 - 20000 = 29500.
        Assert.Equal(29500, game.Player.CashSafe);
        Assert.True(game.Shows("_safebox/inputSafeCash: [input] \"29.500\""));
        Assert.True(game.Shows("HomeScript/txtCash: \"20.000\""));
    }

    [Fact]
    public void AWithdrawNeedsTheSafeboxCashAndAFreshOtp()
    {
        GameRun game = GameRun.Open("btnSafebox", cash: 300, phone: "0912345678");
        game.Player.CashSafe = 10000;
        game.Click("BtnTabWithdraw");
        game.Type("inputWithdrawCash", "20000");
        game.Type("inputWithdrawOTP", "123456");
        game.Click("btnWithdrawSubmit");
        // An amount above the safe's 10000 is refused before the OTP is checked.
        Assert.True(game.Shows("Số KON trong két không đủ."));
        game.Click("btnOk");

        game.Type("inputWithdrawCash", "5000");
        game.Type("inputWithdrawOTP", "123456");
        game.Click("btnWithdrawSubmit");
        // With enough in the safe, an OTP that was never requested is refused.
        Assert.True(game.Shows("Mã xác thực không đúng hoặc đã hết hạn."));
        game.Click("btnOk");

        game.Click("btnWithdrawGetOTP");
        game.Click("btnOk");
        // The 300 cash does not cover the 500 fee, so it comes from the safe: 10000 - 500 = 9500.
        Assert.Equal(9500, game.Player.CashSafe);
        game.Click("btnOk");
        string otp = game.Otp;
        game.Type("inputWithdrawOTP", otp);
        game.Click("btnWithdrawSubmit");
        game.Click("btnOk");
        game.Type("inputWithdrawOTP", otp);
        game.Click("btnWithdrawSubmit");
        // An OTP works once: reusing it is refused, and cash is 300 + 5000 = 5300 from the first
        // withdrawal only.
        Assert.True(game.Shows("Mã xác thực không đúng hoặc đã hết hạn."));
        Assert.Equal(5300, game.Player.Cash);

        game.Player.Cash = 0;
        game.Player.CashSafe = 0;
        game.Click("btnOk");
        game.Click("btnWithdrawGetOTP");
        game.Click("btnOk");
        // With nothing in cash or safe, the OTP fee cannot be paid.
        Assert.True(game.Shows("Số dư không đủ để trả phí OTP."));
    }

    [Fact]
    public void TheHistoryTabShowsExchangesTopUpsAndTransfers()
    {
        GameRun game = GameRun.Open(null, cash: 1000000, phone: "0912345678");
        Account player = game.Player;
        Account friend = game.Server.CreateAccount("friend01", "secret1");
        friend.Nickname = "BanCuaToi";
        // A card the server will accept for a top-up.
        Server.ScratchCard card = game.Server.IssueCard("VTT", 50000);
        // What the account does from another device, on a connection of its own.
        ServerPeer elsewhere = new Connection(game.Server) { Account = player };
        // A top-up with that card, an exchange for a 10000 Mobifone card, an OTP request, then a
        // transfer of 7000 to the friend using that OTP.
        GameRun.Send(elsewhere, new PAY2_Request { Telco = "VTT", CardNumber = card.Number, Seri = card.Serial });
        GameRun.Send(elsewhere, new COU1_Request { ItemId = "", Telco = "VMS", Cash = 10000 });
        GameRun.Send(elsewhere, new ACC6_Request { PhoneNumber = "" });
        GameRun.Send(elsewhere, new ACC5_Request { UserId = friend.UserId, Cash = 7000, Note = "", OTP = int.Parse(game.Otp) });

        game.Click("btnProfileBottom");
        game.Click("BtnTabHistory");
        // The newest of the server's cards is the one the exchange paid out.
        Server.ScratchCard paid = game.Server.ScratchCards.Last();
        Assert.True(game.Shows("holderExchanger/startupPools[2].prefab(Clone)/txtName: \"Mobifone 10.000\\nMã thẻ: " + paid.Number + "\\nSeri: " + paid.Serial + "\""));
        // The exchange's row shows 12.500 paid for the 10.000 card.
        Assert.True(game.Shows("holderExchanger/startupPools[2].prefab(Clone)/txtMoney: \"12.500\""));
        // Each category button shows its own list and hides the others.
        game.Click("BtnCategories[1]");
        Assert.True(game.Shows("holderCharging/startupPools[10].prefab(Clone)/txtState: \"Viettel - " + card.Number + "\""));
        Assert.False(game.Shows("holderExchanger/"));
        game.Click("BtnCategories[2]");
        Assert.True(game.Shows("holderTransfer/startupPools[11].prefab(Clone)/txtState: \"BanCuaToi\""));
        Assert.True(game.Shows("holderTransfer/startupPools[11].prefab(Clone)/txtMoney: \"7.000\""));
    }

    [Fact]
    public void AnEmptyHistorySaysSo()
    {
        GameRun game = GameRun.Open("btnProfileBottom");
        game.Click("BtnTabHistory");
        // With no records, the history says there is no data.
        Assert.True(game.Shows("_history/goNoData/txtNoData: \"Không có dữ liệu\""));
    }
}
