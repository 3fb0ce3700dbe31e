// Stand-in for the game server: what its operators set (handshake flags and links, versions).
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
    }
}
