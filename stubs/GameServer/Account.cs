// Stand-in for the game server: an account as the server keeps it in memory.
namespace GameServer
{
    public class Account
    {
        public long UserId;
        public string Username;
        public string Password;
        public string Nickname = string.Empty;
        public string Avatar = string.Empty;
        public long Cash;
        public long CashSafe;
        public byte Vip;
        public int VipPoint;
        public string Phone = string.Empty;
        public string Session = string.Empty;
        public int TotalSpin;
        public string DeviceId;
        public string FacebookId;
    }
}
