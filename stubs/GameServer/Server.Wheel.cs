// Stand-in for the game server: the lucky wheel (SPN0 its twelve slots and the player's spins,
// SPN1 a spin). The spins are the account's TotalSpin; the slot is drawn with the server's own
// random numbers by its weight; cash is credited, a free spin adds spins, and a card is filed in
// the inbox with its code.
using GameProtocol.SPN;

namespace GameServer
{
    public partial class Server
    {
        private const int WHEEL_CASH = 0;
        private const int WHEEL_ITEM = 1;
        private const int WHEEL_FREE_SPIN = 2;

        /// <summary>
        /// Slot i of the wheel (30 degrees each, Index = i).
        /// </summary>
        private static readonly SpinItem[] wheelItems =
        {
            new SpinItem { Index = 0, Type = WHEEL_CASH, Amount = 1000, Icon = "Cash" },
            new SpinItem { Index = 1, Type = WHEEL_ITEM, Amount = 10000, Icon = "Card" },
            new SpinItem { Index = 2, Type = WHEEL_CASH, Amount = 2000, Icon = "Cash" },
            new SpinItem { Index = 3, Type = WHEEL_FREE_SPIN, Amount = 1, Icon = "FreeSpin" },
            new SpinItem { Index = 4, Type = WHEEL_CASH, Amount = 5000, Icon = "Cash" },
            new SpinItem { Index = 5, Type = WHEEL_ITEM, Amount = 20000, Icon = "Card" },
            new SpinItem { Index = 6, Type = WHEEL_CASH, Amount = 10000, Icon = "Cash" },
            new SpinItem { Index = 7, Type = WHEEL_CASH, Amount = 500, Icon = "Cash" },
            new SpinItem { Index = 8, Type = WHEEL_CASH, Amount = 20000, Icon = "Cash" },
            new SpinItem { Index = 9, Type = WHEEL_ITEM, Amount = 50000, Icon = "Card" },
            new SpinItem { Index = 10, Type = WHEEL_CASH, Amount = 50000, Icon = "Cash" },
            new SpinItem { Index = 11, Type = WHEEL_FREE_SPIN, Amount = 1, Icon = "FreeSpin" }
        };

        /// <summary>
        /// The chance of each slot, in the order of the slots (what the operators set).
        /// </summary>
        public readonly int[] WheelWeights = { 200, 30, 150, 80, 100, 10, 50, 250, 20, 3, 5, 80 };

        private SPN0_Response SPN0(Connection connection, SPN0_Request request)
        {
            return new SPN0_Response { SpinItems = wheelItems, TotalSpin = connection.Account.TotalSpin };
        }

        private SPN1_Response SPN1(Connection connection, SPN1_Request request)
        {
            Account account = connection.Account;
            if (account.TotalSpin <= 0)
            {
                return Error<SPN1_Response>("Bạn đã hết lượt quay.");
            }
            account.TotalSpin--;
            SpinItem item = wheelItems[DrawWeighted(WheelWeights)];
            switch (item.Type)
            {
                case WHEEL_CASH:
                    account.Cash += item.Amount;
                    break;
                case WHEEL_ITEM:
                    FileNotice(account, INBOX_GIFT, string.Format("Thẻ cào {0}K từ Vòng quay may mắn", item.Amount / 1000),
                        string.Format("Chúc mừng bạn đã nhận được thẻ cào mệnh giá {0}K từ Vòng quay may mắn.\nMã thẻ: {1}\nSố seri: {2}",
                            item.Amount / 1000, Digits(13), Digits(11)));
                    break;
                case WHEEL_FREE_SPIN:
                    account.TotalSpin += (int)item.Amount;
                    break;
            }
            return new SPN1_Response { SpinItems = item, CurrentCash = account.Cash, TotalSpin = account.TotalSpin };
        }
    }
}
