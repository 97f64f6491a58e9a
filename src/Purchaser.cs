using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

/// <summary>
/// Unity IAP listener. The store references are static, so a Purchaser created after a scene load
/// reuses a store that is already initialized.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private static Action<bool> bm;

    /// <summary>
    /// These IDs must match the product IDs configured in each store. They are also the keys that
    /// ProcessPurchase compares, so renaming one here changes both places.
    /// </summary>
    public static string money50k = "money50k";
    public static string money150k = "money150k";
    public static string money450k = "money450k";
    public static string money1m = "money1m";
    public static string coinDoubler = "x2coins";

    private static Purchaser Instance { get; set; }

    /// <summary>
    /// The IStoreListener failure callback. A failed purchase only logs; no currency is touched.
    /// </summary>
    public void OnPurchaseFailed (UnityEngine.Purchasing.Product product, PurchaseFailureReason reason) {
 
         Debug.Log("IS WORKING");
     }

    void Awake()
    {
        Instance = this;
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
        // Stops a second UnityPurchasing.Initialize call once both references are set.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(money50k, ProductType.Consumable);
        builder.AddProduct(money150k, ProductType.Consumable);
        builder.AddProduct(money450k, ProductType.Consumable);
        builder.AddProduct(money1m, ProductType.Consumable);
        // Consumables are credited on every purchase. The doubler is non-consumable, so the store
        // keeps its ownership and a restore can deliver it again through ProcessPurchase.
        builder.AddProduct(coinDoubler, ProductType.NonConsumable);

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so either both are null or both are
        // set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyMoney50k()
    {
        BuyProductID(money50k);
    }

    public void BuyMoney150k()
    {
        BuyProductID(money150k);
    }

    public void BuyMoney450k()
    {
        BuyProductID(money450k);
    }

    public void BuyMoney1m()
    {
        BuyProductID(money1m);
    }

    public void BuyCoinDoubler()
    {
        BuyProductID(coinDoubler);
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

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


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// The references stay null, so every Buy and Restore call only logs until a later Start
    /// retries setup.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called by Unity IAP for new purchases and for restored ones. Each product ID is credited by
    /// its own branch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison: the ID must match exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, money50k, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Each branch adds a fixed amount: money50k adds 50000, money1m adds 1000000.
            DataWrapper.Instance.DataContainer.AddMoney(50000);
        }
        else if (String.Equals(args.purchasedProduct.definition.id, money150k, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataWrapper.Instance.DataContainer.AddMoney(150000);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, money450k, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataWrapper.Instance.DataContainer.AddMoney(450000);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, money1m, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            DataWrapper.Instance.DataContainer.AddMoney(1000000);

        }
        else if (String.Equals(args.purchasedProduct.definition.id, coinDoubler, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Assigning true is repeatable, so delivering the doubler again leaves the same state.
            // Bought is still called each time.
            DataWrapper.Instance.DataContainer.doubleMoney = true;
            CandyUI.instance.Bought();
        }

        // Runs for every delivered product, including an ID that matched no branch above.
        CoinsController.instance.UpdateMoney();

        // Complete tells Unity IAP the purchase is finished and will not be delivered again, so
        // the credit above must already have been applied.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(global::Product product, PurchaseFailureReason failureReason)
    {
       
    }
}
