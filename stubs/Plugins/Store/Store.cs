// Stand-in for the app store's in-app billing.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace AppStore
{
    public static class Store
    {
        private static readonly List<string> productIds = new List<string>();

        /// <summary>Whether the store takes payment; only a test sets it.</summary>
        public static bool Paid { get; set; }

        public static bool IsConnected { get; private set; }

        public static void Connect(IEnumerable<string> ids, Action<bool> onReady)
        {
            productIds.Clear();
            productIds.AddRange(ids);
            IsConnected = true;
            UnityEngine.Debug.Log("Store: connected with " + productIds.Count + " products");
            onReady?.Invoke(true);
        }

        /// <summary>Buys a product: onPaid gets the receipt JSON and its signature, onFailed the reason.</summary>
        public static void Purchase(string productId, Action<string, string> onPaid, Action<string> onFailed)
        {
            string error = !IsConnected ? "Store is not connected"
                : !productIds.Contains(productId) ? "Unknown product"
                : !Paid ? "Payment declined" : null;
            UnityEngine.Debug.Log("Store: purchase " + productId + ": " + (error ?? "paid"));
            if (error != null)
            {
                onFailed?.Invoke(error);
                return;
            }
            string receipt = JsonConvert.SerializeObject(new { productId, orderId = Guid.NewGuid().ToString() });
            onPaid?.Invoke(receipt, Sign(receipt));
        }

        /// <summary>Base64 of SHA-256 over the UTF-8 of receipt + "|store-stand-in".</summary>
        private static string Sign(string receipt)
        {
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(receipt + "|store-stand-in")));
        }
    }
}
