// Stand-in for the in-app billing library (namespaces UnityEngine.Purchasing and UnityEngine.Purchasing.Security): a local store that never charges; purchases fail as unpaid unless a test lets it approve.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security
{
    public interface IGooglePlayConfiguration { void SetPublicKey(string key); }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { UserCancelled }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
    }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }
    public interface IExtensionProvider { T GetExtension<T>(); }
    public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }

    public static class WinRT { public const string Name = "WinRT"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();
        public void Add(string storeId, string storeName) => ids.Add(new KeyValuePair<string, string>(storeId, storeName));
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class StandardPurchasingModule { public static StandardPurchasingModule Instance() => new StandardPurchasingModule(); }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIds) { products.Add(new ProductDefinition(id, type)); return this; }
        public T Configure<T>() => this is T t ? t : default;
        void IGooglePlayConfiguration.SetPublicKey(string key) { } // no signatures are checked
    }

    public class ProductDefinition
    {
        public readonly string id;
        public readonly ProductType type;
        internal ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public readonly decimal localizedPrice;
        public readonly string isoCurrencyCode, localizedPriceString;
        internal ProductMetadata(decimal p, string iso, string s) { localizedPrice = p; isoCurrencyCode = iso; localizedPriceString = s; }
    }

    public class Product
    {
        public readonly ProductDefinition definition;
        /// <summary>
        /// Always true in this stub, where Unity IAP reports whether the store currently offers the
        /// product.
        /// </summary>
        public bool availableToPurchase => true;
        public bool hasReceipt { get; internal set; }
        public ProductMetadata metadata => StoreStandIn.Metadata(definition.id);
        internal Product(ProductDefinition d) { definition = d; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.Find(p => p.definition.id == id);
    }

    public class PurchaseEventArgs { public Product purchasedProduct { get; set; } }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls the listener before it returns, where Unity IAP reports the end of initialisation
        /// later and asynchronously.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (var d in builder.products) store.products.all.Add(new Product(d));
            Engine.Print("Store: initialised with " + store.products.all.Count + " products");
            if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; } = new ProductCollection();
        public Store(IStoreListener l) { listener = l; }

        public T GetExtension<T>() => this is T t ? t : default;

        public void RestoreTransactions(Action<bool> callback) { Engine.Print("Store: nothing to restore"); callback?.Invoke(false); }

        /// <summary>
        /// Answers through the listener before it returns, where the real store answers later; the
        /// value ProcessPurchase returns is ignored, so Pending keeps no transaction open here.
        /// </summary>
        public void InitiatePurchase(Product p)
        {
            bool paid = StoreStandIn.ApprovePurchases;
            Engine.Print("Store: purchase requested " + p.definition.id + (paid ? ", approved" : ", not paid (cancelled)"));
            if (!paid) { listener.OnPurchaseFailed(p, PurchaseFailureReason.UserCancelled); return; }
            p.hasReceipt = true;
            listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
        }
    }

    // Host and test side: the store's price catalog and the test-only approval switch.
    public static class StoreStandIn
    {
        static readonly Dictionary<string, ProductMetadata> catalog = new Dictionary<string, ProductMetadata>();
        public static bool ApprovePurchases;

        public static void SetPrice(string productId, decimal price, string isoCurrencyCode, string priceString) =>
            catalog[productId] = new ProductMetadata(price, isoCurrencyCode, priceString);

        public static void Reset() { catalog.Clear(); ApprovePurchases = false; }

        internal static ProductMetadata Metadata(string id) =>
            catalog.TryGetValue(id, out var m) ? m : new ProductMetadata(0, "", "");
    }
}
