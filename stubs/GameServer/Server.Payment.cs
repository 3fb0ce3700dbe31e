// Stand-in for the game server: the charging box. Top-up by scratch card (PAY2: a card the
// stand-in's card shop sold, credited once by the charging rate), store purchases (PAY3 Apple
// receipt, PAY4 Google purchase, each order once; PAY4 FREE_COIN once per rewarded video), the
// categories, packages and telcos (PAY0, PAY1, PAY5, PAY6), gift codes once per account (ACC9),
// transfers with the OTP and the receiver's ACC5 push (ACC5), agencies (ACC8) and cash-out to a
// phone card or an item (COU0, COU1). The card shop writes the cards it has on sale out, since
// the text screen has no shop to buy them at.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using GameProtocol.ACC;
using GameProtocol.COU;
using GameProtocol.PAY;
using Utilites;

namespace GameServer
{
    public partial class Server
    {
        private const float RateCharging = 1.2f;
        private const float RateCashout = 1.25f;
        private const long FreeCoinCash = 1000;
        private const float FreeCoinVideoSeconds = 15f;

        private static readonly long[] CardValues = { 10000, 20000, 50000, 100000, 200000, 500000 };
        private static readonly string[] TelcoIds = { "VTT", "VMS", "VNP" };
        private static readonly string[] TelcoNames = { "Viettel", "Mobifone", "Vinaphone" };

        /// <summary>
        /// Store packages: id, price in VND, KON credited.
        /// </summary>
        private static readonly string[] ProductIds = { "kon_20k", "kon_50k", "kon_100k", "kon_200k", "kon_500k" };
        private static readonly long[] ProductPrices = { 20000, 50000, 100000, 200000, 500000 };
        private static readonly long[] ProductCash = { 20000, 52000, 110000, 230000, 600000 };

        private static readonly string[] GiftCodes = { "TANTHU", "KON2026" };
        private static readonly long[] GiftCodeCash = { 10000, 20000 };

        private static readonly string[] ItemIds = { "tainghe", "dongho", "dienthoai" };
        private static readonly string[] ItemNames = { "Tai nghe Bluetooth", "Đồng hồ thông minh", "Điện thoại iPhone" };
        private static readonly long[] ItemPrices = { 500000, 2000000, 25000000 };

        /// <summary>
        /// A phone scratch card the stand-in knows: sold by its card shop or paid out by a cash-out.
        /// </summary>
        public class ScratchCard
        {
            public string Telco;
            public string Number;
            public string Serial;
            public long Value;
            public bool Used;
        }

        public readonly List<ScratchCard> ScratchCards = new List<ScratchCard>();

        private readonly HashSet<string> creditedOrders = new HashSet<string>();
        private readonly List<Account> agencies = new List<Account>();
        private long transactions;

        /// <summary>
        /// A string of count random digits, the first of them not 0.
        /// </summary>
        private string Digits(int count)
        {
            StringBuilder digits = new StringBuilder();
            digits.Append((char)('1' + Random.Next(9)));
            while (digits.Length < count)
            {
                digits.Append((char)('0' + Random.Next(10)));
            }
            return digits.ToString();
        }

        /// <summary>
        /// A new unused card of the telco and value.
        /// </summary>
        public ScratchCard IssueCard(string telco, long value)
        {
            ScratchCard card = new ScratchCard { Telco = telco, Number = Digits(13), Serial = Digits(11), Value = value };
            ScratchCards.Add(card);
            return card;
        }

        /// <summary>
        /// The agencies are accounts, opened the first time the server needs them.
        /// </summary>
        private List<Account> Agencies()
        {
            if (agencies.Count == 0)
            {
                string[] names = { "Đại lý Minh Anh", "Đại lý Phú Quý", "Đại lý Kim Ngân" };
                for (int i = 0; i < names.Length; i++)
                {
                    Account agency = CreateAccount("daily" + (i + 1), NewPassword());
                    agency.Nickname = names[i];
                    agency.Phone = "09" + Digits(8);
                    agencies.Add(agency);
                }
            }
            return agencies;
        }

        private PAY0_Response PAY0(Connection connection, PAY0_Request request)
        {
            if (request.Type == 0)
            {
                return new PAY0_Response { Cates = new byte[] { 0, 3, 2, 1, 4 } };
            }
            if (request.Type == 1 && Settings.IsExChange == 1)
            {
                return new PAY0_Response { Cates = new byte[] { 0, 5 } };
            }
            return Error<PAY0_Response>("Chức năng này đang tạm dừng.");
        }

        private PAY1_Response PAY1(Connection connection, PAY1_Request request)
        {
            if (request.Type != 1 && request.Type != 2)
            {
                return Error<PAY1_Response>("Cửa hàng không hợp lệ.");
            }
            Product[] products = new Product[ProductIds.Length];
            for (int i = 0; i < products.Length; i++)
            {
                products[i] = new Product { PakageId = ProductIds[i], Price = MoneyHelper.FormatAbsoluteWithoutUnit(ProductCash[i]) + " KON", Cash = ProductPrices[i] };
            }
            return new PAY1_Response { Products = products };
        }

        private PAY2_Response PAY2(Connection connection, PAY2_Request request)
        {
            Account account = connection.Account;
            ScratchCard card = ScratchCards.Find(c => c.Telco == request.Telco && c.Number == request.CardNumber && c.Serial == request.Seri);
            if (card == null)
            {
                return Error<PAY2_Response>("Thẻ không hợp lệ: sai nhà mạng, mã thẻ hoặc số seri.");
            }
            if (card.Used)
            {
                return Error<PAY2_Response>("Thẻ đã được sử dụng.");
            }
            card.Used = true;
            long cash = (long)Math.Round(card.Value * RateCharging, 0);
            account.Cash += cash;
            AddVipPoint(account, (int)(card.Value / 1000));
            KeepNewest(RecordOf(account).Chargings, new ChargingHistory { CreateTime = HistoryTime(), Amount = card.Value, Telco = TelcoNames[Array.IndexOf(TelcoIds, card.Telco)], NumberCard = card.Number }, HistoryCount);
            return new PAY2_Response
            {
                Cash = account.Cash,
                VipPoint = account.VipPoint,
                VipId = account.Vip,
                Msg = "Nạp thẻ " + MoneyHelper.FormatAbsoluteWithoutUnit(card.Value) + " thành công, bạn nhận được " + MoneyHelper.FormatAbsoluteWithoutUnit(cash) + " KON."
            };
        }

        private PAY3_Response PAY3(Connection connection, PAY3_Request request)
        {
            string purchase;
            try
            {
                purchase = Encoding.UTF8.GetString(Convert.FromBase64String(request.Receipt ?? string.Empty));
            }
            catch (FormatException)
            {
                return Error<PAY3_Response>("Hóa đơn không hợp lệ.");
            }
            string msg;
            if (!CreditPurchase(connection.Account, purchase, "App Store", out msg))
            {
                return Error<PAY3_Response>(msg);
            }
            return new PAY3_Response { Cash = connection.Account.Cash, Msg = msg };
        }

        /// <summary>
        /// A Google purchase, signed by the store (the stand-in store signs with the purchase in
        /// base64), or FREE_COIN for a watched rewarded video.
        /// </summary>
        private PAY4_Response PAY4(Connection connection, PAY4_Request request)
        {
            Account account = connection.Account;
            string msg;
            if (request.SignedData == "FREE_COIN" && request.Signature == "FREE_COIN")
            {
                AccountRecord record = RecordOf(account);
                if (UnityEngine.Time.time - record.LastFreeCoin < FreeCoinVideoSeconds)
                {
                    return Error<PAY4_Response>("Hãy xem hết video để nhận KON miễn phí.");
                }
                record.LastFreeCoin = UnityEngine.Time.time;
                account.Cash += FreeCoinCash;
                msg = "Bạn nhận được " + MoneyHelper.FormatAbsoluteWithoutUnit(FreeCoinCash) + " KON miễn phí.";
            }
            else if (request.Signature != Convert.ToBase64String(Encoding.UTF8.GetBytes(request.SignedData ?? string.Empty)))
            {
                return Error<PAY4_Response>("Chữ ký giao dịch không hợp lệ.");
            }
            else if (!CreditPurchase(account, request.SignedData, "Google Play", out msg))
            {
                return Error<PAY4_Response>(msg);
            }
            return new PAY4_Response { Cash = account.Cash, Msg = msg };
        }

        /// <summary>
        /// Credits a store order ({"orderId","productId"}) once.
        /// </summary>
        private bool CreditPurchase(Account account, string purchase, string store, out string msg)
        {
            string orderId;
            string productId;
            try
            {
                using (JsonDocument json = JsonDocument.Parse(purchase))
                {
                    orderId = json.RootElement.GetProperty("orderId").GetString();
                    productId = json.RootElement.GetProperty("productId").GetString();
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
            {
                msg = "Giao dịch không hợp lệ.";
                return false;
            }
            int product = Array.IndexOf(ProductIds, productId);
            if (product < 0)
            {
                msg = "Gói nạp không tồn tại.";
                return false;
            }
            if (!creditedOrders.Add(store + "/" + orderId))
            {
                msg = "Giao dịch đã được xử lý.";
                return false;
            }
            account.Cash += ProductCash[product];
            AddVipPoint(account, (int)(ProductPrices[product] / 1000));
            KeepNewest(RecordOf(account).Chargings, new ChargingHistory { CreateTime = HistoryTime(), Amount = ProductPrices[product], Telco = store, NumberCard = orderId }, HistoryCount);
            msg = "Mua gói thành công, bạn nhận được " + MoneyHelper.FormatAbsoluteWithoutUnit(ProductCash[product]) + " KON.";
            return true;
        }

        /// <summary>
        /// The telcos and rates; the card shop writes out one unused card of each telco on sale.
        /// </summary>
        private PAY5_Response PAY5(Connection connection, PAY5_Request request)
        {
            TelcoDetail[] telcos = new TelcoDetail[TelcoIds.Length];
            for (int i = 0; i < telcos.Length; i++)
            {
                telcos[i] = new TelcoDetail { TelcoId = TelcoIds[i], TelcoName = TelcoNames[i], Items = Array.ConvertAll(CardValues, value => (int)value) };
                string telco = TelcoIds[i];
                ScratchCard card = ScratchCards.Find(c => c.Telco == telco && !c.Used) ?? IssueCard(telco, CardValues[Random.Next(CardValues.Length)]);
                Console.WriteLine("[server] card shop: " + TelcoNames[i] + " " + MoneyHelper.FormatAbsoluteWithoutUnit(card.Value) + " number " + card.Number + " serial " + card.Serial);
            }
            return new PAY5_Response
            {
                TelcoDetails = telcos,
                KindOfCharging = (long[])CardValues.Clone(),
                RateCharing = RateCharging,
                KindOfCashout = (long[])CardValues.Clone(),
                RateCashout = RateCashout
            };
        }

        private PAY6_Response PAY6(Connection connection, PAY6_Request request)
        {
            SmsPackage[] packages = new SmsPackage[3];
            for (int i = 0; i < packages.Length; i++)
            {
                long price = CardValues[i + 1];
                packages[i] = new SmsPackage { PakageId = "SMS" + price / 1000, Price = MoneyHelper.FormatAbsoluteWithoutUnit(price * 8 / 10) + " KON", Cash = price, Telcos = (string[])TelcoNames.Clone() };
            }
            SmsDetail[] sms = new SmsDetail[TelcoNames.Length];
            for (int i = 0; i < sms.Length; i++)
            {
                sms[i] = new SmsDetail { Telco = TelcoNames[i], Sendnumber = "8" + (i + 7) + "98", Code = "KON" };
            }
            return new PAY6_Response { SmsPackages = packages, Sms = sms };
        }

        /// <summary>
        /// Gives cash to another player or an agency, within the cash, with the OTP.
        /// </summary>
        private ACC5_Response ACC5(Connection connection, ACC5_Request request)
        {
            Account account = connection.Account;
            Agencies();
            Account receiver = Accounts.Find(a => a.UserId == request.UserId);
            if (receiver == null)
            {
                return Error<ACC5_Response>("Không tìm thấy người nhận " + request.UserId + ".");
            }
            if (receiver == account)
            {
                return Error<ACC5_Response>("Không thể chuyển cho chính mình.");
            }
            if (request.Cash <= 0)
            {
                return Error<ACC5_Response>("Số tiền phải lớn hơn 0.");
            }
            if (request.Cash > account.Cash)
            {
                return Error<ACC5_Response>("Số dư không đủ.");
            }
            if (string.IsNullOrEmpty(account.Phone) || !UseOtp(account, request.OTP, account.Phone))
            {
                return Error<ACC5_Response>("Mã xác thực không đúng hoặc đã hết hạn.");
            }
            account.Cash -= request.Cash;
            receiver.Cash += request.Cash;
            string receiverName = DisplayName(receiver);
            KeepNewest(RecordOf(account).Transfers, new GiveCashHistory { CreateTime = HistoryTime(), Transaction = ++transactions, Amount = request.Cash, CurrentCash = account.Cash, Receiver = receiverName }, HistoryCount);
            Push(receiver, "ACC5", new ACC5_Push
            {
                Cash = receiver.Cash,
                VipId = receiver.Vip,
                VipPoint = receiver.VipPoint,
                Message = "Bạn nhận được " + MoneyHelper.FormatAbsoluteWithoutUnit(request.Cash) + " KON từ " + DisplayName(account) + (string.IsNullOrEmpty(request.Note) ? "." : ": " + request.Note)
            });
            return new ACC5_Response { ErrorMsg = "Đã chuyển " + MoneyHelper.FormatAbsoluteWithoutUnit(request.Cash) + " KON cho " + receiverName + ".", Cash = account.Cash };
        }

        private ACC8_Response ACC8(Connection connection, ACC8_Request request)
        {
            if (Settings.IsDistributor != 1)
            {
                return new ACC8_Response { Distributors = new Distributor[0] };
            }
            List<Distributor> distributors = new List<Distributor>();
            foreach (Account agency in Agencies())
            {
                distributors.Add(new Distributor
                {
                    Id = agency.UserId,
                    Name = agency.Nickname,
                    PhoneNumber = agency.Phone,
                    Address = "Hà Nội",
                    FbUrl = "http://localhost/fanpage/" + agency.Username,
                    Level = (byte)(distributors.Count == 0 ? 1 : 2)
                });
            }
            return new ACC8_Response { Distributors = distributors.ToArray() };
        }

        /// <summary>
        /// A gift code, with the captcha the connection was last given; each code once per account.
        /// </summary>
        private ACC9_Response ACC9(Connection connection, ACC9_Request request)
        {
            Account account = connection.Account;
            if (!UseCaptcha(connection, request.Captcha))
            {
                return Error<ACC9_Response>("Mã xác nhận không đúng.");
            }
            int code = Array.FindIndex(GiftCodes, c => string.Equals(c, request.GiftCode, StringComparison.OrdinalIgnoreCase));
            if (code < 0)
            {
                return Error<ACC9_Response>("Giftcode không tồn tại.");
            }
            if (!RecordOf(account).GiftCodes.Add(GiftCodes[code]))
            {
                return Error<ACC9_Response>("Giftcode đã được sử dụng.");
            }
            account.Cash += GiftCodeCash[code];
            return new ACC9_Response { ErrorMsg = "Nhận giftcode thành công, bạn nhận được " + MoneyHelper.FormatAbsoluteWithoutUnit(GiftCodeCash[code]) + " KON.", Cash = account.Cash };
        }

        private COU0_Response COU0(Connection connection, COU0_Request request)
        {
            ItemCashout[] items = new ItemCashout[ItemIds.Length];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new ItemCashout { ItemId = ItemIds[i], ItemName = ItemNames[i], Price = ItemPrices[i] };
            }
            return new COU0_Response { Items = items };
        }

        /// <summary>
        /// Cash-out to a phone card of a telco (Cash is the card value, paid at the cash-out rate)
        /// or to an item, within the cash.
        /// </summary>
        private COU1_Response COU1(Connection connection, COU1_Request request)
        {
            Account account = connection.Account;
            if (Settings.IsExChange != 1)
            {
                return Error<COU1_Response>("Chức năng đổi thưởng đang tạm dừng.");
            }
            int telco = Array.IndexOf(TelcoIds, request.Telco);
            int item = Array.IndexOf(ItemIds, request.ItemId);
            if (telco >= 0 && Array.IndexOf(CardValues, (long)request.Cash) < 0)
            {
                return Error<COU1_Response>("Mệnh giá thẻ không hợp lệ.");
            }
            if (telco < 0 && item < 0)
            {
                return Error<COU1_Response>("Phần thưởng không tồn tại.");
            }
            long price = telco >= 0 ? (long)Math.Round(request.Cash * RateCashout, 0) : ItemPrices[item];
            if (price > account.Cash)
            {
                return Error<COU1_Response>("Số dư không đủ.");
            }
            account.Cash -= price;
            CashoutHistory history = new CashoutHistory { TimeCashout = HistoryTime(), Price = price };
            if (telco >= 0)
            {
                ScratchCard card = IssueCard(request.Telco, request.Cash);
                history.ItemId = TelcoNames[telco] + " " + MoneyHelper.FormatAbsoluteWithoutUnit(card.Value);
                history.NumberCard = card.Number;
                history.Seri = card.Serial;
                history.Status = "Thành công";
            }
            else
            {
                history.ItemId = ItemNames[item];
                history.NumberCard = string.Empty;
                history.Seri = string.Empty;
                history.Status = "Chờ trao thưởng";
            }
            KeepNewest(RecordOf(account).Cashouts, history, HistoryCount);
            string msg = telco >= 0
                ? "Đổi thưởng thành công: thẻ " + history.ItemId + ", mã thẻ " + history.NumberCard + ", seri " + history.Seri + "."
                : "Đổi thưởng thành công: " + history.ItemId + ". Chúng tôi sẽ liên hệ để trao thưởng.";
            return new COU1_Response { ErrorMsg = msg, Cash = account.Cash };
        }
    }
}
