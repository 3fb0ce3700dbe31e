// Stand-in for the game server: what its operators set (handshake flags and links, versions,
// the games and their blinds, the event popups, the jackpot event of the slots and MiniPoker,
// the cash a new account starts with).
using System.Collections.Generic;
using GameProtocol.ATH;
using GameProtocol.EVN;

namespace GameServer
{
    public class ServerSettings
    {
        public byte IsExChange = 1;
        public byte IsDistributor = 1;
        public string WelvaToUrl = "http://localhost/welvato";
        public string WelvaToImage = "http://localhost/welvato.png";
        public string BundleUrl = "http://localhost/bundles/";
        public string Hotline = "19001234";
        public string PolicyUrl = "http://localhost/policy";
        public string FanpageUrl = "http://localhost/fanpage";
        public string LatestVersion = "1.0.0";
        public string MinVersion = "1.0.0";
        public long StartCash = 50000;
        public int StartSpin = 3;
        public long BroadcastWin = 100000;
        public string JackpotEvent = string.Empty;

        public List<GameConfig> Games = new List<GameConfig>
        {
            new GameConfig { GameId = "MINI_POKER", Blinds = new long[] { 100, 1000, 10000 } },
            new GameConfig { GameId = "CAO_THAP", Blinds = new long[] { 1000, 10000, 50000 } },
            new GameConfig { GameId = "SLOT5", Blinds = new long[] { 100, 1000, 10000 } },
            new GameConfig { GameId = "SLOT3", Blinds = new long[] { 100, 500, 1000, 10000 } },
            new GameConfig { GameId = "BSF", Blinds = new long[] { 1000, 10000, 100000 } }
        };

        public List<Popup> Events = new List<Popup>
        {
            new Popup { Title = "Sự kiện nạp thẻ", Content = "Nạp thẻ trong tuần nhận thêm 10% giá trị." }
        };
    }
}
