using BrareVo.Home.ChargingBox;
using GameProtocol.PAY;
using UnityEngine;
using UnityEngine.Purchasing;
using View.DialogEx;

namespace BrareVo.Home.IAP
{
    /// <summary>
    /// Buys the store packages: a paid purchase is sent to the server to be credited, as a Google
    /// purchase or, for the App Store list, as an Apple receipt.
    /// </summary>
    public class IAPManager : MonoBehaviour
    {
        public static IAPManager Instance;

        private Product[] products = new Product[0];
        private bool isAppStore;

        private void Awake()
        {
            Instance = this;
        }

        public void InitPurchasePackage(Product[] listIap, bool appStore = false)
        {
            products = listIap;
            isAppStore = appStore;
        }

        public void OnPurchaseClicked(string itemId)
        {
            if (System.Array.Find(products, product => product.PakageId == itemId) == null)
            {
                return;
            }
            Store.Purchase(itemId, (purchaseData, signature) =>
            {
                if (isAppStore)
                {
                    ChargingBoxViewScript.Instance.RequestAppleBilling(signature);
                }
                else
                {
                    ChargingBoxViewScript.Instance.RequestGoogleBilling(purchaseData, signature);
                }
            }, error =>
            {
                DialogExViewScript.Instance.ShowDialog(error);
            });
        }
    }
}
