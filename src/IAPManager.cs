using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP listener and singleton. The store references are static, so initialization happens at
/// most once per process, whichever instance triggers it.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener {
    public static IAPManager instance = null;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public const string pNoAds = "no_ads";
    public const string pNoAdsAppStore = "app_no_ads";//apple store
    public const string pNoAdsGooglePlay = "gp_no_ads";//gp

    public const string pDiamonds500 = "500diamonds";
    public const string pDiamonds500AppStore = "com.adventure.stickmanhero.arche.diamonds500";
    public const string pDiamonds500GooglePlay = "com.adventure.stickmanhero.arche.diamonds500";

    public const string pDiamonds1000 = "1000diamonds";
    public const string pDiamonds1000AppStore = "com.adventure.stickmanhero.arche.diamonds1000";
    public const string pDiamonds1000GooglePlay = "com.adventure.stickmanhero.arche.diamonds1000";

    public bool isPurchaseNoAds = false;


    private void Awake() {
        if (instance == null) {
            Debug.Log("IAPManager init");
            instance = this;
            DontDestroyOnLoad(gameObject);

            InitPurchases();
            

        } else {
            Debug.Log("IAPManager already init");
        }
    }

    private void InitPurchases() {
        Debug.Log("IAPManager InitPurchases");

        // The no-ads flag is restored from PlayerPrefs before the store is contacted, so ads stay
        // suppressed while initialization is pending or if it fails.
        if (PlayerPrefs.GetInt("PurchaseNoAds", 0) == 1) {
            isPurchaseNoAds = true;
        }

        // Skipped when an earlier instance already received a controller, since the reference is
        // static.
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }




    public void InitializePurchasing() {
        if (IsInitialized()) {
            return;
        }

        // Each product is registered under a generic id with a per-store id for Apple and Google
        // Play. Lookups in BuyProductID and the checks in ProcessPurchase use the generic id, for
        // example "500diamonds".
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // NonConsumable means the store keeps ownership, so a restore can deliver it again through
        // ProcessPurchase. The diamond packs are consumables and are not restored.
        builder.AddProduct(pNoAds, ProductType.NonConsumable, new IDs() {
            { pNoAdsAppStore, AppleAppStore.Name },
            { pNoAdsGooglePlay, GooglePlay.Name },
        });


        builder.AddProduct(pDiamonds500, ProductType.Consumable, new IDs() {
            { pDiamonds500AppStore, AppleAppStore.Name },
            { pDiamonds500GooglePlay, GooglePlay.Name },
        });

        builder.AddProduct(pDiamonds1000, ProductType.Consumable, new IDs() {
            { pDiamonds1000AppStore, AppleAppStore.Name },
            { pDiamonds1000GooglePlay, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }



    /// <summary>
    /// Both references are set together in OnInitialized. Until then, purchase and restore calls
    /// only log and return.
    /// </summary>
    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }



    /// <summary>
    /// The whole body is wrapped in try/catch, so a failing store call is logged and never reaches
    /// the caller.
    /// </summary>
    public void BuyProductID(string productId) {
        try {
            // If Purchasing has been initialized ...
            if (IsInitialized()) {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        } catch (System.Exception e) {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Restored non-consumables arrive through ProcessPurchase, which sets the no-ads flag and
    /// PlayerPrefs again.
    /// </summary>
    public void RestorePurchases() {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }







    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: Completed!");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // IsInitialized becomes true only once both fields are assigned here.
        m_StoreExtensionProvider = extensions;
        

    }


    public void OnInitializeFailed(InitializationFailureReason error) {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Product ids are compared ordinally against the generic ids. Complete is returned for every
    /// product, including unknown ones, so the store finishes the transaction immediately and any
    /// grant must happen before the return.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        if (string.Equals(args.purchasedProduct.definition.id, pNoAds, System.StringComparison.Ordinal)) {
            isPurchaseNoAds = true;
            // Persisted so that InitPurchases reads the flag back on the next launch.
            PlayerPrefs.SetInt("PurchaseNoAds", 1);

            // Assumes AdmobManager.instance already exists when a purchase completes.
            AdmobManager.instance.RemoveAllAds();
        } else if (string.Equals(args.purchasedProduct.definition.id, pDiamonds500, System.StringComparison.Ordinal)) {
            isPurchaseNoAds = true;
            PlayerPrefs.SetInt("PurchaseNoAds", 1);

            SkinsManager.instance.IncDiamonds(500);
        } else if (string.Equals(args.purchasedProduct.definition.id, pDiamonds1000, System.StringComparison.Ordinal)) {
            isPurchaseNoAds = true;
            PlayerPrefs.SetInt("PurchaseNoAds", 1);

            SkinsManager.instance.IncDiamonds(1000);
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }
}
