/// <summary>
/// State of an App Store purchase, numbered as InAppPurchaseState.
/// </summary>
public enum IOSPurchaseState
{
    Purchased = 0,
    Failed = 1,
    Deferred = 2,
    Restored = 3,
}

/// <summary>
/// One finished store purchase, from Google Play or the App Store, in the form the shop screen
/// reads: the purchase itself and the product it bought.
/// </summary>
public class Purchase
{
    public bool isAndroid;
    public bool isIos;

    public GooglePurchaseTemplate GooglePurchase;
    public GoogleProductTemplate GoogleProduct;

    public IOSPurchaseInfo IOSPurchase;
    public IOSProductTemplate IOSProduct;

    public class IOSPurchaseInfo
    {
        public IOSPurchaseState state;
        public string receipt;
    }

    /// <summary>
    /// The product comes from the billing inventory, which lists every product added at start.
    /// </summary>
    public Purchase(GooglePurchaseTemplate purchase)
    {
        isAndroid = true;
        GooglePurchase = purchase;
        GoogleProduct = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(purchase.SKU);
    }

    /// <summary>
    /// The response names only the product id; the App Store's price list is not read here.
    /// </summary>
    public Purchase(IOSStoreKitResponse response)
    {
        isIos = true;
        IOSPurchase = new IOSPurchaseInfo();
        IOSPurchase.state = (IOSPurchaseState)response.state;
        IOSPurchase.receipt = response.receipt;
        IOSProduct = new IOSProductTemplate();
        IOSProduct.id = response.productIdentifier;
    }
}
