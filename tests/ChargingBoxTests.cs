/*
 * Exercises the top-up, cash-out, agency and player-transfer boxes through the simulated client
 * and server. GameRun.Open logs in and clicks the named lobby button, or none for null. Without
 * arguments the player starts with 50,000 and no phone. Tests drive the tabs by UI path and check
 * dialogs, the server's Player record and the HomeScript labels. Server helpers issue scratch
 * cards and return recorded chargings and cash-outs. game.Otp and game.Captcha supply the current
 * codes to type, and Store.PayNextPurchase decides whether the next store purchase is paid.
 */
using System.Linq;
using AppConfig;
using GameProtocol.ACC;
using GameServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ChargingBoxTests
{
    /// <summary>
    /// The package item cloned from the fourth startup pool. The store and SMS lists both build
    /// their items under this name.
    /// </summary>
    private const string Package = "startupPools[3].prefab(Clone)";

    [Fact]
    public void TheTopUpButtonAndAGameLackingCashOpenTheBox()
    {
        // With no cash the box opens on the store tab: the 52.000 KON package is listed and the
        // transfer tab is hidden.
        GameRun game = GameRun.Open("btnIAP", cash: 0);
        Assert.True(game.Shows("iapGoogleHolder/" + Package + "/txtKon: \"52.000 KON\""));
        Assert.False(game.Shows("goTabTransfer/"));
        game.Click("ChargingBoxPopup/container/BtnClose");
        Assert.False(game.Shows("ChargingBoxPopup/"));

        // A game that refuses a spin for lack of cash offers the same box, opened on the telco
        // card tab.
        game.Click("ButtonMiniGameScript/btnMiniPoker");
        game.Click("MiniPoker/inGame/btnSpin");
        Assert.True(game.Shows("Số dư không đủ, vui lòng nạp thêm."));
        game.Click("btnOk");
        Assert.True(game.Shows("goTabPayment/_payment/BtnPaymentTelcom"));
    }

    [Fact]
    public void TopUpWithAScratchCard()
    {
        GameRun game = GameRun.Open("btnIAP");
        // IssueCard creates a valid card and logs it. Typing its number and serial credits 120,000
        // KON for the 100,000 card: 50,000 + 120,000 = 170,000, plus 100 VIP points, which the
        // lobby shows as VIP 1.
        Server.ScratchCard card = game.Server.IssueCard("VTT", 100000);
        game.Click("BtnPaymentTelcom");
        // Viettel is the first of three telcos and is selected by default.
        Assert.True(game.Shows("dropdownTelcom: [dropdown] \"Viettel\" (3 options)"));
        Assert.True(game.Shows("listKindOfCharging[3]: \". Thẻ 100K = 120.000 Kon\""));
        Assert.Contains("card shop: Viettel 100.000 number " + card.Number + " serial " + card.Serial, game.Log);

        game.Type("inputCardNum", card.Number);
        game.Type("inputCardSerial", card.Serial);
        game.Click("btnSubmitTelcom");

        Assert.True(game.Shows("Nạp thẻ 100.000 thành công, bạn nhận được 120.000 KON."));
        Assert.Equal(170000, game.Player.Cash);
        Assert.Equal(100, ClientConfig.UserInfo.VIP_POINT);
        Assert.True(game.Shows("HomeScript/txtCash: \"170.000\""));
        Assert.True(game.Shows("HomeScript/txtVip: \"VIP 1\""));
    }

    [Fact]
    public void ACardNeedsItsNumberSerialAndTelcoAndIsCreditedOnce()
    {
        GameRun game = GameRun.Open("btnIAP");
        Server.ScratchCard card = game.Server.IssueCard("VMS", 20000);
        game.Click("BtnPaymentTelcom");
        // The form checks the card number first, then the serial, and the server then rejects a
        // card whose telco does not match the dropdown.
        game.Click("btnSubmitTelcom");
        Assert.True(game.Shows("Quý khách chưa nhập Mã thẻ"));
        game.Click("btnOk");
        game.Type("inputCardNum", card.Number);
        game.Click("btnSubmitTelcom");
        Assert.True(game.Shows("Quý khách chưa nhập Số Seri"));
        game.Click("btnOk");
        game.Type("inputCardSerial", card.Serial);
        game.Click("btnSubmitTelcom");
        Assert.True(game.Shows("Thẻ không hợp lệ: sai nhà mạng, mã thẻ hoặc số seri."));
        game.Click("btnOk");

        // Option 1 matches the VMS card, so this submission is credited and resubmitting the same
        // card is refused. Only one credit lands: 50,000 + 24,000 = 74,000, the same 1.2 rate as
        // the 100K card.
        game.Pick("dropdownTelcom", 1);
        game.Click("btnSubmitTelcom");
        game.Click("btnOk");
        game.Type("inputCardNum", card.Number);
        game.Type("inputCardSerial", card.Serial);
        game.Click("btnSubmitTelcom");
        Assert.True(game.Shows("Thẻ đã được sử dụng."));
        Assert.Equal(74000, game.Player.Cash);
    }

    [Fact]
    public void TopUpBySmsOpensTheSmsAddress()
    {
        GameRun game = GameRun.Open("btnIAP");
        // The SMS tab prices packages in VND, and the #n suffix tells repeated buttons apart.
        // Choosing Mobifone opens an sms: link whose body carries the player's UserId.
        game.Click("BtnSMS");
        Assert.True(game.Shows("smsPackageHolder/" + Package + "/txtVnd: \"100.000\""));
        game.Click("smsPackageHolder/" + Package + "/btnCharging#3");
        Assert.True(game.Shows("listTelco[1]/Name: \"Mobifone\""));
        game.Click("listTelco[1]");
        game.Click("_popupSelectTelco/container/btnSubmit");
        Assert.Contains("OpenURL: sms:8898?body=KON SMS100 " + game.Player.UserId, game.Log);
    }

    [Fact]
    public void AStorePurchaseIsCreditedOnlyWhenPaidAndOnce()
    {
        GameRun game = GameRun.Open("btnIAP");
        // Without PayNextPurchase the purchase stays unpaid and nothing is credited. Once paid,
        // package #2 credits 52,000 after the 7 s wait: 50,000 + 52,000 = 102,000.
        game.Click("iapGoogleHolder/" + Package + "/btnCharging#2");
        Assert.True(game.Shows("Giao dịch chưa được thanh toán."));
        Assert.Equal(50000, game.Player.Cash);
        game.Click("btnOk");

        Store.PayNextPurchase();
        game.Click("iapGoogleHolder/" + Package + "/btnCharging#2");
        game.Run(7f);
        Assert.True(game.Shows("Mua gói thành công, bạn nhận được 52.000 KON."));
        Assert.Equal(102000, game.Player.Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"102.000\""));
        game.Click("btnOk");

        // The Apple tab replaces the Google list. Package #5 credits 600,000 with no wait, and the
        // charging record lists the newer App Store entry first.
        game.Click("BtnIAPApple");
        Assert.False(game.Shows("iapGoogleHolder/"));
        Store.PayNextPurchase();
        game.Click("iapAppleHolder/" + Package + "/btnCharging#5");
        Assert.Equal(702000, game.Player.Cash);
        Assert.Equal(new[] { "App Store", "Google Play" }, game.Server.RecordOf(game.Player).Chargings.Select(c => c.Telco));
    }

    [Fact]
    public void AGiftCodeNeedsTheCaptchaAndCountsOncePerAccount()
    {
        GameRun game = GameRun.Open("btnIAP");
        game.Click("BtnGiftCode");
        Assert.False(game.Shows("goIAPGoogle/"));
        game.Click("btnSubmitGiftcode");
        Assert.True(game.Shows("Quý khách chưa nhập Giftcode"));
        game.Click("btnOk");
        game.Type("inputGiftcode", "TANTHU");
        game.Click("btnSubmitGiftcode");
        Assert.True(game.Shows("Quý khách chưa nhập Captcha"));
        game.Click("btnOk");
        // Each row gives a code, a captcha (null means the right one) and the expected message.
        // The lowercase "tanthu" counts as the same code already used, so one 10,000 credit lands:
        // 60,000.
        string[][] tries =
        {
            new[] { "TANTHU", "0", "Mã xác nhận không đúng." },
            new[] { "KHONGCO", null, "Giftcode không tồn tại." },
            new[] { "TANTHU", null, "Nhận giftcode thành công, bạn nhận được 10.000 KON." },
            new[] { "tanthu", null, "Giftcode đã được sử dụng." },
        };
        foreach (string[] attempt in tries)
        {
            game.Type("inputGiftcode", attempt[0]);
            game.Type("inputCaptcha", attempt[1] ?? game.Captcha);
            game.Click("btnSubmitGiftcode");
            Assert.True(game.Shows(attempt[2]), attempt[2]);
            game.Click("btnOk");
        }
        Assert.Equal(60000, game.Player.Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"60.000\""));
    }

    [Fact]
    public void CashOutToAPhoneCardAndExchangeForAnItem()
    {
        GameRun game = GameRun.Open("btnExchange", cash: 600000);
        const string card = "exchangeTelcomHolder/startupPools[4].prefab(Clone)/";
        // The 100K card costs 125K KON. Option 1 of row #3's amount list is a Vinaphone 20K for
        // 25K. After the confirm, the server's newest scratch card is the one shown: 600,000 -
        // 25,000 = 575,000.
        Assert.True(game.Shows("listKidOfCashout[3]: \". Thẻ 100K cần 125K Kon.\""));
        Assert.False(game.Shows("goTabPayment/"));
        game.Pick(card + "dropdownMoney#3", 1);
        game.Click(card + "btnExchange#3");
        Assert.True(game.Shows("Bạn muốn đổi 25K KON lấy Thẻ VNP 20K?"));
        game.Click("btnOk");
        Server.ScratchCard paid = game.Server.ScratchCards.Last();
        Assert.True(game.Shows("Đổi thưởng thành công: thẻ Vinaphone 20.000, mã thẻ " + paid.Number + ", seri " + paid.Serial + "."));
        Assert.Equal(575000, game.Player.Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"575.000\""));
        game.Click("btnOk");

        game.Click("BtnExchangeItem");
        Assert.False(game.Shows("exchangeTelcomHolder/"));
        // Item #1 costs 500,000: 575,000 - 500,000 = 75,000, and both exchanges are recorded as
        // cash-outs.
        game.Click("exchangeItemHolder/startupPools[5].prefab(Clone)/btnExchange#1");
        Assert.True(game.Shows("Bạn muốn đổi 500.000 KON lấy Tai nghe Bluetooth?"));
        game.Click("btnOk");
        Assert.True(game.Shows("Đổi thưởng thành công: Tai nghe Bluetooth. Chúng tôi sẽ liên hệ để trao thưởng."));
        Assert.Equal(75000, game.Player.Cash);
        Assert.Equal(2, game.Server.RecordOf(game.Player).Cashouts.Count);
    }

    [Fact]
    public void AnExchangeBeyondTheCashIsRefusedAndACancelledOneSendsNothing()
    {
        GameRun game = GameRun.Open("btnExchange", cash: 100000);
        // Cancelling the confirm sends nothing. Option 3 on row #1 and item #3 each cost more than
        // 100,000 and are refused, leaving the balance and the cash-out record unchanged.
        game.Click("exchangeTelcomHolder/startupPools[4].prefab(Clone)/btnExchange#1");
        game.Click("btnCancel");
        game.Pick("exchangeTelcomHolder/startupPools[4].prefab(Clone)/dropdownMoney#1", 3);
        game.Click("exchangeTelcomHolder/startupPools[4].prefab(Clone)/btnExchange#1");
        Assert.True(game.Shows("Số dư không đủ."));
        game.Click("btnOk");
        game.Click("BtnExchangeItem");
        game.Click("exchangeItemHolder/startupPools[5].prefab(Clone)/btnExchange#3");
        Assert.True(game.Shows("Số dư không đủ."));
        Assert.Equal(100000, game.Player.Cash);
        Assert.Empty(game.Server.RecordOf(game.Player).Cashouts);
    }

    [Fact]
    public void TransferToAnAgencyWithAnOtp()
    {
        GameRun game = GameRun.Open("btnAgency", phone: "0912345678");
        Assert.True(game.Shows("goTabAgency/holder/startupPools[7].prefab(Clone)/txtName: \"Đại lý Kim Ngân\""));
        // Each agent's fanpage button opens its URL, which the client writes to the log.
        game.Click("goTabAgency/holder/startupPools[7].prefab(Clone)/btnFanpage#3");
        Assert.Contains("OpenURL: http://localhost/fanpage/daily3", game.Log);

        game.Click("BtnTabAgencyTransfer");
        Assert.False(game.Shows("goTabAgency/"));
        game.Type("goTabAgencyTransfer/inputMoney", "20000");
        game.Type("goTabAgencyTransfer/inputOTP", "123456");
        game.Click("goTabAgencyTransfer/btnSubmit");
        Assert.True(game.Shows("ID người nhận không được bỏ trống"));
        game.Click("btnOk");
        // The transfer button on agent row #3 fills the receiver with that agent's name and shows
        // its verified tier.
        game.Click("goTabAgencyTransfer/holder/startupPools[6].prefab(Clone)/btnTransfer#3");
        Assert.True(game.Shows("goTabAgencyTransfer/inputReceiver: [input] \"Đại lý Kim Ngân\""));
        Assert.True(game.Shows("iconVerify/label: \"Đại lý C2\""));
        game.Click("goTabAgencyTransfer/btnGetOTP");
        // The 500 OTP fee is taken when the code is requested, leaving 49,500. After the 20,000
        // transfer the lobby shows 29,500, and the agency's account is 20,000 above the start
        // cash.
        Assert.Equal(49500, game.Player.Cash);
        game.Click("btnOk");
        game.Type("goTabAgencyTransfer/inputOTP", game.Otp);
        game.Click("goTabAgencyTransfer/btnSubmit");

        Assert.True(game.Shows("Đã chuyển 20.000 KON cho Đại lý Kim Ngân."));
        Assert.Equal(game.Server.Settings.StartCash + 20000, game.Server.Accounts.Single(a => a.Username == "daily3").Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"29.500\""));
    }

    [Fact]
    public void SendCoinsToAnotherPlayer()
    {
        GameRun game = GameRun.Open("btnGiftbox", phone: "0912345678");
        Account friend = game.Server.CreateAccount("friend01", "secret1");
        Assert.False(game.Shows("goTabPayment/"));
        // Each row types one field (null types none) and earlier fields stay filled, so each
        // submit fails on the next check. The checks run: receiver, amount, OTP, amount above
        // zero, then a malformed amount such as "5k".
        string[][] steps =
        {
            new[] { null, null, "ID người nhận không được bỏ trống" },
            new[] { "goTabTransfer/inputReceiver", friend.UserId.ToString(), "Số tiền không được bỏ trống" },
            new[] { "goTabTransfer/inputMoney", "0", "Mã xác thực không được bỏ trống" },
            new[] { "goTabTransfer/inputOTP", "123456", "Số tiền phải lớn hơn 0." },
            new[] { "goTabTransfer/inputMoney", "5k", "ID người nhận, số tiền hoặc mã xác thực không hợp lệ" },
        };
        foreach (string[] step in steps)
        {
            if (step[0] != null)
            {
                game.Type(step[0], step[1]);
            }
            game.Click("goTabTransfer/btnSubmit");
            Assert.True(game.Shows(step[2]), step[2]);
            game.Click("btnOk");
        }
        game.Click("goTabTransfer/btnGetOTP");
        Assert.True(game.Shows("Bạn có muốn lấy OTP? Phí dịch vụ 500 Kon/ lần."));
        // The first OK confirms the 500 fee and the second closes the notice that follows: 50,000
        // - 500 - 5,000 = 44,500.
        game.Click("btnOk");
        game.Click("btnOk");
        game.Type("goTabTransfer/inputMoney", "5000");
        game.Type("goTabTransfer/inputNote", "qua tang");
        game.Type("goTabTransfer/inputOTP", game.Otp);
        game.Click("goTabTransfer/btnSubmit");

        Assert.True(game.Shows("Đã chuyển 5.000 KON cho friend01."));
        Assert.Equal(44500, game.Player.Cash);
        Assert.Equal(game.Server.Settings.StartCash + 5000, friend.Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"44.500\""));
    }

    [Fact]
    public void ATransferNeedsAReceiverTheCashAPhoneAndAFreshOtp()
    {
        GameRun game = GameRun.Open("btnGiftbox", cash: 10000);
        // With no phone on the account, an OTP request leads to the account box's phone field
        // instead of sending a code.
        game.Click("goTabTransfer/btnGetOTP");
        game.Click("btnOk");
        Assert.True(game.Shows("Quý khách chưa cập nhật số điện thoại để nhận OTP. Cập nhật ngay?"));
        game.Click("btnOk");
        Assert.True(game.Shows("AccountBoxPopup/container/goTabSecure/_secure/inputPhoneNumber"));
        game.Click("AccountBoxPopup/container/BtnClose");

        // The phone is set on the server record. The OTP then costs 500, and the same code is
        // typed for every try.
        game.Player.Phone = "0912345678";
        Account friend = game.Server.CreateAccount("friend01", "secret1");
        game.Click("goTabTransfer/btnGetOTP");
        game.Click("btnOk");
        game.Click("btnOk");
        string otp = game.Otp;
        // The checks come in this order: unknown receiver, self, balance, then success. Failed
        // tries do not use up the code, but after the successful transfer it is refused: 10,000 -
        // 500 - 1,000 = 8,500.
        string[][] tries =
        {
            new[] { "999999", "1000", "Không tìm thấy người nhận 999999." },
            new[] { game.Player.UserId.ToString(), "1000", "Không thể chuyển cho chính mình." },
            new[] { friend.UserId.ToString(), "20000", "Số dư không đủ." },
            new[] { friend.UserId.ToString(), "1000", "Đã chuyển 1.000 KON cho friend01." },
            new[] { friend.UserId.ToString(), "1000", "Mã xác thực không đúng hoặc đã hết hạn." },
        };
        foreach (string[] attempt in tries)
        {
            game.Type("goTabTransfer/inputReceiver", attempt[0]);
            game.Type("goTabTransfer/inputMoney", attempt[1]);
            game.Type("goTabTransfer/inputOTP", otp);
            game.Click("goTabTransfer/btnSubmit");
            Assert.True(game.Shows(attempt[2]), attempt[2]);
            game.Click("btnOk");
        }
        Assert.Equal(8500, game.Player.Cash);
    }

    [Fact]
    public void TheReceiverSeesTheCashArrive()
    {
        GameRun game = GameRun.Open(null);
        Account friend = game.Server.CreateAccount("friend01", "secret1");
        friend.Phone = "0987654321";
        // The friend sends through a second Connection on the same server. The ACC6 request comes
        // first, and game.Otp then holds the code the ACC5 request needs.
        Connection friendsClient = new Connection(game.Server) { Account = friend };
        GameRun.Send(friendsClient, new ACC6_Request { PhoneNumber = "" });
        ACC5_Request gift = new ACC5_Request { UserId = game.Player.UserId, Cash = 5000, Note = "quà", OTP = int.Parse(game.Otp) };
        GameRun.Send(friendsClient, gift);
        game.Run(1f);

        // The receiving client learns of the gift with no action: 50,000 + 5,000 = 55,000, with
        // the sender's name and note in the message.
        Assert.Equal(55000, ClientConfig.UserInfo.CASH);
        Assert.True(game.Shows("HomeScript/txtCash: \"55.000\""));
        Assert.True(game.Shows("Bạn nhận được 5.000 KON từ friend01: quà"));
    }

    [Fact]
    public void WatchARewardedVideoForFreeCoins()
    {
        GameRun game = GameRun.Open("btnIAP");
        game.Click("btnFreeCoin");
        Assert.Contains("Unity Ads: playing video 'rewardedVideo'", game.Log);
        Assert.Equal(50000, game.Player.Cash);
        // The 1,000 reward arrives only after the 15 s run, not when the button is clicked: 50,000
        // + 1,000 = 51,000.
        game.Run(15f);
        Assert.True(game.Shows("Bạn nhận được 1.000 KON miễn phí."));
        Assert.Equal(51000, game.Player.Cash);
        Assert.True(game.Shows("HomeScript/txtCash: \"51.000\""));
    }
}
