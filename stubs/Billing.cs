/*
 * Stands in for the store's billing service (the phone store's in-app billing). There is no store
 * here: every purchase comes back unpaid (failed, with the response code BILLING_UNAVAILABLE), a
 * restore finds no purchases, and no price is known. Nothing calls a purchase's onPaid callback.
 */
using System;

namespace Billing
{
    public static class BillingClient
    {
        public const int BILLING_UNAVAILABLE = 3;

        public static void Purchase(string productId, Action<string> onPaid, Action<string, int> onFailed)
        {
            onFailed(productId, BILLING_UNAVAILABLE);
        }

        /// <summary>Answers with the restored product ids, comma separated: none here.</summary>
        public static void Restore(Action<string> onRestored)
        {
            onRestored(string.Empty);
        }

        public static string GetPrice(string productId)
        {
            return string.Empty;
        }
    }
}
