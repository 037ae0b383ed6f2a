// Stand-in for Google Play Billing on the Android side: a store listing with prices; every purchase ends unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AndroidStandIn
{
    /// <summary>
    /// The store listing (product id and price) and the purchase flow. A purchase always ends
    /// unpaid: PaymentController.PaymentFailure(sku) a frame later. Only test code may set
    /// <see cref="AnswerPaidForTests"/>; no setting turns it on.
    /// </summary>
    public static class Billing
    {
        public const string PaymentObject = "PaymentController";
        public const string SuccessMethod = "PaymentSuccess";
        public const string FailureMethod = "PaymentFailure";

        /// <summary>Test-only: when true, a purchase of a listed product succeeds. Default false (unpaid).</summary>
        public static bool AnswerPaidForTests;

        /// <summary>Products bought once and kept (the others are consumed on purchase).</summary>
        static readonly HashSet<string> NonConsumables = new HashSet<string> { "remove_ads", "no_ads", "vip_membership" };

        /// <summary>Products whose purchase also removes ads.</summary>
        static readonly HashSet<string> NoAdsProducts = new HashSet<string> { "remove_ads", "no_ads" };

        static readonly Dictionary<string, decimal> Listing = new Dictionary<string, decimal>
        {
            { "tiny_coin_pack", 0.99m },
            { "small_coin_pack", 4.99m },
            { "medium_coin_pack", 9.99m },
            { "large_coin_pack", 19.99m },
            { "mega_coin_pack", 39.99m },
            { "beginner_bundle", 2.99m },
            { "big_bundle", 6.99m },
            { "super_bundle", 12.99m },
            { "mega_bundle", 24.99m },
            { "giant_bundle", 49.99m },
            { "vip_bundle", 99.99m },
            { "special_sale", 9.99m },
            { "lucky_sale", 12.99m },
            { "big_sale", 19.99m },
            { "super_large_sale", 29.99m },
            { "remove_ads", 6.99m },
            { "no_ads", 6.99m },
            { "vip_membership", 6.99m },
            { "coin_1", 0.99m },
            { "coin_3", 2.99m },
            { "coin_5", 4.99m },
            { "coin_10", 9.99m },
            { "coin_20", 19.99m },
            { "coin_50", 49.99m },
        };

        static readonly HashSet<string> owned = new HashSet<string>();

        /// <summary>Every purchase started, in order.</summary>
        public static readonly List<string> Purchases = new List<string>();

        /// <summary>The price as the store shows it (e.g. "$4.99"), or null for a product not listed.</summary>
        public static string PriceText(string sku)
        {
            decimal price;
            if (sku == null || !Listing.TryGetValue(sku, out price))
            {
                return null;
            }
            return "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static bool IsNoAdsProduct(string sku)
        {
            return sku != null && NoAdsProducts.Contains(sku);
        }

        public static bool Owns(string sku)
        {
            return owned.Contains(sku);
        }

        public static bool AdsRemoved
        {
            get
            {
                foreach (string sku in NoAdsProducts)
                {
                    if (owned.Contains(sku))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Starts a purchase; a frame later the game hears PaymentFailure(sku), or PaymentSuccess(sku)
        /// when a test has set AnswerPaidForTests and the product is listed.
        /// </summary>
        public static void Buy(string sku)
        {
            Purchases.Add(sku);
            bool paid = AnswerPaidForTests && sku != null && Listing.ContainsKey(sku);
            Recorder.Record("billing", paid ? "purchase_paid" : "purchase_unpaid", sku);
            if (paid && NonConsumables.Contains(sku))
            {
                owned.Add(sku);
            }
            Frames.SendMessage(PaymentObject, paid ? SuccessMethod : FailureMethod, sku);
        }

        public static void Clear()
        {
            AnswerPaidForTests = false;
            owned.Clear();
            Purchases.Clear();
        }
    }
}
