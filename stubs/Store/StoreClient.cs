// Stand-in for the app store's billing client. No payment can be made here, so the store answers
// unpaid: every purchase fails.
using System;

namespace Store
{
    public static class StoreClient
    {
        public static void Connect(string licenseKey, string[] productIds)
        {
        }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            if (onResult != null) onResult(false);
        }
    }
}
