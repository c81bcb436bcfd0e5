using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP. Product indexes: 0 subscription, 1 remove ads,
/// 2 new-player gift, 3-8 diamond packs.
/// </summary>
public class Purchaser : IStoreListener {
	static readonly string[] productIds = {
		"subscription", "remove_ads", "new_player_gift",
		"diamond_1", "diamond_2", "diamond_3", "diamond_4", "diamond_5", "diamond_6"
	};

	// Runs each time the store reports the subscription (after initialization and a subscription purchase).
	public CommonWorkFlow.Callback autoRenewingFinish;

	// The subscription receipt's info; null while the store holds no subscription receipt.
	public SubscriptionInfo receiptInfor;

	IStoreController storeController;
	Action<int> purchaseState;

	public Purchaser() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(productIds[0], ProductType.Subscription);
		builder.AddProduct(productIds[1], ProductType.NonConsumable);
		for (int i = 2; i < productIds.Length; i++) {
			builder.AddProduct(productIds[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	// state gets 1 when the product was paid, else 0.
	public void DoIapPurchase(int productIndex, Action<int> state) {
		purchaseState = state;
		storeController.InitiatePurchase(productIds[productIndex]);
	}

	public void OnInitialized(IStoreController controller) {
		storeController = controller;
		updateSubscription();
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		finishPurchase(1);
		if (e.purchasedProduct.definition.type == ProductType.Subscription) {
			updateSubscription();
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log("purchase failed: " + product.definition.id + " " + reason);
		finishPurchase(0);
	}

	void finishPurchase(int state) {
		Action<int> callback = purchaseState;
		purchaseState = null;
		callback(state);
	}

	void updateSubscription() {
		Product product = storeController.products.WithID(productIds[0]);
		receiptInfor = product.hasReceipt ? new SubscriptionManager(product, null).getSubscriptionInfo() : null;
		if (autoRenewingFinish != null) {
			autoRenewingFinish();
		}
	}
}
