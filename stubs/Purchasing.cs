// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that initializes at once and answers
// unpaid, so InitiatePurchase ends in OnPurchaseFailed. Only a test's own call (StandInStore.Paid)
// makes it hand the listener a purchase, with a receipt that the stand-in validator accepts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, Subscription }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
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

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores) { foreach (string store in stores) ids[store] = id; }

        internal string For(string store, string fallback) { return ids.TryGetValue(store, out string id) ? id : fallback; }

        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.Add(new ProductDefinition { id = id, storeSpecificId = storeIDs.For(GooglePlay.Name, id) });
            return this;
        }
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }

        public Product purchasedProduct { get; }
    }

    public static class UnityPurchasing
    {
        /// <summary>The store comes up at once with every product of the builder.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder);
            Engine.Invoke(() => listener.OnInitialized(store, store));
        }
    }

    /// <summary>The store the phone would talk to. Unpaid unless a test sets Paid.</summary>
    public class StandInStore : IStoreController, IExtensionProvider
    {
        /// <summary>For a test's own call only: no start, setting or command of the player sets it.</summary>
        public static bool Paid { get; set; }

        internal static readonly Dictionary<string, GooglePlayReceipt> issued = new Dictionary<string, GooglePlayReceipt>();

        readonly IStoreListener listener;

        internal static void Reset() { Paid = false; issued.Clear(); }

        internal StandInStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            this.listener = listener;
            foreach (ProductDefinition d in builder.definitions) products.all.Add(new Product { definition = d, availableToPurchase = true });
        }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            if (!Paid)
            {
                Engine.Invoke(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            var bought = new GooglePlayReceipt(product.definition.id, "GPA." + (issued.Count + 1), DateTime.Now);
            product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + bought.transactionID + "\",\"Payload\":\"" + bought.productID + "\"}";
            issued[product.receipt] = bought;
            Engine.Invoke(() => listener.ProcessPurchase(new PurchaseEventArgs(product)));
        }

        /// <summary>Restore exists only on Apple platforms, which this store is not.</summary>
        public T GetExtension<T>() where T : IStoreExtension { return default(T); }
    }
}

// Stand-in for Unity IAP's receipt validation and its generated GooglePlayTangle/AppleTangle, which
// hold no key here: the validator accepts only receipts the stand-in store issued.
namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePlayPurchaseState { Purchased }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public GooglePlayReceipt(string productID, string transactionID, DateTime purchaseDate)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseDate = purchaseDate;
        }

        public string productID { get; }
        public string transactionID { get; }
        public DateTime purchaseDate { get; }
        public GooglePlayPurchaseState purchaseState { get { return GooglePlayPurchaseState.Purchased; } }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; }
        public string transactionID { get; }
        public DateTime purchaseDate { get; }
        public string originalTransactionIdentifier { get; }
        public DateTime subscriptionExpirationDate { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (unityIAPReceipt != null && StandInStore.issued.TryGetValue(unityIAPReceipt, out GooglePlayReceipt receipt))
                return new IPurchaseReceipt[] { receipt };
            throw new IAPSecurityException("The receipt was not issued by the store.");
        }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}
