// Stand-in for the app store's billing client. No payment can be made here, so the store answers
// unpaid: every purchase fails. Paid is false unless test code sets it; then a purchase of a
// product the store was connected with succeeds.
using System;
using System.Collections.Generic;

namespace Store
{
    public static class StoreClient
    {
        private static readonly HashSet<string> sProducts = new HashSet<string>();

        public static bool Paid { get; set; }

        public static void Connect(string licenseKey, string[] productIds)
        {
            sProducts.Clear();
            if (productIds != null) sProducts.UnionWith(productIds);
        }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            bool success = Paid && productId != null && sProducts.Contains(productId);
            if (onResult != null) onResult(success);
        }
    }
}
