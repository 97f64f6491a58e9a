// Stand-in for Unity: services (Advertisements, Purchasing, Analytics) and the ImageEffects blur.
// No network: ads finish, purchases answer unpaid unless a test lets one through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		/// <summary>Stand-in's own, set only by a test: the result of the next Show (null = Finished); cleared by Show.</summary>
		public static ShowResult? nextResult;

		public static bool isSupported { get { return true; } }

		public static void Initialize(string gameId) { initialized = true; }

		/// <summary>Ready once initialised.</summary>
		public static bool IsReady(string placementId) { return initialized; }

		/// <summary>The video "plays" at once: the callback gets Finished, or the result a test set.</summary>
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = nextResult ?? ShowResult.Finished;
			nextResult = null;
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}

		/// <summary>Stand-in's own, for Host.Reset: not initialised, no test result.</summary>
		public static void Reset()
		{
			initialized = false;
			nextResult = null;
		}
	}
}

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseProcessingResult { Complete, Pending }

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get { return true; } }

		internal Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;

		internal ProductCollection(List<Product> all) { this.all = all; }

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public interface IStoreListener
	{
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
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

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Succeeds at once: the listener gets a controller with the configured products, all available.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToList());
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// Stand-in's own store: every purchase answers unpaid (OnPurchaseFailed, PaymentDeclined) unless a
	/// test called LetNextPurchaseThrough, which sends the next one to ProcessPurchase. Restoring finds nothing.
	/// </summary>
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static bool letNextThrough;

		readonly IStoreListener listener;

		public ProductCollection products { get; private set; }

		internal StandInStore(IStoreListener listener, List<Product> all)
		{
			this.listener = listener;
			products = new ProductCollection(all);
		}

		/// <summary>Only a test calls this: the next purchase goes through.</summary>
		public static void LetNextPurchaseThrough() { letNextThrough = true; }

		/// <summary>For Host.Reset: purchases answer unpaid again.</summary>
		public static void Reset() { letNextThrough = false; }

		public void InitiatePurchase(Product product)
		{
			if (letNextThrough)
			{
				letNextThrough = false;
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public T GetExtension<T>() where T : IStoreExtension { return this is T extension ? extension : default(T); }

		public void RestoreTransactions(Action<bool> callback) { callback(true); }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		/// <summary>Writes the event and its data to standard error.</summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.Error.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>Holds the blur settings; nothing is drawn.</summary>
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
		public int downsample = 1;
		public float blurSize = 3f;
		public int blurIterations = 2;
	}
}
