/*
 * Wraps Unity IAP for one non-consumable premium bundle. The store controller and extension
 * provider are static and are set only by the OnInitialized callback. Every static query or
 * purchase call checks both before touching the store, and returns false, null or nothing when
 * either is missing. A completed purchase grants bonus crystals for the bundle, reports the
 * transaction to analytics and raises OnPurchaseEnded with true; a failed purchase raises the same
 * event with false.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
    public static readonly string productIdPremiumBundle = "com.solralia.polyandthemarblemaze.premiumbundle";

    /// <summary>
    /// These fields are static, so a later instance sees an existing store, and Start initializes
    /// only while the controller is still null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static Action<bool> OnRestorePurchases;

    // callback(productId, purchaseStatus)
    public static event Action<string, bool> OnPurchaseEnded;

    void Start()
    {
        if (m_StoreController == null) { InitializePurchasing(); }
    }

    private static bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void InitializePurchasing()
    {
        if (IsInitialized()) return;

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);

        // The bundle is registered under one shared ID and mapped to store-specific IDs for the
        // Windows store and for Google Play.
        builder.AddProduct(productIdPremiumBundle, ProductType.NonConsumable, new IDs
        {
            { "com.solralia.polyandthemarblemaze.premiumbundle", WinRT.Name },
            { "com.solralia.polyball.premiumbundle", GooglePlay.Name }
        });

        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(
            "YOUR_GOOGLE_PLAY_PUBLIC_KEY"
        );

        // Initialization runs asynchronously and ends in OnInitialized or OnInitializeFailed on
        // this instance.
        UnityPurchasing.Initialize(this, builder);
    }

    public static bool IsProductPurchasable(string productId)
    {
        if (!IsInitialized()) return false;

        try
        {
            // A product that WithID cannot find, or any exception from the store, makes this
            // return false.
            var product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                // Consumable items can always be recharged.
                if (product.definition.type == ProductType.Consumable) { return true; }

                // Non Consumable items can be recharged only if product hasn't a receipt.
                return !product.hasReceipt;
            }
            else { return false; }
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static ProductMetadata GetProductMetadata(string productId)
    {
        if (!IsInitialized()) return null;

        try
        {
            // Retrieve product without receipt validation
            return m_StoreController.products.WithID(productId).metadata;
        }
        catch (Exception)
        {
            // A missing product makes the metadata access throw, which is caught here, so callers
            // get null.
            return null;
        }
    }

    public static void BuyProduct(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                var product = m_StoreController.products.WithID(productId);

                // Unavailable products and an uninitialized store are dropped without notice. The
                // result of a purchase that does start arrives later through ProcessPurchase or
                // OnPurchaseFailed.
                if (product != null && product.availableToPurchase) {
                    m_StoreController.InitiatePurchase(product); }
                else {  }
            }
            else { }
        }
        catch (Exception)
        {
        }
    }

    public static void RestorePurchases()
    {
        if (!IsInitialized()) return;

        // Restoring is attempted only on Apple platforms, and its result is ignored.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            var appleExtension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            appleExtension.RestoreTransactions((result) => { });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (OnPurchaseEnded != null) {
            OnPurchaseEnded(product.definition.id, false); }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string productId = args.purchasedProduct.definition.id;

        if (productId == productIdPremiumBundle)
        {
            // The premium bundle grants 100 bonus crystals each time the store delivers it.
            GameManager.AddBonusCrystals(100);
        }

        ProductMetadata mentdata = args.purchasedProduct.metadata;
        AnalyticsManager.SendTransactionData(productId, mentdata.localizedPrice, mentdata.isoCurrencyCode, null, null);

        // Dispatch purchase end event
        if (OnPurchaseEnded != null) {
            OnPurchaseEnded(productId, true); }

        // Complete tells the store the purchase has been handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }
}
