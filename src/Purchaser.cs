using EasyMobile;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

/// <summary>
/// Singleton Purchaser and IStoreListener. The instance is set in Awake and cleared in OnDestroy.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private static Purchaser instance;// Singleton.
    /// <summary>
    /// These references are static, so they outlive the instance. A Purchaser created after a scene
    /// reload reuses them, and Start skips initialization.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    private Button removeAdsButton;

    public static Purchaser Instance
    {
        get
        {
            return instance;
        }
    }

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)
    public const string REMOVE_ADS = "remove_ads_spider";
    public const string DIAMOND_40 = "40_0.99";
    public const string DIAMOND_100 = "100_1.99";
    public const string DIAMOND_200 = "200_2.99";
    public const string DIAMOND_500 = "500_5.99";

    /// <summary>
    /// This class invokes the callback only from OnPurchaseFailed, with amount 0 and false.
    /// </summary>
    public Action<string, int, bool> PurchaseCallback;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(REMOVE_ADS, ProductType.NonConsumable, new IDs
        {
            { REMOVE_ADS, GooglePlay.Name },
            { REMOVE_ADS, AppleAppStore.Name },
        });

        // Consumable packs can be bought repeatedly. Diamonds are granted in ProcessPurchase, not
        // here.
        builder.AddProduct(DIAMOND_40, ProductType.Consumable, new IDs
        {
            { DIAMOND_40, GooglePlay.Name },
            { DIAMOND_40, AppleAppStore.Name },
        });

        builder.AddProduct(DIAMOND_100, ProductType.Consumable, new IDs
        {
            { DIAMOND_100, GooglePlay.Name },
            { DIAMOND_100, AppleAppStore.Name },
        });

        builder.AddProduct(DIAMOND_200, ProductType.Consumable, new IDs
        {
            { DIAMOND_200, GooglePlay.Name },
            { DIAMOND_200, AppleAppStore.Name },
        });

        builder.AddProduct(DIAMOND_500, ProductType.Consumable, new IDs
        {
            { DIAMOND_500, GooglePlay.Name },
            { DIAMOND_500, AppleAppStore.Name },
        });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        BuyProductID(REMOVE_ADS);
    }

    // type is gem id
    public void BuyDiamond(int type)
    {
        // Type values 0 to 3 select the 40, 100, 200 and 500 packs in order. Any other value
        // starts no purchase.
        switch (type)
        {
            case 0:// 40
                BuyProductID(DIAMOND_40);
                break;
            case 1://100
                BuyProductID(DIAMOND_100);
                break;
            case 2:
                BuyProductID(DIAMOND_200);
                break;
            case 3:
                BuyProductID(DIAMOND_500);
                break;
        }
    }

    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        // On every initialization, an existing remove-ads receipt is validated and, if accepted,
        // ad removal is applied again.
        var removeAdsProduct = m_StoreController.products.WithID(REMOVE_ADS);
        if (removeAdsProduct.hasReceipt)
        {
            Debug.Log("Has receipt");
            // CrossPlatformValidator checks the receipt locally against the tangle data and
            // Application.identifier. It throws IAPSecurityException when the receipt is rejected.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
            Application.identifier);
            try
            {
                var result = validator.Validate(removeAdsProduct.receipt);
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    // Product ids are matched with ordinal comparison, so they must equal the
                    // constants exactly.
                    if (String.Equals(productReceipt.productID, REMOVE_ADS, StringComparison.Ordinal))
                    {
                        // Remove ads
                        OnRemoveAds();
                        break;
                    }
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
            }
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants follow each product id in the validated receipt. When validation throws, nothing is
    /// granted.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true;
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
        Application.identifier);

        // Prepare the purchase with the payment system. Return validation state if using CrossChannel receipt verification.
        try
        {
            var result = validator.Validate(args.purchasedProduct.receipt);

            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);

                if (String.Equals(productReceipt.productID, REMOVE_ADS, StringComparison.Ordinal))
                {
                    Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productReceipt.productID));
                    // Remove ads
                    OnRemoveAds();
                }
                else if (String.Equals(productReceipt.productID, DIAMOND_40, StringComparison.Ordinal))
                {
                    AddDiamond(40);
                }
                else if (String.Equals(productReceipt.productID, DIAMOND_100, StringComparison.Ordinal))
                {
                    AddDiamond(100);
                }
                else if (String.Equals(productReceipt.productID, DIAMOND_200, StringComparison.Ordinal))
                {
                    AddDiamond(200);
                }
                else if (String.Equals(productReceipt.productID, DIAMOND_500, StringComparison.Ordinal))
                {
                    // Besides diamonds, the 500 pack also removes ads.
                    AddDiamond(500);
                    OnRemoveAds();
                }
                // Or ... an unknown product has been purchased by this user.
                else
                {
                    Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // Complete is returned on both paths, so the store finishes the transaction and does not
        // deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    void OnRemoveAds()
    {
        // Both the receipt check in OnInitialized and ProcessPurchase call this. The stored flag
        // makes repeat calls do nothing.
        if (AppUtils.IsRemoveAds())
            return;
        AppUtils.RemoveAds();
        AdmobHandler.Instance.DestroyBanner();
        if (removeAdsButton == null)
        {
            // The button is found lazily by tag because Purchaser holds no scene reference to it.
            // The result is cached.
            removeAdsButton = GameObject.FindGameObjectWithTag("RemoveAds").GetComponent<Button>();
        }
        if (removeAdsButton != null)
            removeAdsButton.gameObject.SetActive(false);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // Listeners receive the store-specific id, 0 and false.
        if (PurchaseCallback != null)
            PurchaseCallback.Invoke(product.definition.storeSpecificId, 0, false);
    }

    void AddDiamond(int diamond)
    {
        // Adds to the stored balance, saves, and reports the new total as the "Diamond" score.
        var d = PlayerPrefs.GetInt("Diamond", 0) + diamond;
        PlayerPrefs.SetInt("Diamond", d);
        PlayerPrefs.Save();
        GameServiceManager.ReportScore(d, "Diamond");
    }
}
