// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase unpaid unless a test approves one.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid,
        UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown
    }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() {
            return new StandardPurchasingModule();
        }
    }

    public static class AppleAppStore {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay {
        public const string Name = "GooglePlay";
    }

    // Store name -> the product's id in that store.
    public class IDs : IEnumerable<KeyValuePair<string, string>> {
        private readonly Dictionary<string, string> idsByStore = new Dictionary<string, string>();

        public void Add(string storeId, string storeName) {
            idsByStore[storeName] = storeId;
        }

        internal string Get(string storeName) {
            string id;
            return idsByStore.TryGetValue(storeName, out id) ? id : null;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() {
            return idsByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) {
            return new ConfigurationBuilder();
        }

        // The device is Android: the product's store id is its Google Play id, else its own id.
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) {
            string storeId = storeIDs == null ? null : storeIDs.Get(GooglePlay.Name);
            products.Add(new Product(new ProductDefinition(id, storeId ?? id, type)));
            return this;
        }
    }

    public class ProductDefinition {
        public readonly string id;
        public readonly string storeSpecificId;
        public readonly ProductType type;

        public ProductDefinition(string id, string storeSpecificId, ProductType type) {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class Product {
        public readonly ProductDefinition definition;
        public bool availableToPurchase = true;

        public Product(ProductDefinition definition) {
            this.definition = definition;
        }
    }

    public class ProductCollection {
        private readonly List<Product> all;

        public ProductCollection(List<Product> products) {
            all = products;
        }

        public Product WithID(string id) {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product purchasedProduct) {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing {
        /// <summary>
        /// Initialization finishes inside this call without contacting any store, whereas Unity IAP
        /// calls OnInitialized or OnInitializeFailed later, once the store answers.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            if (builder.products.Count == 0) {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            listener.OnInitialized(new FakeStore(listener, builder.products), new FakeStore.Extensions());
        }
    }

    // The stand-in store. Purchases are declined; only a test's ApproveNextPurchase() lets the next one pay.
    public class FakeStore : IStoreController {
        private static bool approveNext;

        // How many times restoring purchases was asked.
        public static int RestoreCalls;

        private readonly IStoreListener listener;
        private readonly ProductCollection collection;

        internal FakeStore(IStoreListener listener, List<Product> products) {
            this.listener = listener;
            collection = new ProductCollection(new List<Product>(products));
        }

        // For tests only: the next InitiatePurchase is paid.
        public static void ApproveNextPurchase() {
            approveNext = true;
        }

        public ProductCollection products { get { return collection; } }

        /// <summary>
        /// No store UI is shown, and the result of ProcessPurchase is ignored, so returning Pending
        /// keeps nothing; Unity IAP holds a Pending purchase until it is confirmed.
        /// </summary>
        public void InitiatePurchase(Product product) {
            if (approveNext) {
                approveNext = false;
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            } else {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        internal class Extensions : IExtensionProvider {
            private readonly List<IStoreExtension> registered = new List<IStoreExtension> { new AppleExtensions() };

            public T GetExtension<T>() where T : IStoreExtension {
                foreach (IStoreExtension extension in registered) {
                    if (extension is T) {
                        return (T)extension;
                    }
                }
                return default(T);
            }
        }

        // Nothing was bought before, so restoring finds nothing and succeeds.
        private class AppleExtensions : IAppleExtensions {
            /// <summary>
            /// Restoring reports true at once without contacting the App Store, which in Unity IAP
            /// can report false when the restore fails.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) {
                RestoreCalls++;
                callback(true);
            }
        }
    }
}
