// Plain stand-in for the VoxelBusters billing plugin: reaches no store and answers every purchase unpaid,
// except for products a test made owned with Billing.OwnForTestOnly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED }
    public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

    public class BillingProduct
    {
        public string ProductIdentifier;
        public string Name;
    }

    public class BillingTransaction
    {
        public string ProductIdentifier;
        public eBillingTransactionState TransactionState;
        public eBillingTransactionVerificationState VerificationState;
    }

    public class BillingSettings
    {
        public BillingProduct[] Products = new BillingProduct[0];
    }

    // Settings of the host: the product list.
    public static class NPSettings
    {
        public static BillingSettings Billing { get; } = new BillingSettings();
    }

    public static class NPBinding
    {
        public static BillingService Billing { get; } = new BillingService();
    }

    public class BillingService
    {
        /// <summary>
        /// Each finish event fires inside the call that asks for it, before the call returns; the
        /// real plugin answers later, once the store replies.
        /// </summary>
        public void RequestForBillingProducts(BillingProduct[] products) { Billing.FinishRequest(products); }
        public void BuyProduct(BillingProduct product) { Billing.FinishPurchase(product); }
        public void RestorePurchases() { Billing.FinishRestore(); }
    }

    public static class Billing
    {
        static readonly HashSet<string> owned = new HashSet<string>();

        public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
        public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
        public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

        // For tests only: the one way a product becomes owned, so that buying it succeeds and restoring returns it.
        public static void OwnForTestOnly(string productId) { owned.Add(productId); }

        internal static void FinishRequest(BillingProduct[] products) { DidFinishRequestForBillingProductsEvent?.Invoke(products, null); }

        internal static void FinishPurchase(BillingProduct product)
        {
            bool paid = owned.Contains(product.ProductIdentifier);
            DidFinishProductPurchaseEvent?.Invoke(new BillingTransaction
            {
                ProductIdentifier = product.ProductIdentifier,
                TransactionState = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
                VerificationState = paid ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED
            });
        }

        internal static void FinishRestore()
        {
            DidFinishRestoringPurchasesEvent?.Invoke(owned.Select(id => new BillingTransaction
            {
                ProductIdentifier = id,
                TransactionState = eBillingTransactionState.RESTORED,
                VerificationState = eBillingTransactionVerificationState.SUCCESS
            }).ToArray(), null);
        }
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value) { return value ?? "NULL"; }
    }
}
