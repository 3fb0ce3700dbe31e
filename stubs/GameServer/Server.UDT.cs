// Stand-in for the game server: the device handshake.
using GameProtocol.UDT;

namespace GameServer
{
    public partial class Server
    {
        private UDT0_Response UDT0(Connection connection, UDT0_Request request)
        {
            if (string.IsNullOrEmpty(request.Version) || new System.Version(request.Version).CompareTo(new System.Version(Settings.MinVersion)) < 0)
            {
                return Error<UDT0_Response>(string.Format("Phiên bản {0} không còn được hỗ trợ, vui lòng cập nhật bản {1}.", request.Version, Settings.MinVersion));
            }
            return new UDT0_Response
            {
                IsExChange = Settings.IsExChange,
                IsDistributor = Settings.IsDistributor,
                WelvaToUrl = Settings.WelvaToUrl,
                WelvaToImage = Settings.WelvaToImage,
                BundleUrl = Settings.BundleUrl,
                Hotline = Settings.Hotline,
                PolicyUrl = Settings.PolicyUrl,
                FanpageUrl = Settings.FanpageUrl,
                LatestVersion = Settings.LatestVersion
            };
        }
    }
}
