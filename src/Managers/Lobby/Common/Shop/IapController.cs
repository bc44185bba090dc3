/*
 * Wraps Unity IAP for the shop. Init registers the server's products as consumables and starts
 * UnityPurchasing, which answers through OnInitialized or OnInitializeFailed. OnInitialized keeps
 * the controller that InitiatePurchase needs; before that, a purchase request only logs and may
 * show a wait message. When the store reports a purchase, ProcessPurchase returns Pending and
 * hands the product to ConfirmPendingPurchase. That method sends the receipt to the server through
 * GameManager's connector and confirms the transaction with the store once the server replies.
 * _initError holds the failure text from initialization and decides whether InitiatePurchase shows
 * its wait message.
 */
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Managers.Common;
using Assets.Scripts.Models.Common;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Managers.Lobby.Common.Shop
{
    public class IapController : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Set only in OnInitialized; null means the store is not ready, which InitiatePurchase
        /// checks before buying.
        /// </summary>
        protected IStoreController StoreController;
        protected IExtensionProvider IapExtensions;

        /// <summary>
        /// True only on Android when the purchasing module targets Google Play; computed in Init.
        /// </summary>
        private bool _isGooglePlay;
        private string _sytemPayload = string.Empty;
        /// <summary>
        /// Empty until OnInitializeFailed runs; InitiatePurchase shows its wait message only while
        /// this is still empty.
        /// </summary>
        private string _initError = string.Empty;
        /// <summary>
        ///     Thiết lập iap
        /// </summary>
        public void Init(List<ProductIapModel> listProduct)
        {
            var module = StandardPurchasingModule.Instance();
            _isGooglePlay = Application.platform == RuntimePlatform.Android &&
                            module.appStore == AppStore.GooglePlay;
            // This mode only affects the fake store, which Unity IAP uses when no real store is
            // present, such as in the editor.
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            var builder = ConfigurationBuilder.Instance(module);

            // Products with Amount 0 or less are not registered with the store.
            for (var i = 0; i < listProduct.Count; i++)
                if (listProduct[i].Amount > 0)
                    builder.AddProduct(listProduct[i].ProductIapId, ProductType.Consumable);
            // Asynchronous; ShopManager calls Init after every product list it receives, so this
            // can run more than once.
            UnityPurchasing.Initialize(this, builder);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error));
            Debug.Log("Billing failed to initialize!");
            // Generic text first, replaced below for the three listed reasons; any other reason
            // keeps it.
            _initError = "Your Billing failed to initialize!";
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    _initError = "Your Billing failed to initialize. Please check your network!";
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    _initError = "Your Billing failed to initialize.Billing disabled, Please check your device settings!";
                    Debug.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Debug.Log("No products available for purchase!");
                    _initError = "At this time no products available for purchase!";
                    break;
            }
        }


        /// <summary>
        /// Returning Pending keeps the transaction open so the store delivers it again if it is
        /// never confirmed; ConfirmPendingPurchase closes it after the server replies.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
            Debug.Log("Receipt: " + e.purchasedProduct.receipt);
            ConfirmPendingPurchase(e.purchasedProduct);


            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            Debug.Log(p);
            // The failure reason enum is appended to the popup text as is.
            var mess = "Mua hàng không thành công : " + p;

            PopupManager.Instance.ShowCommandMessage(mess);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreController = controller;
            IapExtensions = extensions;

            // Only logs details of purchasable products; nothing is stored or changed here.
            foreach (var product in controller.products.all)
                if (product.availableToPurchase)
                    Debug.Log(string.Join(" - ",
                        product.metadata.localizedTitle,
                        product.metadata.localizedDescription,
                        product.metadata.isoCurrencyCode,
                        product.metadata.localizedPrice.ToString(CultureInfo.InvariantCulture),
                        product.metadata.localizedPriceString,
                        product.transactionID,
                        product.receipt,
                        product.definition.storeSpecificId));
        }


        public void InitiatePurchase(string productId)
        {
            // Null while Init has not finished or after initialization failed.
            if (StoreController == null)
            {
                Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
                if (string.IsNullOrEmpty(_initError))
                {
                    var mess = "Hệ thống đang khởi tạo giao dịch, vui lòng chờ !";
                    PopupManager.Instance.ShowFlashMessage(mess, 3);
                }

                return;
            }

            StoreController.InitiatePurchase(productId);
        }

        #region private func

        /// <summary>
        /// Sends the product id, ShopManager.CurType as an int, the raw receipt and, on Android,
        /// the receipt's Payload field to the server through CreateIapOrder.
        /// </summary>
        private void ConfirmPendingPurchase(Product purchasedProduct)
        {
            var receipt = purchasedProduct.receipt;
            var productId = purchasedProduct.definition.id;            
            var systemPayload = string.Empty;
            // On other platforms systemPayload stays empty.
            if (Application.platform == RuntimePlatform.Android)
            {
                var googlePlayReceipt = JsonUtility.FromJson<UnifiedReceipt>(purchasedProduct.receipt);
                // A missing or empty Payload leaves systemPayload empty.
                if (googlePlayReceipt != null && !string.IsNullOrEmpty(googlePlayReceipt.Payload))
                {
                    systemPayload += googlePlayReceipt.Payload;
                }
                Debug.Log("payload: " + systemPayload);
            }
            
            

            // CurType is read when the purchase is processed, not when it was started.
            GameManager.Instance.Connector.CreateIapOrder(productId, (int) ShopManager.Instance.CurType, receipt,
                systemPayload, response =>
                {
                    // A code of 0 or more counts as success: the balance is refreshed and the
                    // message names the shop type.
                    if (response.Code >= 0)
                    {
                        StoreController.ConfirmPendingPurchase(purchasedProduct);
                        GameManager.Instance.Connector.GetAccountBalance();
                        PopupManager.Instance.ShowCommandMessage(string.Format("Bạn đã mua {0} thành công",
                            ShopManager.Instance.CurType));
                    }
                    else
                    {
                        // Negative codes also confirm the transaction, so the store will not
                        // deliver it again; the user sees the server's error text.
                        StoreController.ConfirmPendingPurchase(purchasedProduct);
                        PopupManager.Instance.ShowCommandMessage(
                            Utils.GetErrorMessage(response.Code, null, response.Message));
                    }
                });
        }

        #endregion
    }
}
