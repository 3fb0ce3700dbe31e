/*
 * Declares the device handshake, whose request sends DeviceID, Language, Platform and Version
 * under keys 10 to 13. UDT0_Response is also built by Network when the server pushes an event
 * coded "UDT0".
 */
using System.Collections.Generic;

// Device handshake.
namespace GameProtocol.UDT
{
    // UDT0: device handshake; the reply switches features on and gives the URLs
    public class UDT0_Request : BaseRequest
    {
        public string DeviceID;
        public string Language;
        public byte Platform;
        public string Version;
    }

    public class UDT0_Response : BaseResponse
    {
        public UDT0_Response() { }
        public UDT0_Response(Dictionary<byte, object> data) : base(data) { }

        public byte IsExChange;
        public byte IsDistributor;
        public string WelvaToUrl;
        public string WelvaToImage;
        public string BundleUrl;
        public string Hotline;
        public string PolicyUrl;
        public string FanpageUrl;
        public string LatestVersion;
    }
}
