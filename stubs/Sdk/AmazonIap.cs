// Stand-in for the Amazon In-App Purchasing v2 SDK: each request gets a fresh RequestId and its answer
// goes to every registered listener. Unpaid: a purchase fails unless a test sets testPaid.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace com.amazon.device.iap.cpt {

	public interface IAmazonIapV2 {
		RequestOutput GetUserData();
		RequestOutput Purchase(SkuInput input);
		RequestOutput GetProductData(SkusInput input);
		RequestOutput GetPurchaseUpdates(ResetInput input);
		void NotifyFulfillment(NotifyFulfillmentInput input);

		void AddGetUserDataResponseListener(Action<GetUserDataResponse> listener);
		void RemoveGetUserDataResponseListener(Action<GetUserDataResponse> listener);
		void AddPurchaseResponseListener(Action<PurchaseResponse> listener);
		void RemovePurchaseResponseListener(Action<PurchaseResponse> listener);
		void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener);
		void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener);
		void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener);
		void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener);
	}

	public class AmazonIapV2Impl : IAmazonIapV2 {

		// Set only by a test: when true a purchase succeeds.
		public static bool testPaid = false;

		public static readonly AmazonIapV2Impl Instance = new AmazonIapV2Impl();

		// Fulfillment notices received, in order.
		public readonly List<NotifyFulfillmentInput> Fulfillments = new List<NotifyFulfillmentInput>();

		readonly AmazonUserData user = new AmazonUserData { UserId = "local-user", Marketplace = "US" };

		Action<GetUserDataResponse> userDataListeners;
		Action<PurchaseResponse> purchaseListeners;
		Action<GetProductDataResponse> productDataListeners;
		Action<GetPurchaseUpdatesResponse> purchaseUpdatesListeners;

		public void AddGetUserDataResponseListener(Action<GetUserDataResponse> listener) { userDataListeners += listener; }
		public void RemoveGetUserDataResponseListener(Action<GetUserDataResponse> listener) { userDataListeners -= listener; }
		public void AddPurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners += listener; }
		public void RemovePurchaseResponseListener(Action<PurchaseResponse> listener) { purchaseListeners -= listener; }
		public void AddGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners += listener; }
		public void RemoveGetProductDataResponseListener(Action<GetProductDataResponse> listener) { productDataListeners -= listener; }
		public void AddGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener) { purchaseUpdatesListeners += listener; }
		public void RemoveGetPurchaseUpdatesResponseListener(Action<GetPurchaseUpdatesResponse> listener) { purchaseUpdatesListeners -= listener; }

		public RequestOutput GetUserData() {
			RequestOutput output = NewRequest();
			GetUserDataResponse answer = new GetUserDataResponse {
				RequestId = output.RequestId, AmazonUserData = user, Status = "SUCCESSFUL"
			};
			if (userDataListeners != null) userDataListeners(answer);
			return output;
		}

		public RequestOutput Purchase(SkuInput input) {
			RequestOutput output = NewRequest();
			PurchaseReceipt receipt = new PurchaseReceipt { Sku = input.Sku };
			string status = "FAILED";
			if (testPaid) {
				status = "SUCCESSFUL";
				receipt.ReceiptId = Guid.NewGuid().ToString();
				receipt.ProductType = "ENTITLED";
				receipt.PurchaseDate = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			}
			PurchaseResponse answer = new PurchaseResponse {
				RequestId = output.RequestId, AmazonUserData = user, PurchaseReceipt = receipt, Status = status
			};
			if (purchaseListeners != null) purchaseListeners(answer);
			return output;
		}

		public RequestOutput GetProductData(SkusInput input) {
			RequestOutput output = NewRequest();
			GetProductDataResponse answer = new GetProductDataResponse {
				RequestId = output.RequestId,
				ProductDataMap = new Dictionary<string, ProductData>(),
				UnavailableSkus = new List<string>(input.Skus),
				Status = "SUCCESSFUL"
			};
			if (productDataListeners != null) productDataListeners(answer);
			return output;
		}

		public RequestOutput GetPurchaseUpdates(ResetInput input) {
			RequestOutput output = NewRequest();
			GetPurchaseUpdatesResponse answer = new GetPurchaseUpdatesResponse {
				RequestId = output.RequestId, AmazonUserData = user,
				Receipts = new List<PurchaseReceipt>(), Status = "SUCCESSFUL", HasMore = false
			};
			if (purchaseUpdatesListeners != null) purchaseUpdatesListeners(answer);
			return output;
		}

		public void NotifyFulfillment(NotifyFulfillmentInput input) {
			Fulfillments.Add(input);
			Debug.Log("Amazon IAP fulfillment of receipt " + input.ReceiptId + ": " + input.FulfillmentResult);
		}

		static RequestOutput NewRequest() {
			return new RequestOutput { RequestId = Guid.NewGuid().ToString() };
		}
	}

	public class RequestOutput { public string RequestId { get; set; } }
	public class SkuInput { public string Sku { get; set; } }
	public class SkusInput { public List<string> Skus { get; set; } }
	public class ResetInput { public bool Reset { get; set; } }

	public class NotifyFulfillmentInput {
		public string ReceiptId { get; set; }
		public string FulfillmentResult { get; set; }
	}

	public class AmazonUserData {
		public string UserId { get; set; }
		public string Marketplace { get; set; }
	}

	public class PurchaseReceipt {
		public string ReceiptId { get; set; }
		public long CancelDate { get; set; }
		public long PurchaseDate { get; set; }
		public string Sku { get; set; }
		public string ProductType { get; set; }
	}

	public class ProductData {
		public string Sku { get; set; }
		public string ProductType { get; set; }
		public string Price { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string SmallIconUrl { get; set; }
	}

	public class GetUserDataResponse {
		public string RequestId { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public string Status { get; set; }
	}

	public class PurchaseResponse {
		public string RequestId { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public PurchaseReceipt PurchaseReceipt { get; set; }
		public string Status { get; set; }

		public string ToJson() {
			return JsonSerializer.Serialize(this);
		}
	}

	public class GetProductDataResponse {
		public string RequestId { get; set; }
		public Dictionary<string, ProductData> ProductDataMap { get; set; }
		public List<string> UnavailableSkus { get; set; }
		public string Status { get; set; }
	}

	public class GetPurchaseUpdatesResponse {
		public string RequestId { get; set; }
		public AmazonUserData AmazonUserData { get; set; }
		public List<PurchaseReceipt> Receipts { get; set; }
		public string Status { get; set; }
		public bool HasMore { get; set; }
	}
}
