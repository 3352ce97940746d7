using UnityEngine;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;

/// <summary>
/// Wraps Amazon IAP v2 for the single SKU in skuID; every request is asynchronous and its result
/// arrives in the matching listener.
/// </summary>
public class AmazonIAPWrapper : MonoBehaviour {

	// handle to this class to call non-static methods
	public static AmazonIAPWrapper instance;

	private string skuID = "buyGame";
	private IAmazonIapV2 iapService;
	private RequestOutput response;
	
	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		iapService = AmazonIapV2Impl.Instance;
		
		// Listeners are added only here, once. OnDisable removes them and OnEnable does not add
		// them back.
		iapService.AddGetUserDataResponseListener(GetUserDataResponseEvent);
		iapService.AddPurchaseResponseListener(PurchaseResponseEvent);
		iapService.AddGetProductDataResponseListener(GetProductDataResponseEvent);
		iapService.AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEvent);
	}

	void OnEnable(){
	}

	/**
	 * Method to perform any clean up when this object is destroyed. In this case, clean up 
	 * the event handlers.
	 */
	void OnDisable(){
		iapService.RemoveGetUserDataResponseListener( GetUserDataResponseEvent );
		iapService.RemovePurchaseResponseListener( PurchaseResponseEvent );
		iapService.RemoveGetProductDataResponseListener( GetProductDataResponseEvent );
		iapService.RemoveGetPurchaseUpdatesResponseListener( GetPurchaseUpdatesResponseEvent );
	}

	public void GetUserData()
	{
		// The returned RequestId matches the RequestId carried by the response that later reaches
		// the listener.
		response = iapService.GetUserData();
		string requestId = response.RequestId;
	}

	public void Purchase() {
		//Create the SkuInput to pass through to the Game Connector
		SkuInput input = new SkuInput();
		input.Sku = skuID;
		
		//Perform the call
		response = iapService.Purchase(input);
		//Check that the request ID and note the callback is asyc and any update to UI should 
		//occur in the associated callback.
		string requestId = response.RequestId;
	}

	public void GetProductData(){
		SkusInput input = new SkusInput();
		List<string> mySku = new List<string>();
		// Product data is requested for the one SKU only.
		mySku.Add( skuID );
		input.Skus = mySku;
		response = iapService.GetProductData(input);
		string requestId = response.RequestId;
	}

	public void GetPurchaseUpdates() {
		ResetInput input = new ResetInput();
		//We want all purchases so lets set Reset to TRUE.
		//Repeated calls to GetPurchaseUpdates should be done with Reset to FALSE to avoid
		// re receiving previously purchased SKUs.
		input.Reset = true;
		//Perform the call
		response = iapService.GetPurchaseUpdates(input);
		//Check that the request ID and note the callback is asyc and any update to UI should 
		//occur in the associated callback.
		string requestId = response.RequestId;
	}

	public void NotifyFulfillment(){
		NotifyFulfillmentInput input = new NotifyFulfillmentInput();
		input.ReceiptId = "receiptID"; //This would be the receipt for the purchased product.
		input.FulfillmentResult = "FULFILLED";
		iapService.NotifyFulfillment(input);
	}

	private void GetUserDataResponseEvent(GetUserDataResponse args){
		
		//Extract the information from the args
		string requestId = args.RequestId;
		string name = args.AmazonUserData.UserId;
		string marketplace = args.AmazonUserData.Marketplace;
		string status = args.Status;
		
		Debug.LogError ("GetUserDataResponseEvent called. Status = " + status);
	}
	
	private void PurchaseResponseEvent(PurchaseResponse args){
		
		//Extract the information from the args
		string requestId = args.RequestId;
		string userId = args.AmazonUserData.UserId;
		string marketplace = args.AmazonUserData.Marketplace;
		string receiptId = args.PurchaseReceipt.ReceiptId;
		long resultCancelDate = args.PurchaseReceipt.CancelDate;
		long resultPurchaseDate = args.PurchaseReceipt.PurchaseDate;
		string resultSku = args.PurchaseReceipt.Sku;
		string resultProductType = args.PurchaseReceipt.ProductType;
		string status = args.Status;
		string purchaseUrl = args.ToJson();
		
		Debug.LogError ("PurchaseResponseEvent called. Status = " + status);
		// Only the exact status string SUCCESSFUL unlocks the game; every other status is ignored.
		if (status == "SUCCESSFUL") {
			MonetizationManager.instance.BuyGameSuccessful();
		}
	}
	
	private void GetProductDataResponseEvent(GetProductDataResponse args){
		
		//Extract the information from the args
		string requestId = args.RequestId;
		Dictionary<string, ProductData> resultProductDataMap = args.ProductDataMap;
		List<string> unavailableSkus = args.UnavailableSkus;
		string status = args.Status;
		// The map may be null or may not contain the SKU, so its fields are read only when the
		// entry exists.
		if (resultProductDataMap != null && resultProductDataMap.ContainsKey(skuID)) {
			string resultSku = resultProductDataMap[skuID].Sku;
			string resultProductType = resultProductDataMap[skuID].ProductType;
			string resultPrice = resultProductDataMap[skuID].Price;
			string resultTitle = resultProductDataMap[skuID].Title;
			string resultDescription = resultProductDataMap[skuID].Description;
			string resultSmallIconUrl = resultProductDataMap[skuID].SmallIconUrl;
		}
		
		Debug.LogError ("GetProductDataResponseEvent called. Status = " + status);
	}
	
	private void GetPurchaseUpdatesResponseEvent(GetPurchaseUpdatesResponse args){
		
		string requestId = args.RequestId;
		string userId = args.AmazonUserData.UserId;
		string marketplace = args.AmazonUserData.Marketplace;
		List<PurchaseReceipt> receipts = args.Receipts;
		string status = args.Status;
		bool hasMore = args.HasMore;
		Debug.LogError ("GetPurchaseUpdatesResponseEvent called. Status = " + status);
		// Only the first receipt is inspected; further receipts and pages flagged by hasMore are
		// not read.
		if (receipts != null && receipts.Count > 0) {
			string receiptID = receipts [0].ReceiptId;
			long cancelDate = receipts [0].CancelDate;
			long purchaseDate = receipts [0].PurchaseDate;
			string sku = receipts [0].Sku;
			string productType = receipts [0].ProductType;
		}
	}
}
