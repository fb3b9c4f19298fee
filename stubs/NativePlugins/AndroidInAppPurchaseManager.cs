// Stand-in for the Android native plug-in's Google Play billing: sets up and lists products, but every purchase ends cancelled (unpaid).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : ISN_Singleton<AndroidInAppPurchaseManager>
{
    private const int RESPONSE_OK = 0;
    private const int RESPONSE_USER_CANCELED = 1;
    private const int RESPONSE_ITEM_NOT_OWNED = 8;

    public AndroidInventory inventory = new AndroidInventory();

    private bool nextPurchasePays;

    // For tests only: the next purchase ends paid instead of cancelled. Nothing in src, example or data may call it.
    public static void TestMakeNextPurchasePay()
    {
        instance.nextPurchasePays = true;
    }

    public void addProduct(string sku)
    {
        if (inventory.GetProductDetails(sku) == null)
        {
            inventory.products.Add(new GoogleProductTemplate { SKU = sku });
        }
    }

    public void loadStore()
    {
        Debug.Log("AndroidInAppPurchaseManager: billing setup");
        dispatchNextFrame("on_billing_setup_finished", new BillingResult(RESPONSE_OK, "Setup successful"));
    }

    public void retrieveProducDetails()
    {
        Debug.Log("AndroidInAppPurchaseManager: " + inventory.products.Count + " products");
        dispatchNextFrame("on_retrieve_produc_finished", new BillingResult(RESPONSE_OK, "Products retrieved"));
    }

    public void purchase(string sku)
    {
        // No purchase screen is shown here; the outcome is set at once and reported on the next
        // frame, whereas Google Play billing answers only after the user has gone through its
        // purchase flow.
        GooglePurchaseTemplate bought = new GooglePurchaseTemplate { SKU = sku, packageName = Application.bundleIdentifier };
        if (nextPurchasePays)
        {
            nextPurchasePays = false;
            bought.state = GooglePurchaseState.PURCHASED;
            // The token is a random GUID made on the device; with Google Play billing, Google Play
            // issues the purchase token.
            bought.token = Guid.NewGuid().ToString("N");
            inventory.purchases.Add(bought);
            Debug.Log("AndroidInAppPurchaseManager: purchase " + sku + " paid");
            dispatchNextFrame("on_product_purchased", new BillingResult(RESPONSE_OK, "Purchase successful", bought));
        }
        else
        {
            bought.state = GooglePurchaseState.CANCELED;
            Debug.Log("AndroidInAppPurchaseManager: purchase " + sku + " cancelled");
            dispatchNextFrame("on_product_purchased", new BillingResult(RESPONSE_USER_CANCELED, "User cancelled", bought));
        }
    }

    public void consume(string sku)
    {
        GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == sku);
        if (owned == null)
        {
            dispatchNextFrame("on_product_consumed", new BillingResult(RESPONSE_ITEM_NOT_OWNED, "Item not owned"));
            return;
        }
        inventory.purchases.Remove(owned);
        Debug.Log("AndroidInAppPurchaseManager: consumed " + sku);
        dispatchNextFrame("on_product_consumed", new BillingResult(RESPONSE_OK, "Consumed", owned));
    }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string sku)
    {
        return products.Find(p => p.SKU == sku);
    }
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess
    {
        get { return response == 0; }
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string priceCurrencyCode = string.Empty;
    public string priceAmountMicros = "0";
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string packageName;
    public string token;
    public GooglePurchaseState state;
}
