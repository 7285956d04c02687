using UnityEngine;
using UnityEngine.Purchasing;

// In-app purchases through the store (iOS). A purchase only counts once the store reports it paid; the receipt then goes to the server.
public class Purchaser : IStoreListener
{
	IStoreController controller;

	// Registers every active product of Vars.products under its store id, e.g. grup "vip" id 10 as "vip_10_0".
	public Purchaser()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		var products = Vars.Instance.products;
		for (int i = 0; products != null && i < products.Count; i++)
			if (products[i]["status"] == "1")
				builder.AddProduct(products[i]["grup"].Value + "_" + products[i]["id"].Value + "_0", ProductType.Consumable);
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProductID(string productId)
	{
		Product p = controller == null ? null : controller.products.WithID(productId);
		if (p == null || !p.availableToPurchase) {
			Debug.Log("BuyProductID: not available " + productId);
			PopupManager.closeLoading();
			return;
		}
		Vars.Instance.buyProductClicked = true;
		controller.InitiatePurchase(p);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		Vars.Instance.StoreProducts = controller.products;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Product p = e.purchasedProduct;
		Utils.buySuccess(new Purchase_sfs {
			version = Utils.getVersion(),
			productId = int.Parse(p.definition.id.Split('_')[1]),
			request_id = p.transactionID,
			o = p.receipt
		});
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product p, PurchaseFailureReason reason)
	{
		Debug.Log("purchase failed: " + p.definition.id + " " + reason);
		PopupManager.closeLoading();
	}
}
