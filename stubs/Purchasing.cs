// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service not rebuilt here. It answers
// unpaid: no product has a receipt, so a purchase reports OnPurchaseFailed. Only a test's own call
// (GrantReceipt, visible to the tests alone) may give a product a receipt.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.UI;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreExtension { }
}

namespace UnityEngine.Purchasing
{
    using UnityEngine.Purchasing.Extension;

    public enum PurchaseFailureReason { PaymentDeclined, Unknown }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public bool hasReceipt { get; private set; }
        internal Product(string id) { definition = new ProductDefinition(id); }
        internal void GrantReceipt() => hasReceipt = true;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class IAPButton : MonoBehaviour
    {
        [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
        [Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        void Start() => GetComponent<Button>()?.onClick.AddListener(PurchaseProduct);

        public void PurchaseProduct()
        {
            Product product = IAPButtonStoreManager.Instance.GetProduct(productId);
            // The result comes at once, inside this call, with no store dialog; Unity IAP raises
            // these events only after the store answers.
            if (product.hasReceipt) onPurchaseComplete.Invoke(product);
            else onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>The store: every product the game asks for, none paid.</summary>
        public class IAPButtonStoreManager : IExtensionProvider, IAppleExtensions
        {
            readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
            public static IAPButtonStoreManager Instance { get; } = new IAPButtonStoreManager();
            public IExtensionProvider ExtensionProvider => this;

            public Product GetProduct(string productID) =>
                products.TryGetValue(productID, out var p) ? p : products[productID] = new Product(productID);
            public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;
            /// <summary>
            /// Reports success at once without restoring anything; in Unity IAP a restore replays
            /// past purchases to the purchase handler.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) => callback(true);
            internal void Clear() => products.Clear();
        }
    }
}
