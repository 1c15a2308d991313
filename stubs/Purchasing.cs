// Stand-in for Unity IAP (UnityEngine.Purchasing and its receipt validator). No store is reached: the
// store answers unpaid, so a purchase fails with PaymentDeclined and nothing is granted. Only a test's
// own call to UnityPurchasing.MarkPaid lets a product be bought; the store then issues a receipt,
// keeps those of non-consumables for the next start, and the validator accepts only receipts it issued.
// The tangle classes hold no key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	public class IDs : IEnumerable
	{
		internal readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, string store) => ids[store] = id;
		public IEnumerator GetEnumerator() => ids.GetEnumerator();
	}

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		internal readonly List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		// The host is an Android device, so a product's store id is its Google Play one.
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			products.Add(new Product(new ProductDefinition(id, storeIDs.ids[GooglePlay.Name], type)));
			return this;
		}

		public T Configure<T>() => (T)(object)this;
		public void SetPublicKey(string key) { }
	}

	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }
		public ProductType type { get; }
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public bool availableToPurchase => true;
		public string receipt { get; set; }
		public bool hasReceipt => receipt != null;
		public Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		internal ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public static class UnityPurchasing
	{
		internal static readonly HashSet<string> paid = new HashSet<string>();
		internal static readonly Dictionary<string, string> owned = new Dictionary<string, string>();
		internal static readonly Dictionary<string, Receipt> issued = new Dictionary<string, Receipt>();

		// A test's own call: the next purchases of this product are paid.
		public static void MarkPaid(string productId) => paid.Add(productId);

		internal static void Reset()
		{
			paid.Clear();
			owned.Clear();
			issued.Clear();
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			foreach (var p in builder.products)
				p.receipt = owned.GetValueOrDefault(p.definition.id);
			var store = new Store(listener, new ProductCollection(builder.products));
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; }
			public Store(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

			public void InitiatePurchase(Product product)
			{
				var id = product.definition.id;
				if (!paid.Contains(id))
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				var receipt = new Receipt(id);
				product.receipt = receipt.Json;
				issued[receipt.Json] = receipt;
				if (product.definition.type == ProductType.NonConsumable)
					owned[id] = receipt.Json;
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
			public void RestoreTransactions(Action<bool> callback) => callback(true);
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	class Receipt : IPurchaseReceipt
	{
		public string productID { get; }
		public DateTime purchaseDate { get; } = DateTime.UtcNow;
		public string transactionID { get; } = Guid.NewGuid().ToString();
		public string Json => $"{{\"Store\":\"{GooglePlay.Name}\",\"TransactionID\":\"{transactionID}\",\"Payload\":\"{productID}\"}}";
		public Receipt(string productID) { this.productID = productID; }
	}

	public class IAPSecurityException : Exception { }

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
			unityIAPReceipt != null && UnityPurchasing.issued.TryGetValue(unityIAPReceipt, out var receipt)
				? new IPurchaseReceipt[] { receipt }
				: throw new IAPSecurityException();
	}

	public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
	public static class AppleTangle { public static byte[] Data() => new byte[0]; }
}
