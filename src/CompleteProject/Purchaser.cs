/*
 * Wraps Unity IAP. On Start it registers a fixed product catalogue with the purchasing module, and
 * OnInitialized stores the store controller and extension provider in static fields that gate
 * every buy and restore call. Each public Buy method maps a button to a product ID and goes
 * through BuyProductID, which starts an asynchronous purchase once initialization has finished and
 * the product is available. The store later calls ProcessPurchase. For the three donation products
 * it hides the donation panel and shows the thanks panel on the MainManager reference; other
 * products are only logged. Restoring is attempted only on Apple platforms.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
namespace CompleteProject
{    
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Scene reference that ProcessPurchase uses to swap the donation and thanks panels; it
        /// must be assigned before a donation completes.
        /// </summary>
        public MainManager mm;
        public static string kProductIDConsumable = "consumable";
        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";
        /// <summary>
        /// Store-specific IDs that InitializePurchasing maps onto the generic subscription ID, one
        /// for the Apple store and one for Google Play.
        /// </summary>
        private static string kProductNameAppleSubscription  = "com.unity3d.subscription.new";
        private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

        //product
        public static string kProductID_Donate1k = "yasuo_donate_1k";
        public static string kProductID_Donate5k = "yasuo_donate_5k";
        public static string kProductID_Donate9k = "yasuo_donate_9k";

        /// <summary>
        /// Static, so they outlive this component; a new Purchaser finds them set and skips
        /// initialization in Start.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;           
        /// <summary>
        /// Passed to RestoreTransactions; it only logs the result flag.
        /// </summary>
        private static Action<bool> so = delegate (bool result)
            {
                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            };
		
        
        void Start()
        {
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }		
        
        public void InitializePurchasing()
        {
            // The fields are only set in OnInitialized, so between UnityPurchasing.Initialize and
            // that callback both are still null and a second call passes this check.
            if (IsInitialized())
            {
                return;
            }
            // Each product is registered under its generic ID and type; the donations are
            // consumable, so they can be bought repeatedly.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
            builder.AddProduct(kProductID_Donate1k, ProductType.Consumable);
            builder.AddProduct(kProductID_Donate5k, ProductType.Consumable);
            builder.AddProduct(kProductID_Donate9k, ProductType.Consumable);
            builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){{kProductNameAppleSubscription, AppleAppStore.Name},{ kProductNameGooglePlaySubscription, GooglePlay.Name }});
            // Initialization is asynchronous; the result comes back on this object through
            // OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }
        
        
        private bool IsInitialized()
        {            
            // Both must be set; OnInitialized assigns them together.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }
        
        public void BuyConsumable()
        {  
            BuyProductID(kProductIDConsumable);
        }

        public void Buy_Donate_1k()
        {
            BuyProductID(kProductID_Donate1k);
        }

        public void Buy_Donate_5k()
        {
            BuyProductID(kProductID_Donate5k);
        }
        public void Buy_Donate_9k()
        {
            BuyProductID(kProductID_Donate9k);
        }

        public void BuyNonConsumable()
        {
            BuyProductID(kProductIDNonConsumable);
        }
        
        public void BuySubscription()
        {
            BuyProductID(kProductIDSubscription);
        }
        
        
        /// <summary>
        /// Shared by every Buy method; on any failure it only logs, so the caller gets no result.
        /// </summary>
        void BuyProductID(string productId)
        {
            if (IsInitialized())
            {                
                Product product = m_StoreController.products.WithID(productId);
                
                // WithID gives no product for an ID that InitializePurchasing did not register,
                // which lands in the else branch.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));                    
                    // The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        
        
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }
            
            // Only iPhone and macOS players try a restore; every other platform logs and returns.
            if (Application.platform == RuntimePlatform.IPhonePlayer || 
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions(so);
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }
        

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");            
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }
        
        
        /// <summary>
        /// After a failure the static fields stay null, so every later buy or restore call logs
        /// "Not initialized" until a newly started Purchaser tries again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
        
        
        /// <summary>
        /// Matches the purchased generic ID against the registered IDs with ordinal, case-sensitive
        /// comparison.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Donate1k, StringComparison.Ordinal))
            {
                // All three donation tiers get the same UI response; the amount is not recorded
                // here.
                mm.obj_donation.SetActive(false);
                mm.obj_thanks.SetActive(true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Donate5k, StringComparison.Ordinal))
            {
                mm.obj_donation.SetActive(false);
                mm.obj_thanks.SetActive(true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductID_Donate9k, StringComparison.Ordinal))
            {
                mm.obj_donation.SetActive(false);
                mm.obj_thanks.SetActive(true);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }
            
            // Complete is returned for every product, unrecognized ones included, which tells the
            // store the transaction is finished.
            return PurchaseProcessingResult.Complete;
        }
        
        
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Logs the platform's storeSpecificId rather than the generic ID used elsewhere in
            // this class.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }
    }
}
