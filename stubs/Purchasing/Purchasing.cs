// Stand-in for Unity IAP (UnityEngine.Purchasing): products priced from stubs/Android/products.json; every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Only Consumable is declared here; Unity IAP's ProductType also has NonConsumable and
	/// Subscription.
	/// </summary>
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }
	public enum PurchaseProcessingResult { Complete }

	public class ProductDefinition
	{
		public string id;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "";
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase;
		public string transactionID, receipt;
	}

	public class ProductCollection
	{
		public Product[] all = new Product[0];
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }
	public interface IPurchasingModule { }
	public interface IExtensionProvider { }
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		/// <summary>
		/// The modules are ignored in this stub, while Unity IAP uses them to supply the store.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule module, params IPurchasingModule[] more) { return new ConfigurationBuilder(); }
		/// <summary>
		/// The product type is dropped here; Unity IAP keeps it in the product's definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id }); return this; }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var skus = StoreCatalog.Load();
			var c = new Controller(listener) { products = new ProductCollection { all = builder.products.Select(d => {
				var p = new Product { definition = d };
				JsonElement e;
				if (skus.TryGetValue(d.id, out e)) {
					p.availableToPurchase = true;
					p.metadata.localizedPriceString = e.GetProperty("price").GetString();
				}
				return p;
			}).ToArray() } };
			Debug.Log("UnityPurchasing.Initialize " + string.Join(",", builder.products.Select(d => d.id)));
			Engine.Later(() => {
				if (!c.products.all.Any(p => p.availableToPurchase)) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else listener.OnInitialized(c, c);
			});
		}

		class Controller : IStoreController, IExtensionProvider
		{
			readonly IStoreListener listener;
			public Controller(IStoreListener l) { listener = l; }
			public ProductCollection products { get; set; }
			public void InitiatePurchase(Product p)
			{
				Debug.Log("UnityPurchasing: InitiatePurchase " + p?.definition.id + " -> unpaid");
				// No store is contacted, so ProcessPurchase is never reached, unlike Unity IAP,
				// which calls it when a payment succeeds.
				var why = p == null || !p.availableToPurchase ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined;
				Engine.Later(() => listener.OnPurchaseFailed(p, why));
			}
		}
	}

	// The store's SKU details (Google Play form), by product id.
	static class StoreCatalog
	{
		internal static Dictionary<string, JsonElement> Load()
		{
			var path = Path.Combine(AppContext.BaseDirectory, "stubs", "Android", "products.json");
			using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
				return doc.RootElement.EnumerateArray().ToDictionary(e => e.GetProperty("productId").GetString(), e => e.Clone());
		}
	}
}
