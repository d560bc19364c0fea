/*
 * Premium purchase screen: shows the store's localized price for the premium bundle and starts its
 * purchase, then hides the buy button and leaves the screen once a purchase reports success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class CanvasPremium : CanvasBase
{
    public static readonly string Tag = "CanvasPremium";

    public Text labelPrice;
    public GameObject buttonPremium;

    // MONO

    void Start()
    {
        ProductMetadata metadata = IAPManager.GetProductMetadata(IAPManager.productIdPremiumBundle);
        if (metadata != null)
        {
            labelPrice.text = metadata.localizedPriceString;
        }
    }

    // HANDLERS

    public void OnBuyClick()
    {
        // Subscribe before buying so a result raised during BuyProduct is still caught; the
        // handler removes itself on the first result, whatever its productId.
        IAPManager.OnPurchaseEnded += IAPManager_OnPurchaseEnded;
        IAPManager.BuyProduct(IAPManager.productIdPremiumBundle);
    }

    void IAPManager_OnPurchaseEnded(string productId, bool success)
    {
        IAPManager.OnPurchaseEnded -= IAPManager_OnPurchaseEnded;

        if (success)
        {
            buttonPremium.SetActive(false);
            GoBack();
        }
    }
}
