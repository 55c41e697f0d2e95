// Stand-in for Unity IAP (UnityEngine.Purchasing), the billing service. It answers unpaid: initialising succeeds,
// every purchase ends in the listener's OnPurchaseFailed on the next frame, and restoring reports false and
// restores nothing. There is no paid switch; test code may build a Product and PurchaseEventArgs itself.
// Each request is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable = 1 }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { }
	public enum PurchaseFailureReason { PurchasingUnavailable }

	public class ProductDefinition
	{
		public string id { get; }
		public ProductType type { get; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }

		public Product(ProductDefinition definition) { this.definition = definition; }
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
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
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

	public interface IPurchasingModule { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() => instance;
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The module argument is ignored here; Unity IAP uses it to pick the store.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Debug.Log("Purchasing: initialize with " + builder.products.Count + " products");
			Store store = new Store(listener, builder.products);
			// OnInitialized runs before Initialize returns; Unity IAP calls it later, after the
			// store answers.
			listener.OnInitialized(store, store);
		}
	}

	// The unpaid store: controller and Apple extensions in one.
	class Store : IStoreController, IExtensionProvider, IAppleExtensions
	{
		static readonly List<(int frame, Action call)> pending = new List<(int, Action)>();
		static bool hooked;

		readonly IStoreListener listener;
		readonly List<ProductDefinition> products;

		internal Store(IStoreListener listener, List<ProductDefinition> products)
		{
			this.listener = listener;
			this.products = new List<ProductDefinition>(products);
		}

		public void InitiatePurchase(string productId)
		{
			Debug.Log("Purchasing: purchase " + productId + " (unpaid: fails)");
			// An unknown id still gets a NonConsumable definition and the same failure; Unity IAP
			// reports an unknown product as ProductUnavailable.
			ProductDefinition def = products.Find(p => p.id == productId) ?? new ProductDefinition(productId, ProductType.NonConsumable);
			NextFrame(() => listener.OnPurchaseFailed(new Product(def), PurchaseFailureReason.PurchasingUnavailable));
		}

		public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("Purchasing: restore transactions (unpaid: nothing restored)");
			callback(false);
		}

		static void NextFrame(Action a)
		{
			if (!hooked)
			{
				hooked = true;
				Host.OnFrame += Run;
				Host.OnReset += pending.Clear;
			}
			pending.Add((Time.frameCount, a));
		}

		static void Run()
		{
			var due = pending.FindAll(p => p.frame < Time.frameCount);
			pending.RemoveAll(p => p.frame < Time.frameCount);
			foreach (var p in due)
				p.call();
		}
	}
}
