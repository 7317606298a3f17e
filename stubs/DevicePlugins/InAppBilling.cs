// Stand-in for Plugin.InAppBilling: a store that answers unpaid unless a test allows the next purchase.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseState
    {
        Purchased
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();

        // Store prices by product id, set by the host or a test; a product without a price is unknown to the store.
        public static IDictionary<string, string> Prices { get; } = new ConcurrentDictionary<string, string>();

        static int purchaseAllowed;

        // Test-only: lets the next PurchaseAsync succeed, once.
        public static void AllowNextPurchase()
        {
            Interlocked.Exchange(ref purchaseAllowed, 1);
        }

        internal static bool TakePurchaseAllowance()
        {
            return Interlocked.Exchange(ref purchaseAllowed, 0) == 1;
        }
    }

    public class InAppBillingImplementation
    {
        readonly ConcurrentDictionary<string, string> unconsumed = new ConcurrentDictionary<string, string>();

        public bool InTestingMode { get; set; }

        public Task<bool> ConnectAsync(bool enablePendingPurchases)
        {
            // Always reports a connection without contacting any store, unlike the real plugin,
            // which connects to the platform billing service.
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            // Nothing is asked of a store and itemType is ignored: products come only from
            // CrossInAppBilling.Prices, so null or unpriced ids are left out of the result.
            var products = productIds
                .Where(id => id != null && CrossInAppBilling.Prices.ContainsKey(id))
                .Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = CrossInAppBilling.Prices[id] })
                .ToList();
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
        }

        // Unpaid: no purchase unless a test called CrossInAppBilling.AllowNextPurchase().
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string verifyPurchase, string obfuscatedAccountId)
        {
            if (!CrossInAppBilling.TakePurchaseAllowance())
            {
                return Task.FromResult<InAppBillingPurchase>(null);
            }
            var purchase = new InAppBillingPurchase
            {
                Id = Guid.NewGuid().ToString("N"),
                ProductId = productId,
                TransactionIdentifier = Guid.NewGuid().ToString("N"),
                PurchaseToken = Guid.NewGuid().ToString("N"),
                TransactionDateUtc = DateTime.UtcNow,
                State = PurchaseState.Purchased
            };
            unconsumed[purchase.TransactionIdentifier] = productId ?? "";
            return Task.FromResult(purchase);
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier)
        {
            // Unlike the real plugin, no store is asked: this gives true once for a transaction id
            // this instance sold, and false for null, unknown or already consumed ids.
            return Task.FromResult(transactionIdentifier != null && unconsumed.TryRemove(transactionIdentifier, out _));
        }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string TransactionIdentifier { get; set; }
        public string PurchaseToken { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public PurchaseState State { get; set; }
    }
}
