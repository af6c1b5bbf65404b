using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store's listener. Declares the one product, the non-consumable "remove_ads", and hands
/// each purchase the store reports (a new one, or an owned one restored at start) to GameManager.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public const string REMOVE_ADS_PRODUCT_ID = "remove_ads";

    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(REMOVE_ADS_PRODUCT_ID, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        if (Delegates.Instance.IAPLoadedListeners != null)
        {
            Delegates.Instance.IAPLoadedListeners();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing failed to initialize: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // The only product removes ads.
        GameManager.Instance.SetPurchased(args.purchasedProduct.definition.id);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase failed: " + failureReason);
    }
}
