namespace BrareVo.Home.ChargingBox
{
    public partial class ChargingBoxController
    {
        /// <summary>
        /// A watched rewarded video is paid out like a store purchase with the FREE_COIN receipt.
        /// </summary>
        private void RequestGetFreeCoin(params object[] param)
        {
            Request_GoogleBillingPAY4("FREE_COIN", "FREE_COIN");
        }
    }
}
