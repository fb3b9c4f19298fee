/*
 * Registers every product id from the data table with the Android billing manager, subscribes to
 * its purchase, consume and setup events, and then loads the store. Once setup succeeds, it
 * fetches product details and consumes any purchases still owned. buyItem stores the caller's
 * callback, sets the static in-flight flag, shows a loading HUD and starts the purchase. A
 * successful purchase is consumed, and the successful consume closes the HUD and passes a Purchase
 * to the callback. CloseLoadingHUD is the one place that clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorvoroIAPManager : MonoBehaviour
{
	/// <summary>
	/// Starts as an empty lambda so it can be invoked without a null check. buyItem overwrites it
	/// instead of adding to it, so only the latest caller is notified.
	/// </summary>
	public event System.Action<Purchase> OnBuyItemComplete = (Purchase a) => {};

	public static GameObject LoadingPrefabs;
	private static bool _isInited = false;
	/// <summary>
	/// This flag is static, so it is shared across instances. While it is set, buyItem ignores new
	/// requests.
	/// </summary>
	private static bool _processingPayment = false;
	public string base64EncodedPublicKey;
	public string AppleId;
	public static LorvoroIAPManager instance = null;

	void Awake() 
	{
		instance = this;
		Init();
	}
	
	public void Init()
	{
		foreach(KeyValuePair<UInt16, InAppPurchaseData> data in DataTableManager.Instance._inAppPurchaseDatas)
		{
			AddProduct(data.Value.product_id);
		}

		AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnProductPurchased);
		AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumed);	
		AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnected);
		
		AndroidNativeSettings.Instance.base64EncodedPublicKey = base64EncodedPublicKey;
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	public void AddProduct(string ProductId)
	{
		AndroidInAppPurchaseManager.instance.addProduct(ProductId);
	}

	private void LoadStore()
	{
		_processingPayment = true;
		ShowLoadingHUD ();
	}

	public void buyItem(string ProductId, System.Action<Purchase> callback)
	{
		// A request made while another is pending is dropped, and its callback never runs.
		if(_processingPayment == true) {return;}
		
		OnBuyItemComplete = callback;
		_processingPayment = true;
		ShowLoadingHUD ();
		AndroidInAppPurchaseManager.instance.purchase(ProductId);
	}

	private void OnBillingConnected(CEvent e)
	{
		Debug.Log("OnBillingConnected");
		
		BillingResult result = e.data as BillingResult;
		
		// The handler detaches itself here, so it reacts to only the first setup result.
		AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);
		
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.addEventListener ("on_retrieve_produc_finished", OnRetrieveProductsFinised);
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}
	}

	private void OnRetrieveProductsFinised(CEvent e) {
		Debug.Log("OnRetrieveProductsFinised");
		
		BillingResult result = e.data as BillingResult;

		AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetrieveProductsFinised);
		
		
		if(result.isSuccess) {
			// Each consume here later raises on_product_consumed, which invokes whatever callback
			// is stored at that moment.
			foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.instance.inventory.purchases) {
				AndroidInAppPurchaseManager.instance.consume(purchase.SKU);
			}

			CloseLoadingHUD();
			_isInited = true;
		}
	}

	private void OnProductPurchased(CEvent e) {		
		Debug.Log("OnProductPurchased");
		
		BillingResult result = e.data as BillingResult;
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
		} else {
			CloseLoadingHUD ();

			// 영수증을 가지고있을때이므로 소비시켜준다. 그래서 보상해준다.
			if(result.response == 7)
			{
				AndroidInAppPurchaseManager.instance.consume(result.purchase.SKU);
			}

			
		}
	}

	private void OnProductConsumed(CEvent e) {	
		Debug.Log("OnProductConsumed");
		
		BillingResult result = e.data as BillingResult;
		
		if(result.isSuccess) {
			
			CloseLoadingHUD ();
			Purchase myStruct = new Purchase(result.purchase);
			// The callback fires once and is then reset to a no-op, so a later consume does not
			// call it again.
			OnBuyItemComplete(myStruct);
			OnBuyItemComplete = (Purchase a) => {};
		}
	}
	
	private void OnTransactionComplete(IOSStoreKitResponse response) {		

		Debug.Log("OnTransactionComplete: " + response.productIdentifier);
		Debug.Log("OnTransactionComplete: state: " + response.state);

		CloseLoadingHUD ();
		
		switch(response.state) {
			case InAppPurchaseState.Purchased:
			// Only the Purchased state notifies the caller; the other states just close the HUD
			// above.
			Purchase myStruct = new Purchase(response);
			OnBuyItemComplete(myStruct);
			OnBuyItemComplete = (Purchase a) => {};
				break;

			case InAppPurchaseState.Restored:
				break;

			case InAppPurchaseState.Deferred:
				break;

			case InAppPurchaseState.Failed:
				break;
		}
	}

	private void OnRestoreTransactionFailed() {
		CloseLoadingHUD ();
	}
	
	private void OnVerificationResponse(CEvent e) {
		IOSStoreKitVerificationResponse response = e.data as IOSStoreKitVerificationResponse;
	}
	
	
	private void OnStoreKitInitComplete(ISN_Result result) {
		CloseLoadingHUD ();
	}

	private void ShowLoadingHUD()
	{
		GameObject LoadingHUD = (GameObject)Resources.Load ("Prefabs/Common/LoadingHUD", typeof(GameObject));
		if (LoadingHUD != null) 
		{
			// LoadingPrefabs is static, so at most one HUD exists, parented under this object at
			// zero offset and unit scale.
			if( LoadingPrefabs == null )
			{
				LoadingPrefabs = Instantiate(LoadingHUD) as GameObject;
				LoadingPrefabs.transform.parent = transform;
				LoadingPrefabs.transform.localPosition = Vector3.zero;
				LoadingPrefabs.transform.localScale = Vector3.one;
			}
			LoadingHUD = null;
			Resources.UnloadUnusedAssets ();
			System.GC.Collect();
		}
	}

	private void CloseLoadingHUD()
	{
		// Every path that closes the HUD also re-enables buyItem.
		_processingPayment = false;
		Destroy(LoadingPrefabs);
	}
}
