using BrareVo.Home.ChargingBox;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using View.DialogEx;

namespace BrareVo.Home.IAP
{
    /// <summary>
    /// Buys the store packages through Unity IAP: a paid purchase is sent to the server to be
    /// credited, as a Google purchase or, for the App Store list, as an Apple receipt. It lives
    /// across scenes, so a game's charging box sells the packages too.
    /// </summary>
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        public static IAPManager Instance;

        private GameProtocol.PAY.Product[] products = new GameProtocol.PAY.Product[0];
        private bool isAppStore;
        private IStoreController storeController;

        private void Awake()
        {
            // The lobby is loaded again after a game; the manager kept from before stays.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void InitPurchasePackage(GameProtocol.PAY.Product[] listIap, bool appStore = false)
        {
            products = listIap;
            isAppStore = appStore;
            if (storeController != null)
            {
                return;
            }
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (GameProtocol.PAY.Product product in listIap)
            {
                builder.AddProduct(product.PakageId, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnPurchaseClicked(string itemId)
        {
            if (storeController == null || System.Array.Find(products, product => product.PakageId == itemId) == null)
            {
                return;
            }
            storeController.InitiatePurchase(itemId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("IAP initialize failed: " + error);
        }

        /// <summary>
        /// The Google receipt's payload holds the purchase ("json") and its signature.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            JSONNode payload = JSON.Parse(JSON.Parse(e.purchasedProduct.receipt)["Payload"]);
            if (isAppStore)
            {
                ChargingBoxViewScript.Instance.RequestAppleBilling(payload["signature"]);
            }
            else
            {
                ChargingBoxViewScript.Instance.RequestGoogleBilling(payload["json"], payload["signature"]);
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            DialogExViewScript.Instance.ShowDialog("Giao dịch chưa được thanh toán.");
        }
    }
}
