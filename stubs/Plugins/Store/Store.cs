// Stand-in for the app store's in-app billing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace AppStore
{
    public sealed record PurchaseAttempt(string ProductId, bool Paid, string Receipt, string Signature, string Error);

    public static class Store
    {
        /// <summary>Whether the store takes payment; only a test sets it.</summary>
        public static bool Paid { get; set; }

        public static bool IsConnected { get; private set; }
        public static readonly List<string> ProductIds = new List<string>();
        public static readonly List<PurchaseAttempt> Purchases = new List<PurchaseAttempt>();

        public static void Connect(IEnumerable<string> productIds, Action<bool> onReady)
        {
            ProductIds.Clear();
            ProductIds.AddRange(productIds ?? Enumerable.Empty<string>());
            IsConnected = true;
            UnityEngine.Debug.Log("Store: connected with " + ProductIds.Count + " products");
            onReady?.Invoke(true);
        }

        /// <summary>Buys a product: onPaid gets the receipt JSON and its signature, onFailed the reason.</summary>
        public static void Purchase(string productId, Action<string, string> onPaid, Action<string> onFailed)
        {
            string error = !IsConnected ? "Store is not connected"
                : !ProductIds.Contains(productId) ? "Unknown product"
                : !Paid ? "Payment declined" : null;
            string receipt = null, signature = null;
            if (error == null)
            {
                receipt = JsonConvert.SerializeObject(new { productId, orderId = Guid.NewGuid().ToString() });
                signature = Sign(receipt);
            }
            Purchases.Add(new PurchaseAttempt(productId, error == null, receipt, signature, error));
            UnityEngine.Debug.Log("Store: purchase " + productId + ": " + (error ?? "paid"));
            if (error == null)
            {
                onPaid?.Invoke(receipt, signature);
            }
            else
            {
                onFailed?.Invoke(error);
            }
        }

        /// <summary>Base64 of SHA-256 over the UTF-8 of receipt + "|store-stand-in".</summary>
        public static string Sign(string receipt)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt + "|store-stand-in")));
        }
    }
}
