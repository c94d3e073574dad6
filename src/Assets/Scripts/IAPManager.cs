/*
 * Wraps Unity IAP for consumable products. InitializePurchasing registers the given ids and starts
 * store set-up with this component as listener, and OnInitialized stores the controller that
 * LoadProduct and PurchaseProduct need. Until then both return early. A completed purchase arrives
 * in ProcessPurchase, which passes the product id to the Game component on the same GameObject.
 */
using UnityEngine;
using UnityEngine.Purchasing;

// The store listener of Unity IAP: consumable gem packs; a completed purchase goes to Game.ResultBuyItem.
public class IAPManager : MonoBehaviour, IStoreListener
{
	private IStoreController storeController;

	public void InitializePurchasing(string[] productIds) {
		// Once a controller has been stored, further calls change nothing, so the product list
		// registered first is the one kept.
		if (storeController != null) {
			return;
		}
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string productId in productIds) {
			builder.AddProduct(productId, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	// null where the store gives no product or no price
	public Product LoadProduct(string productId) {
		if (storeController == null) {
			return null;
		}
		Product product = storeController.products.WithID(productId);
		if (product == null || string.IsNullOrEmpty(product.metadata.localizedPriceString)) {
			return null;
		}
		return product;
	}

	public void PurchaseProduct(string productId) {
		if (storeController == null) {
			Debug.Log("IAP not initialized");
			return;
		}
		Product product = storeController.products.WithID(productId);
		if (product != null && product.availableToPurchase) {
			Debug.Log("IAP purchase: " + productId);
			storeController.InitiatePurchase(product);
		}
		else {
			Debug.Log("IAP not available: " + productId);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		Debug.Log("IAP initialized");
		storeController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("IAP init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		gameObject.GetComponent<Game>().ResultBuyItem(args.purchasedProduct.definition.id);
		// Complete tells Unity IAP that the consumable has been granted, so the purchase is not
		// delivered to ProcessPurchase again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		Debug.Log("IAP failed: " + product.definition.id + ", " + failureReason);
	}
}
