// Stand-in for the app store's billing (Unity IAP / Google Play, a billing service not on this
// machine): every purchase answers unpaid, unless a test's own call has set the next one to pay.
using System;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        private static bool payNext;
        private static int orders;

        /// <summary>
        /// For tests only: the next purchase is paid.
        /// </summary>
        public static void PayNextPurchase()
        {
            payNext = true;
        }

        public static void Purchase(string productId, Action<string, string> onPaid, Action<string> onFailed)
        {
            if (!payNext)
            {
                onFailed("Giao dịch chưa được thanh toán.");
                return;
            }
            payNext = false;
            orders++;
            string purchaseData = "{\"orderId\":\"GPA." + orders + "\",\"productId\":\"" + productId + "\"}";
            onPaid(purchaseData, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchaseData)));
        }
    }
}
