/*
 * Stores in-app-purchase state in CPlayerPrefs and decides which offers the shop lists and when a
 * purchase prompt may appear. The static constructor loads the cached properties once, and each
 * Get* method re-reads storage to refresh them. GetShopOrderList builds a catalogue for the
 * current platform and lets AjustOrderList change visibility based on the highest recorded
 * purchase price. It then puts a rotating featured offer, chosen from the shop view count, at the
 * front. Purchases are stored as a JSON array of sku/price objects, which several queries scan.
 * Guide windows use SyncData server time, while ArrivalDoor resets the daily counters using the
 * device clock.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class IapStrategy
{
	public const string KEY_IS_PURCHASED = "is_purchased";

	public const string KEY_IS_PROP_COSUMED = "is_prop_cosm";

	public const string KEY_IAP_GUIDE_ENABLE_SHOW = "iap_guide_enable_show";

	public const string KEY_IS_IAP_GUIDE_TRIGGER = "is_iap_guide_trigger";

	public const string KEY_VIDEO_AD_WATCH_COUNT = "video_ad_watch_cnt";

	public const string KEY_IAP_GUIDE_END_TIME = "iap_guide_end_time";

	public const string KEY_LAST_IAP_GUIDE_END_TIME = "last_iap_guide_end_time";

	public const string KEY_IAP_GUIDE_SOURCE = "iap_guide_source";

	public const string KEY_IAP_PURCHASED_SKU_LIST = "iap_purchased_sku_list";

	/// <summary>
	/// 172800 seconds is 48 hours, the same default window that RecordIAPGuideEndTime applies when
	/// no limit is given.
	/// </summary>
	public const int IAP_GUIDE_VALID_TIME = 172800;

	public const string ZERO_TIME = "00:00:00";

	public const int TARGET_LEVEL = 50;

	public const int TARGET_AD_COUNT = 10;

	public const int TARGET_ERROR_TIMES = 20;

	public const int TARGET_COIN = 200;

	public const string SHOP_VIEWED_COUNT = "shop_view_cnt";

	public static bool IsPurchased { get; private set; }

	public static bool IsPropCosumed { get; private set; }

	public static bool IAPGuideEnableShow { get; private set; }

	public static bool IsIAPGuideTriggered { get; private set; }

	public static int VideoAdWatchCount { get; private set; }

	/// <summary>
	/// Runs before the first access to any static member, so the properties already hold stored
	/// values; calling the empty Init only forces this to happen.
	/// </summary>
	static IapStrategy()
	{
		IsPurchased = CPlayerPrefs.GetBool("is_purchased", false);
		IsPropCosumed = CPlayerPrefs.GetBool("is_prop_cosm", false);
		IAPGuideEnableShow = CPlayerPrefs.GetBool("iap_guide_enable_show", false);
		IsIAPGuideTriggered = CPlayerPrefs.GetBool("is_iap_guide_trigger", false);
		VideoAdWatchCount = CPlayerPrefs.GetInt("video_ad_watch_cnt", 0);
	}

	public static void Init()
	{
	}

	/// <summary>
	/// Re-reads the stored flag on every call, so the cached IsPurchased property stays in step
	/// with storage.
	/// </summary>
	public static bool GetIsPurchased()
	{
		IsPurchased = CPlayerPrefs.GetBool("is_purchased", false);
		return IsPurchased;
	}

	/// <summary>
	/// Acts only on the first purchase: it persists the flag and clears the guide trigger counter.
	/// Later calls do nothing, so they never clear the counter again.
	/// </summary>
	public static void SetPurchased()
	{
		if (!GetIsPurchased())
		{
			CPlayerPrefs.SetBool("is_purchased", true);
			CPlayerPrefs.Save();
			IsPurchased = true;
			ResetIAPGuideTriggerTimes();
		}
	}

	public static bool GetIsPropCosumed()
	{
		IsPropCosumed = CPlayerPrefs.GetBool("is_prop_cosm", false);
		return IsPropCosumed;
	}

	public static void SetPropCosumed()
	{
		if (!GetIsPropCosumed())
		{
			CPlayerPrefs.SetBool("is_prop_cosm", true);
			CPlayerPrefs.Save();
			IsPropCosumed = true;
		}
	}

	/// <summary>
	/// Read, increment, write: a stored 8 becomes 9, which moves GetFirstOrder to a different
	/// featured offer.
	/// </summary>
	public static void RecordShopViewCount()
	{
		int shopViewCount = GetShopViewCount();
		shopViewCount++;
		CPlayerPrefs.SetInt("shop_view_cnt", shopViewCount);
		CPlayerPrefs.Save();
	}

	public static int GetShopViewCount()
	{
		return CPlayerPrefs.GetInt("shop_view_cnt", 0);
	}

	public static bool GetIsIAPGuideTriggered()
	{
		IsIAPGuideTriggered = CPlayerPrefs.GetBool("is_iap_guide_trigger", false);
		return IsIAPGuideTriggered;
	}

	/// <summary>
	/// Only a player who has not purchased can be marked as triggered. A purchased player leaves
	/// the flag as it was.
	/// </summary>
	public static void SetIAPGuideTriggered()
	{
		if (!GetIsIAPGuideTriggered() && !GetIsPurchased())
		{
			CPlayerPrefs.SetBool("is_iap_guide_trigger", true);
			CPlayerPrefs.Save();
			IsIAPGuideTriggered = true;
		}
	}

	/// <summary>
	/// Builds a new list on each call, so callers may change IsEnterShow without affecting later
	/// calls.
	/// </summary>
	public static List<PayableUnit> GetShopOrderList()
	{
		List<PayableUnit> list = null;
		bool flag = Reg.PlatformAPI.IsHill();
		if (flag)
		{
			List<PayableUnit> list2 = new List<PayableUnit>();
			list2.Add(PayableUnit.Create("vip_bundle", 99.99f, 40000, true, "Item_Pack", "VIP Bundle", 0, 80));
			list2.Add(PayableUnit.Create("giant_bundle", 49.99f, 18000, true, "Item_Pack", "Giant Bundle", 0, 60));
			list2.Add(PayableUnit.Create("mega_bundle", 24.99f, 8000, true, "Item_Pack", "Mega Bundle", 0, 45));
			list2.Add(PayableUnit.Create("super_bundle", 12.99f, 3800, true, "Item_Pack", "Super Bundle", 0, 30));
			list = list2;
		}
		else
		{
			List<PayableUnit> list3 = new List<PayableUnit>();
			list3.Add(PayableUnit.Create("vip_bundle", 99.99f, 40000, true, "Item_Pack", "VIP Bundle", 0, 80));
			list3.Add(PayableUnit.Create("giant_bundle", 49.99f, 18000, true, "Item_Pack", "Giant Bundle", 0, 60));
			list3.Add(PayableUnit.Create("mega_bundle", 24.99f, 8000, false, "Item_Pack", "Mega Bundle", 0, 45));
			list3.Add(PayableUnit.Create("super_bundle", 12.99f, 3800, false, "Item_Pack", "Super Bundle", 0, 30));
			list3.Add(PayableUnit.Create("big_bundle", 6.99f, 1850, false, "Item_Pack", "Big Bundle", 0, 20));
			list3.Add(PayableUnit.Create("beginner_bundle", 2.99f, 1000, false, "Item_Pack", "Beginner's Bundle", 0, 10));
			list3.Add(PayableUnit.Create("mega_coin_pack", 39.99f, 13500, true, "", "40% More!"));
			list3.Add(PayableUnit.Create("large_coin_pack", 19.99f, 6240, true, "", "30% More!"));
			list3.Add(PayableUnit.Create("medium_coin_pack", 9.99f, 2940, false, "", "20% More!"));
			list3.Add(PayableUnit.Create("small_coin_pack", 4.99f, 1340, false, "", "10% More!"));
			list3.Add(PayableUnit.Create("tiny_coin_pack", 0.99f, 240, false));
			list3.Add(PayableUnit.Create("remove_ads", 6.99f, 0, true, "", ""));
			list = list3;
		}
		// For a purchased player on the IsHill platform, entries priced under 12 are hidden.
		// AjustOrderList runs afterwards and can override this.
		if (GetIsPurchased() && flag)
		{
			foreach (PayableUnit item in list.FindAll((PayableUnit unit) => unit.Price < 12f))
			{
				item.IsEnterShow = false;
			}
		}
		AjustOrderList(list);
		// The featured offer is inserted after AjustOrderList, so it always sits at index 0 and
		// keeps its IsEnterShow of true.
		list.Insert(0, GetFirstOrder());
		return list;
	}

	/// <summary>
	/// Rotates over a cycle of nine shop views: remainders 0–2 pick the priciest offer, 3–5 the
	/// middle one and 6–8 the cheapest. For example, a count of 7 gives Lucky Sale on IsHill and
	/// Special Sale elsewhere, and a count of 12 (remainder 3) gives the middle offer.
	/// </summary>
	private static PayableUnit GetFirstOrder()
	{
		int shopViewCount = GetShopViewCount();
		if (Reg.PlatformAPI.IsHill())
		{
			if (shopViewCount % 9 > 5)
			{
				return PayableUnit.Create(GetSkuByPlatform("lucky_sale"), 12.99f, 5000, true, "Item_Pack", "Lucky Sale", 0, 30);
			}
			if (shopViewCount % 9 > 2)
			{
				return PayableUnit.Create(GetSkuByPlatform("big_sale"), 19.99f, 8000, true, "Item_Pack", "Big Sale", 0, 40);
			}
			return PayableUnit.Create(GetSkuByPlatform("super_large_sale"), 29.99f, 12000, true, "Item_Pack", "Super Large Sale", 0, 50);
		}
		if (shopViewCount % 9 > 5)
		{
			return PayableUnit.Create(GetSkuByPlatform("special_sale"), 9.99f, 3000, true, "Item_Pack", "Special Sale", 0, 30);
		}
		if (shopViewCount % 9 > 2)
		{
			return PayableUnit.Create(GetSkuByPlatform("lucky_sale"), 12.99f, 5000, true, "Item_Pack", "Lucky Sale", 0, 30);
		}
		return PayableUnit.Create(GetSkuByPlatform("big_sale"), 19.99f, 8000, true, "Item_Pack", "Big Sale", 0, 40);
	}

	/// <summary>
	/// Returns the sku unchanged; every featured-offer sku passes through it.
	/// </summary>
	public static string GetSkuByPlatform(string sku)
	{
		return sku;
	}

	/// <summary>
	/// The first matching branch wins for each item. Off IsHill, coin and pack rules cannot both
	/// apply, because IsCoinUnit excludes the Item_Pack banner. Items that are neither, such as
	/// remove_ads, keep their built value. For example, with a highest price of 24.99 off IsHill,
	/// large_coin_pack (19.99, initially shown) falls through to the price test and is hidden,
	/// while mega_coin_pack (39.99) stays shown.
	/// </summary>
	private static void AjustOrderList(List<PayableUnit> purchaseProps)
	{
		bool isHill = Reg.PlatformAPI.IsHill();
		float highestPurchasedOrderPrice = GetHighestPurchasedOrderPrice();
		foreach (PayableUnit purchaseProp in purchaseProps)
		{
			// With no recorded purchase price on IsHill, anything under 4 is hidden.
			// GetHighestPurchasedOrderPrice also returns 0 for players who have never purchased.
			if (isHill && highestPurchasedOrderPrice <= 0f && purchaseProp.Price < 4f)
			{
				purchaseProp.SetIsEnterShow(false);
			}
			else if (purchaseProp.IsBeginnerUnit() && IsBeginnerPackItemPurchased())
			{
				purchaseProp.SetIsEnterShow(false);
			}
			else if (isHill && purchaseProp.IsPackUnit())
			{
				// Once something at 49 or more has been bought, every pack at 49 or more is shown.
				// Otherwise, any earlier purchase limits packs to those priced above it. With no
				// purchase, the packs keep their built visibility.
				if (highestPurchasedOrderPrice >= 49f && purchaseProp.Price >= 49f)
				{
					purchaseProp.SetIsEnterShow(true);
				}
				else if (highestPurchasedOrderPrice > 0f)
				{
					purchaseProp.SetIsEnterShow(purchaseProp.Price > highestPurchasedOrderPrice);
				}
			}
			else if (!isHill)
			{
				if (purchaseProp.IsCoinUnit())
				{
					// This shows a coin pack of 19 or more only if it started hidden. Coin packs
					// that were already shown fall through to the price-above-highest test
					// instead.
					if (highestPurchasedOrderPrice >= 19f && purchaseProp.Price >= 19f && !purchaseProp.IsEnterShow)
					{
						purchaseProp.SetIsEnterShow(true);
					}
					else if (highestPurchasedOrderPrice > 0f)
					{
						purchaseProp.SetIsEnterShow(purchaseProp.Price > highestPurchasedOrderPrice);
					}
				}
				if (purchaseProp.IsPackUnit())
				{
					if (highestPurchasedOrderPrice >= 49f && purchaseProp.Price >= 49f)
					{
						purchaseProp.SetIsEnterShow(true);
					}
					else if (highestPurchasedOrderPrice > 0f)
					{
						purchaseProp.SetIsEnterShow(purchaseProp.Price > highestPurchasedOrderPrice);
					}
				}
			}
		}
	}

	/// <summary>
	/// AddInt adds to the stored count; SetPurchased clears the count through
	/// ResetIAPGuideTriggerTimes.
	/// </summary>
	public static void RecordIAPGuideTriggerTimes()
	{
		CPlayerPrefs.AddInt("iapgd_trgcnt", 1);
		CPlayerPrefs.Save();
	}

	public static int GetIAPGuideTriggerTimes()
	{
		return CPlayerPrefs.GetInt("iapgd_trgcnt", 0);
	}

	public static void ResetIAPGuideTriggerTimes()
	{
		CPlayerPrefs.SetInt("iapgd_trgcnt", 0);
		CPlayerPrefs.Save();
	}

	/// <summary>
	/// Appends one entry per call, keeping duplicates. If parsing the stored string yields null,
	/// the list starts empty.
	/// </summary>
	public static void RecordPurchasedSKU(string sku, float price)
	{
		string @string = CPlayerPrefs.GetString("iap_purchased_sku_list", "");
		JSONArray jSONArray = new JSONArray();
		JSONNode jSONNode = JSON.Parse(@string);
		if (jSONNode != null)
		{
			jSONArray = jSONNode.AsArray;
		}
		JSONObject jSONObject = new JSONObject();
		jSONObject.Add("sku", sku);
		jSONObject.Add("price", price);
		jSONArray.Add(jSONObject);
		CPlayerPrefs.SetString("iap_purchased_sku_list", jSONArray.ToString());
		CPlayerPrefs.Save();
	}

	/// <summary>
	/// Returns the largest stored price, starting from 0. For example, entries priced 4.99 and
	/// 19.99 give 19.99. It returns 0 when the player has not purchased or nothing parses.
	/// </summary>
	public static float GetHighestPurchasedOrderPrice()
	{
		if (!GetIsPurchased())
		{
			return 0f;
		}
		JSONNode jSONNode = JSON.Parse(CPlayerPrefs.GetString("iap_purchased_sku_list", ""));
		if (jSONNode != null)
		{
			float num = 0f;
			foreach (JSONNode item in jSONNode.AsArray)
			{
				if ((float)item["price"] > num)
				{
					num = item["price"];
				}
			}
			return num;
		}
		return 0f;
	}

	/// <summary>
	/// Inclusive comparison: a stored price equal to comparePrice counts as a match.
	/// </summary>
	public static bool IsPurchasedOrderAbovePrice(float comparePrice)
	{
		if (!GetIsPurchased())
		{
			return false;
		}
		JSONNode jSONNode = JSON.Parse(CPlayerPrefs.GetString("iap_purchased_sku_list", ""));
		if (jSONNode != null)
		{
			foreach (JSONNode item in jSONNode.AsArray)
			{
				if ((float)item["price"] >= comparePrice)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Uses exact, case-sensitive matching against each entry's sku field.
	/// </summary>
	public static bool IsPurchasedOrderContainSKu(string sku)
	{
		if (!GetIsPurchased())
		{
			return false;
		}
		JSONNode jSONNode = JSON.Parse(CPlayerPrefs.GetString("iap_purchased_sku_list", ""));
		if (jSONNode != null)
		{
			foreach (JSONNode item in jSONNode.AsArray)
			{
				if (string.Equals(item["sku"], sku))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gives the same maximum as GetHighestPurchasedOrderPrice, reading prices through AsFloat. It
	/// stays 0 when nothing parses.
	/// </summary>
	public static float GetPurchasedMax()
	{
		if (!GetIsPurchased())
		{
			return 0f;
		}
		float num = 0f;
		JSONNode jSONNode = JSON.Parse(CPlayerPrefs.GetString("iap_purchased_sku_list", ""));
		if (jSONNode != null)
		{
			foreach (JSONNode item in jSONNode.AsArray)
			{
				if (item["price"].AsFloat > num)
				{
					num = item["price"].AsFloat;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Checks the same four beginner skus that PayableUnit.IsBeginnerUnit recognises.
	/// </summary>
	public static bool IsBeginnerPackItemPurchased()
	{
		if (!GetIsPurchased())
		{
			return false;
		}
		JSONNode jSONNode = JSON.Parse(CPlayerPrefs.GetString("iap_purchased_sku_list", ""));
		if (jSONNode != null)
		{
			foreach (JSONNode item in jSONNode.AsArray)
			{
				if (string.Equals(item["sku"], "beginner_bundle_wor") || string.Equals(item["sku"], "beginner_bundle_2_wor") || string.Equals(item["sku"], "beginner_bundle2") || string.Equals(item["sku"], "beginner_bundle3"))
				{
					return true;
				}
			}
		}
		return false;
	}

	public static void SetIapGuideSource(string source)
	{
		CPlayerPrefs.SetString("iap_guide_source", source);
		CPlayerPrefs.Save();
	}

	public static string GetIapGuideSource()
	{
		// Returns null when no source has been stored.
		return CPlayerPrefs.GetString("iap_guide_source", null);
	}

	/// <summary>
	/// Disabling is always written. Enabling is persisted only while the guide has not been
	/// triggered and nothing has been purchased; otherwise the request is ignored and the property
	/// is unchanged.
	/// </summary>
	public static void SetIAPGuideEnabelShow(bool isEnbaleShow)
	{
		if (!isEnbaleShow || (!GetIsIAPGuideTriggered() && !GetIsPurchased()))
		{
			CPlayerPrefs.SetBool("iap_guide_enable_show", isEnbaleShow);
			CPlayerPrefs.Save();
			IAPGuideEnableShow = isEnbaleShow;
		}
	}

	public static void SetCurrentGuideIap(PayableUnit payableUnit)
	{
		// RecordIAPGuideEndTime compares against this stored sku, ignoring case.
		CPlayerPrefs.SetString("last_hill_guide_name", payableUnit.Sku);
	}

	/// <summary>
	/// The window is kept unchanged only when a positive limitTime is given, the unit's sku matches
	/// the last guide sku and the current window is still open, so reopening the same limited offer
	/// does not extend its countdown. Otherwise the end becomes server time plus limitTime hours,
	/// or 48 hours by default; a limitTime of 6 gives now + 21600. It stores both epoch seconds and
	/// a DateTime.
	/// </summary>
	public static void RecordIAPGuideEndTime(int limitTime = 0, PayableUnit payableUnit = null)
	{
		if (limitTime <= 0 || payableUnit == null || !StringUtil.IsEqualToIgnoreCase(payableUnit.Sku, CPlayerPrefs.GetString("last_hill_guide_name", null)) || !IsInIAPGuideShowTime())
		{
			int num = MonoSingleton<SyncData>.Instance.GetServerTimestamp() + ((limitTime > 0) ? (limitTime * 60 * 60) : 172800);
			CPlayerPrefs.SetInt("iap_guide_end_time", num);
			CPlayerPrefs.SetDateTime("last_iap_guide_end_time", MonoSingleton<SyncData>.Instance.ServerTime.AddHours((limitTime > 0) ? limitTime : 48));
			CPlayerPrefs.Save();
		}
	}

	public static void ResetIAPGuideEndTime()
	{
		// An end time of zero puts every server timestamp past it, so IsInIAPGuideShowTime returns
		// false and the time left shows 00:00:00.
		CPlayerPrefs.SetInt("iap_guide_end_time", 0);
		CPlayerPrefs.SetDateTime("last_iap_guide_end_time", MonoSingleton<SyncData>.Instance.ServerTime);
		CPlayerPrefs.Save();
	}

	public static int GetIAPGuideEndTime()
	{
		return CPlayerPrefs.GetInt("iap_guide_end_time", 0);
	}

	public static string GetIAPGuideTimeLeft()
	{
		int iAPGuideEndTime = GetIAPGuideEndTime();
		int serverTimestamp = MonoSingleton<SyncData>.Instance.GetServerTimestamp();
		if (serverTimestamp > iAPGuideEndTime)
		{
			return "00:00:00";
		}
		// For example, 3725 seconds splits into 1 hour, 2 minutes and 5 seconds, giving
		// "01:02:05". Hours are not capped, so a fresh default window reads 48:00:00.
		int secondsLeft = iAPGuideEndTime - serverTimestamp;
		int hours = Mathf.FloorToInt((float)secondsLeft / 3600f);
		int minutes = Mathf.FloorToInt((float)(secondsLeft - hours * 60 * 60) / 60f);
		int seconds = Mathf.FloorToInt(secondsLeft - hours * 60 * 60 - minutes * 60);
		return $"{hours:00}:{minutes:00}:{seconds:00}";
	}

	public static bool IsInIAPGuideShowTime()
	{
		int iAPGuideEndTime = GetIAPGuideEndTime();
		int serverTimestamp = MonoSingleton<SyncData>.Instance.GetServerTimestamp();
		// The comparison is strict, so reaching the end second already counts as expired.
		return iAPGuideEndTime > serverTimestamp;
	}

	/// <summary>
	/// A purchase takes precedence: 2 if purchased, 1 on IsHill without a purchase, 0 otherwise. It
	/// reads storage directly and does not refresh IsPurchased.
	/// </summary>
	public static int GetHillHeight()
	{
		if (CPlayerPrefs.GetBool("is_purchased", false))
		{
			return 2;
		}
		if (Reg.PlatformAPI.IsHill())
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// All three gates must pass: diamonds at most 300, level at least 18, and a
	/// TimeUtil.CalculateDays result of at least 2 since RecordHomeHillGuideTime. DateTime.MinValue
	/// stands in when the guide has never been shown.
	/// </summary>
	public static bool ShowShowHomeHillGuide()
	{
		if (CurrencyManager.DiamondCount > 300)
		{
			return false;
		}
		if (GameData.CurrentLevel < 18)
		{
			return false;
		}
		if (TimeUtil.CalculateDays(MonoSingleton<SyncData>.Instance.ServerTime, CPlayerPrefs.GetDateTime("key_last_home_hill_show_date", DateTime.MinValue)) < 2)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gates are checked in order. The current level must differ from the one saved by
	/// AddHillShowTimes, at least 30 minutes must have passed since RecordHillShow, there must be
	/// fewer than 4 shows today, and at least 2 levels must have been played today.
	/// </summary>
	public static bool ShouldShowHillGuide()
	{
		if (CurrencyManager.DiamondCount > 300)
		{
			return false;
		}
		int currentLevel = GameData.CurrentLevel;
		if (currentLevel < 18 || currentLevel == CPlayerPrefs.GetInt("last_hill_guide_level", 0))
		{
			return false;
		}
		if ((MonoSingleton<SyncData>.Instance.ServerTime - CPlayerPrefs.GetDateTime("key_last_hill_show_date", DateTime.MinValue)).TotalMinutes < 30.0)
		{
			return false;
		}
		if (GetHillShowTimesDay() >= 4)
		{
			return false;
		}
		if (GetPlayedLevelDay() >= 2)
		{
			return true;
		}
		return false;
	}

	private static int GetHillShowTimesDay()
	{
		return CPlayerPrefs.GetInt("iap_hill_times", 0);
	}

	/// <summary>
	/// Increments the daily and lifetime counters and remembers the level, which blocks a second
	/// guide on that same level.
	/// </summary>
	public static void AddHillShowTimes()
	{
		CPlayerPrefs.AddInt("iap_hill_times", 1);
		CPlayerPrefs.AddInt("iap_hill_times_all", 1);
		CPlayerPrefs.SetInt("last_hill_guide_level", GameData.CurrentLevel);
	}

	private static int GetHillShowTimesTotal()
	{
		return CPlayerPrefs.GetInt("iap_hill_times_all", 0);
	}

	private static int GetPlayedLevelDay()
	{
		return CPlayerPrefs.GetInt("level_played", 0);
	}

	public static void AddPlayedLevelDay()
	{
		// Feeds the two-levels-played gate in ShouldShowHillGuide.
		CPlayerPrefs.AddInt("level_played", 1);
	}

	public static void RecordHillShow()
	{
		// This timestamp drives the 30-minute gate in ShouldShowHillGuide.
		CPlayerPrefs.SetDateTime("key_last_hill_show_date", MonoSingleton<SyncData>.Instance.ServerTime);
		CPlayerPrefs.Save();
		IapEvent.LogGuideDialogShow();
	}

	public static void RecordHomeHillGuideTime()
	{
		CPlayerPrefs.SetDateTime("key_last_home_hill_show_date", MonoSingleton<SyncData>.Instance.ServerTime);
		CPlayerPrefs.Save();
	}

	/// <summary>
	/// On the first call the stored value is MinValue, so the counters reset. The timestamp is
	/// refreshed on every call, so a reset needs at least a day between two consecutive calls, not
	/// a new calendar day. This uses the device clock rather than SyncData.
	/// </summary>
	public static void ArrivalDoor()
	{
		DateTime lastArrivalTime = CPlayerPrefs.GetDateTime("last_arrivedoor_time", DateTime.MinValue);
		if ((DateTime.Now - lastArrivalTime).TotalDays >= 1.0)
		{
			CPlayerPrefs.SetInt("iap_hill_times", 0);
			CPlayerPrefs.SetInt("level_played", 0);
		}
		CPlayerPrefs.SetDateTime("last_arrivedoor_time", DateTime.Now);
		CPlayerPrefs.Save();
	}
}
