/*
 * Describes purchasable offers: SkuInfo holds one offer's id, price, coin amount and flags, and
 * SkuManager builds the remove-ads offer and the fixed list of six coin packs. Each call rebuilds
 * the data from scratch and asks Reg.PlatformAPI whether ads are already removed and which packs
 * also remove ads, so Reg.PlatformAPI must be set first.
 */
using System.Collections.Generic;
using UnityEngine;

public struct SkuInfo
{
    public string Sku;
    public SkuType Type;
    public float Price;
    /// <summary>
    /// Any value above 0 makes HasExtra true; the packs use values from 0 to 0.5.
    /// </summary>
    public float Extra;
    /// <summary>
    /// A negative count makes IsInfiniteCoins true; every pack built here uses a positive count.
    /// </summary>
    public int Diamonds;
    public SkuStateType State;
    public bool IsEnabled;
    public bool NoAds;
    /// <summary>
    /// Position in GetAllSkuInfos order, from 1 to 6.
    /// </summary>
    public int index;
    public bool HasResult;
    public bool HasExtra { get { return Extra > 0f; } }
    public bool IsInfiniteCoins { get { return Diamonds < 0; } }
}

public class SkuManager : MonoBehaviour
{
    /// <summary>
    /// Disabled once the platform reports the user as ad-free; the price is fixed at 1.99 here
    /// rather than read from the store.
    /// </summary>
    public static SkuInfo GetRemoveAdsSkuInfo()
    {
        SkuInfo skuInfo = new SkuInfo()
        {
            Sku = GetSku("remove_ads"),
            Type = SkuType.RemoveAds,
            Price = 1.99f,
            NoAds = true,
            IsEnabled = !Reg.PlatformAPI.IsAdFreeUser()
        };
        return skuInfo;
    }

    /// <summary>
    /// Prices and coin counts are hard-coded; each id comes from GetSku(int) using the price
    /// rounded up, e.g. 9.99 gives "coin_10" and 0.99 gives "coin_1".
    /// </summary>
    public static List<SkuInfo> GetAllSkuInfos()
    {
        List<SkuInfo> skuInfos = new List<SkuInfo>();
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(1),
            Type = SkuType.Price,
            Price = 0.99f,
            Extra = 0f,
            Diamonds = 240,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(1)),
            IsEnabled = true,
            index = 1
        });
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(3),
            Type = SkuType.Price,
            Price = 2.99f,
            Extra = 0f,
            Diamonds = 720,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(3)),
            IsEnabled = true,
            index = 2
        });
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(5),
            Type = SkuType.Price,
            Price = 4.99f,
            Extra = 0.1f,
            Diamonds = 1320,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(5)),
            IsEnabled = true,
            index = 3
        });
        // Only this pack and the 49.99 pack set State; the others keep the default SkuStateType
        // value.
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(10),
            Type = SkuType.Price,
            Price = 9.99f,
            Extra = 0.2f,
            Diamonds = 2880,
            State = SkuStateType.Hot,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(10)),
            IsEnabled = true,
            index = 4
        });
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(20),
            Type = SkuType.Price,
            Price = 19.99f,
            Extra = 0.3f,
            Diamonds = 6240,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(20)),
            IsEnabled = true,
            index = 5
        });
        skuInfos.Add(new SkuInfo()
        {
            Sku = GetSku(50),
            Type = SkuType.Price,
            Price = 49.99f,
            Extra = 0.5f,
            Diamonds = 18000,
            State = SkuStateType.Best,
            NoAds = Reg.PlatformAPI.IsNoAdsPriceSku(GetSku(50)),
            IsEnabled = true,
            index = 6
        });
        
        return skuInfos;
    }

    private static string GetSku(int value)
    {
        return string.Format("coin_{0}", value);
    }

    /// <summary>
    /// Returns the value unchanged, so "remove_ads" is used as the id as it stands.
    /// </summary>
    private static string GetSku(string value)
    {
        return value;
    }
}
