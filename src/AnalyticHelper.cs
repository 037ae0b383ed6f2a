/*
 * Reports a purchase-button click through Firebase, packing the price and SKU together as
 * "price@sku".
 */
using UnityEngine;
using System;

public class AnalyticHelper
{
    public static void LogSkuClick(String sku, float price, int coins = 0, string from = "")
    {
        // For example, price 0.99 and sku "gems" give the additional text "0.99@gems".
        FirebaseAnalyticsUtil.LogPurchase("purchase_click", coins, from, price + "@" + sku);
    }

}
