// Stand-in for Unity IAP (UnityEngine.Purchasing), simplified: a plain store that answers on a later frame, unpaid unless a test pays.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined,
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Always true here, whereas Unity IAP reports whether the store can sell the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        /// <summary>
        /// Reads grants made in this process, not a store receipt, so a new start or ClearReceipts
        /// leaves every product without one.
        /// </summary>
        public bool hasReceipt { get { return StoreStandIn.Owns(definition.id); } }
    }

    public class ProductCollection
    {
        private readonly List<Product> Products = new List<Product>();

        internal void Add(Product product) { Products.Add(product); }

        public Product WithID(string id)
        {
            return Products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    /// <summary>
    /// Has no OnInitializeFailed, unlike Unity IAP's listener, so initializing never fails here.
    /// </summary>
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Definitions = new List<ProductDefinition>();

        /// <summary>
        /// Takes no purchasing module, unlike Unity IAP, where Instance requires one.
        /// </summary>
        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Definitions.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers listener.OnInitialized on a later frame with the products the store knows.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("[Store stand-in] initialize " + builder.Definitions.Count + " products");
            var controller = new StoreController(listener);
            foreach (var definition in builder.Definitions)
            {
                controller.products.Add(new Product
                {
                    definition = definition,
                    metadata = new ProductMetadata { localizedPriceString = StoreStandIn.Price(definition.id) },
                });
            }
            StoreStandIn.Later(listener, () => listener.OnInitialized(controller));
        }
    }

    internal class StoreController : IStoreController
    {
        private readonly IStoreListener Listener;

        public StoreController(IStoreListener listener)
        {
            Listener = listener;
            products = new ProductCollection();
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("[Store stand-in] purchase " + product.definition.id);
            // Payment comes only from the PayNextPurchase hook, so without it every purchase fails
            // as declined.
            bool paid = StoreStandIn.TakePayment();
            StoreStandIn.Later(Listener, () =>
            {
                if (paid)
                {
                    StoreStandIn.Grant(product.definition.id);
                    Debug.Log("[Store stand-in] paid " + product.definition.id);
                    // The returned result is ignored, whereas in Unity IAP it decides whether the
                    // transaction completes or stays pending.
                    Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                }
                else
                {
                    Debug.Log("[Store stand-in] unpaid " + product.definition.id);
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }
    }

    /// <summary>
    /// The store behind the stand-in: fixed prices, the receipts of the purchases paid in this
    /// process (a new start has none), answers two frames later.
    /// </summary>
    public static class StoreStandIn
    {
        private static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
        {
            { "double1", "$1.99" }, { "double2", "$3.99" }, { "double3", "$7.99" },
            { "double1b", "$1.99" }, { "double2b", "$3.99" }, { "double3b", "$7.99" },
        };

        private static readonly HashSet<string> Owned = new HashSet<string>();
        private static readonly List<KeyValuePair<int, Action>> Pending = new List<KeyValuePair<int, Action>>();
        private static bool PayNext;
        private static int Frame;
        private static int SubscribedGeneration = int.MinValue;

        /// <summary>
        /// Test hook: the next purchase is paid (then its product has a receipt).
        /// </summary>
        public static void PayNextPurchase(bool pay = true)
        {
            PayNext = pay;
        }

        /// <summary>
        /// Test hook: forgets every receipt granted so far, as a new start has none.
        /// </summary>
        public static void ClearReceipts()
        {
            Owned.Clear();
        }

        internal static string Price(string id)
        {
            string price;
            return Prices.TryGetValue(id, out price) ? price : string.Empty;
        }

        internal static bool Owns(string id)
        {
            return Owned.Contains(id);
        }

        internal static void Grant(string id)
        {
            Owned.Add(id);
        }

        internal static bool TakePayment()
        {
            bool paid = PayNext;
            PayNext = false;
            return paid;
        }

        /// <summary>
        /// Runs the answer two frames later, unless the listener (a behaviour) was destroyed by then.
        /// </summary>
        internal static void Later(IStoreListener listener, Action answer)
        {
            if (SubscribedGeneration != Engine.Generation)
            {
                Pending.Clear();
                Engine.OnFrame -= OnFrame;
                Engine.OnFrame += OnFrame;
                SubscribedGeneration = Engine.Generation;
            }
            Pending.Add(new KeyValuePair<int, Action>(Frame + 2, () =>
            {
                var behaviour = listener as Object;
                if (!ReferenceEquals(behaviour, null) && behaviour == null)
                {
                    return;
                }
                answer();
            }));
        }

        private static void OnFrame(float deltaTime)
        {
            Frame++;
            foreach (var pending in Pending.ToArray())
            {
                if (pending.Key <= Frame)
                {
                    Pending.Remove(pending);
                    try
                    {
                        pending.Value();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("[Store stand-in] answer failed: " + e);
                    }
                }
            }
        }
    }
}
