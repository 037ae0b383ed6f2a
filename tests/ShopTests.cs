using System;
using System.Linq;
using AndroidStandIn;
using Xunit;

// The shop and the offers: ShopDialog built from IapStrategy's units, purchases through
// PaymentController and the billing stand-in (unpaid, or paid by the test-only switch), the
// payment-failed dialog, the new-idea row, and the timed offer with its float entry.
public class ShopTests
{
    /// <summary>
    /// Path prefix of the shop list's rows in the screen dump; rows of the same prefab are told
    /// apart by the [n] index after their name.
    /// </summary>
    const string Content = "ShopDialog(Clone)/scrollRect/Content/";

    static GameRun NewRun()
    {
        // Clears every listener on the shared dispatcher first, so listeners registered earlier in
        // this process do not receive this run's events.
        Reg.EventDispatcher.RemoveAllEventListeners();
        return new GameRun();
    }

    static GameRun AtHome()
    {
        // The landing date stamped as now and the 5-second wait bring the later launch to Home, as
        // AtHome in ServerTests does.
        GameRun run = HomeTests.LaterLaunch();
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        run.Do("wait 5");
        return run;
    }

    [Fact]
    public void ShopListsThePacksAndAnUnpaidPurchaseEndsInThePaymentFailedDialog()
    {
        using (var run = AtHome())
        {
            int diamonds = CurrencyManager.DiamondCount;
            run.Do("click Home/shopButton", "wait 1");
            string shop = run.Screen();
            Assert.Contains(Content + "shopPackageItemPrefab(Clone)[0]/bonusText: text \"Big Sale\"", shop);
            Assert.Contains(Content + "shopPackageItemPrefab(Clone)[0]/priceText: text \"$19.99\"", shop);
            Assert.Contains(Content + "shopPackageItemPrefab(Clone)[1]/bonusText: text \"VIP Bundle\"", shop);
            Assert.Contains(Content + "shopBuyItemPrefab(Clone)[0]/creditText: text \"13500\"", shop);
            Assert.Contains(Content + "addMoreItemPrefab(Clone)/button", shop);

            run.Do("click " + Content + "shopPackageItemPrefab(Clone)[0]/buyButton", "wait 1");
            Assert.Contains("PaymentFailedDialog(Clone)/retryButton", run.Screen());
            run.Do("click PaymentFailedDialog(Clone)/retryButton", "wait 1");
            // Two purchases of big_sale: the first buy plus the retry, which asks billing for the
            // same pack again.
            Assert.Equal(2, Billing.Purchases.Count(sku => sku == "big_sale"));
            run.Do("click PaymentFailedDialog(Clone)/supportButton", "click PaymentFailedDialog(Clone)/closeButton", "wait 1");
            Assert.Contains(Recorder.Calls, c => c.Name == "sendFeedback");
            Assert.DoesNotContain("PaymentFailedDialog", run.Screen());
            Assert.Contains("ShopDialog(Clone)/closeButton", run.Screen());
            // Nothing was paid, so the diamond count is unchanged and IapStrategy still records no
            // purchase.
            Assert.Equal(diamonds, CurrencyManager.DiamondCount);
            Assert.False(IapStrategy.GetIsPurchased());
        }
    }

    [Fact]
    public void APaidPurchasePaysItsCreditsOnceAndHidesWhatItBought()
    {
        using (var run = AtHome())
        {
            // Billing is switched to paid answers here; Billing.Clear sits in finally so it runs
            // even when an assertion throws.
            Billing.AnswerPaidForTests = true;
            try
            {
                int diamonds = CurrencyManager.DiamondCount;
                run.Do("click Home/shopButton", "wait 1", "click " + Content + "addMoreItemPrefab(Clone)/button", "wait 1");
                // The row is found by its price text, and Player.PathOf turns it into the path
                // string that the click command takes.
                string path = Player.PathOf(UnityEngine.Object.FindObjectsOfType<ShopBuyItem>()
                    .First(i => i.PriceText.text == "$9.99").gameObject);
                run.Do("click " + path + "/buyButton", "wait 4");
                // Compared as a difference from the count before the shop opened: the $9.99 pack
                // adds 2940.
                Assert.Equal(2940, CurrencyManager.DiamondCount - diamonds);
                Assert.True(IapStrategy.GetIsPurchased());
                // The last argument compares the float to two decimal places.
                Assert.Equal(9.99f, IapStrategy.GetHighestPurchasedOrderPrice(), 2);

                string noAds = Player.PathOf(UnityEngine.Object.FindObjectsOfType<ShopBuyItem>()
                    .First(i => i.PriceText.text == "$6.99").gameObject);
                run.Do("click " + noAds + "/buyButton", "wait 2");
                // After it is bought, the $6.99 row's path is gone from the screen and the no-ads
                // flag is set.
                Assert.DoesNotContain(noAds, run.Screen());
                Assert.True(Reg.IsNOAdFree);
                // The delta is still 2940, so the no-ads purchase pays no diamonds.
                Assert.Equal(2940, CurrencyManager.DiamondCount - diamonds);
            }
            finally
            {
                Billing.Clear();
            }
        }
    }

    [Fact]
    public void NewIdeaRowAsksForAValidEmailBeforeSending()
    {
        using (var run = AtHome())
        {
            // Only the word is typed, so the first submit has no email address.
            run.Do("click Home/shopButton", "wait 1", "click " + Content + "addMoreItemPrefab(Clone)/button", "wait 1",
                "click " + Content + "newIdeaItemPrefb(Clone)/feedbackButton", "wait 1",
                "type NewIdeaDialog(Clone)/wordInputField PLANK", "click NewIdeaDialog(Clone)/submitButton", "wait 1");
            Assert.Contains("Toast(Clone)/toastText: text \"Please input an email address.\"", run.Screen());
            run.Do("type NewIdeaDialog(Clone)/nameInputField bob@example", "click NewIdeaDialog(Clone)/submitButton", "wait 1");
            // "bob@example" has no dot after the @, so it is refused with the format toast, and no
            // feedback call has been made yet.
            Assert.Contains("Toast(Clone)/toastText: text \"Email format is incorrect.\"", run.Screen());
            Assert.DoesNotContain(Recorder.Calls, c => c.Name == "feedback");
            run.Do("type NewIdeaDialog(Clone)/nameInputField bob@example.com", "click NewIdeaDialog(Clone)/submitButton", "wait 1");
            Assert.DoesNotContain("NewIdeaDialog", run.Screen());
            AndroidCall sent = Assert.Single(Recorder.Calls, c => c.Name == "feedback");
            // The second argument of the feedback call is the JSON payload, with the level sent as
            // the string "1".
            Assert.Equal("{\"level\":\"1\",\"email\":\"bob@example.com\",\"message\":\"PLANK\"}", sent.Args[1]);
        }
    }

    [Fact]
    public void TimedOfferOpensOnHomeAndItsFloatEntryCountsDownAndReopensIt()
    {
        // These variables are still set when the child player process runs after the using block,
        // since that process takes this process's environment.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_IS_HILL", "1");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_TEST_CONFIG",
            "{\"sku\":\"special_sale\",\"price\":9.99,\"old_price\":19.99,\"coins\":3000,\"hints\":5,\"limit_time\":24,\"off\":200,\"title\":\"Special Offer\"}");
        try
        {
            string dir;
            using (var run = HomeTests.LaterLaunch())
            {
                dir = run.DataDir;
                GameData.SetCurrentLevel(18);
                // Subtracting the count minus 100 leaves exactly 100 diamonds whatever the start,
                // e.g. 160 - 60 = 100.
                CurrencyManager.SubDiamond(CurrencyManager.DiamondCount - 100);
                CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
                run.Do("wait 7");
                string home = run.Screen();
                Assert.Contains("IAPGuideDialogNew(Clone)/priceText: text \"$9.99\"", home);
                Assert.Contains("IAPGuideDialogNew(Clone)/coinCntText: text \"3000\"", home);
                // limit_time 24 gives 24:00:00 at first, then 23:59:xx once a second has passed,
                // so the pattern accepts either hour.
                Assert.Matches("IAPGuideDialogNew\\(Clone\\)/timeText: text \"2[34]:[0-5][0-9]:[0-5][0-9]\"", home);
                Assert.Matches("Home/specialOffEntry/timeText: text \"2[34]:[0-5][0-9]:[0-5][0-9]\"", home);

                run.Do("click IAPGuideDialogNew(Clone)/closeButton", "wait 1");
                Assert.DoesNotContain("IAPGuideDialogNew", run.Screen());
                run.Do("click Home/specialOffEntry/button", "wait 1", "click IAPGuideDialogNew(Clone)/continueButton", "wait 1");
                // Continue buys the configured SKU through billing, which answers unpaid here,
                // hence the payment-failed dialog at the end.
                Assert.Equal(new[] { "special_sale" }, Billing.Purchases);
                AndroidCall click = Assert.Single(Recorder.Calls, c => c.Kind == "firebase" && c.Name == "purchase_click");
                // The event's JSON carries the configured coins, an empty "from" and price@sku in
                // "additional".
                Assert.Equal("{\"coins\":3000,\"from\":\"\",\"additional\":\"9.99@special_sale\"}", click.Args[0]);
                Assert.Contains("PaymentFailedDialog(Clone)", run.Screen());
            }
            // A later launch within the offer shows its entry again.
            Assert.Matches("Home/specialOffEntry/timeText: text \"2[34]:[0-5][0-9]:[0-5][0-9]\"", PlayerProcess.Run(dir, "wait 7", "screen", "quit"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_IS_HILL", null);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_TEST_CONFIG", null);
        }
    }

    // On the Hill platform the shop opened from Home (with a plain context) offers free coins as it
    // closes, and lists only the bundles; the offer plays the shop's video, whose reward pays 15 once
    // and closes the offer.
    [Fact]
    public void HillShopOffersFreeCoinsAsItClosesAndItsVideoPaysFifteenOnce()
    {
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_IS_HILL", "1");
        try
        {
            using (var run = AtHome())
            {
                int diamonds = CurrencyManager.DiamondCount;
                run.Do("click Home/shopButton", "wait 1");
                Assert.Contains(Content + "shopPackageItemPrefab(Clone)[1]/bonusText: text \"VIP Bundle\"", run.Screen());
                // With the Hill switch on, the shop lists package rows only, with no coin-pack
                // rows.
                Assert.DoesNotContain(Content + "shopBuyItemPrefab", run.Screen());
                run.Do("click ShopDialog(Clone)/closeButton", "wait 1");
                Assert.DoesNotContain("ShopDialog(Clone)", run.Screen());
                // Closing the shop opened the free-coins dialog; watching shows the ad recorded in
                // Ads.Shown.
                run.Do("click ShopFreeCoinsDialog(Clone)/watchButton", "wait 4");
                Assert.Equal(new[] { 6 }, Ads.Shown);
                Assert.DoesNotContain("ShopFreeCoinsDialog(Clone)", run.Screen());
                // The ad reward is dispatched by hand; the 15-diamond delta is checked after the
                // wait.
                Reg.EventDispatcher.DispatchEvent(AppEventType.ShopAdRewarded);
                run.Do("wait 4");
                Assert.Equal(15, CurrencyManager.DiamondCount - diamonds);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_IS_HILL", null);
        }
    }

    // The first unit follows the shop's view count (nine views a cycle); the plain list keeps its
    // order; after a purchase, coin packs and bundles not dearer than it start hidden.
    [Theory]
    [InlineData(0, "big_sale")]
    [InlineData(3, "lucky_sale")]
    [InlineData(6, "special_sale")]
    [InlineData(9, "big_sale")]
    public void ShopOrderOpensWithTheSaleOfTheViewCount(int views, string first)
    {
        using (var run = NewRun())
        {
            // The seeded view count picks the first unit: 0, 3 and 6 give three different sales,
            // and 9 gives big_sale again, as 0 does.
            CPlayerPrefs.SetInt(IapStrategy.SHOP_VIEWED_COUNT, views);
            var units = IapStrategy.GetShopOrderList();
            Assert.Equal(first, units[0].Sku);
            Assert.Equal(new[] { "vip_bundle", "giant_bundle", "mega_bundle", "super_bundle", "big_bundle", "beginner_bundle",
                "mega_coin_pack", "large_coin_pack", "medium_coin_pack", "small_coin_pack", "tiny_coin_pack", "remove_ads" },
                units.Skip(1).Select(u => u.Sku));
            // With no purchase recorded, only these units are shown when the shop opens.
            Assert.Equal(new[] { "vip_bundle", "giant_bundle", "mega_coin_pack", "large_coin_pack", "remove_ads" },
                units.Skip(1).Where(u => u.IsEnterShow).Select(u => u.Sku));
        }
    }

    [Fact]
    public void ShopOrderAfterAPurchaseShowsOnlyDearerPacks()
    {
        using (var run = NewRun())
        {
            IapStrategy.SetPurchased();
            // Recording super_bundle at 12.99 adds mega_bundle to the shown list and leaves
            // super_bundle, the cheaper bundles and the smaller coin packs hidden.
            IapStrategy.RecordPurchasedSKU("super_bundle", 12.99f);
            var shown = IapStrategy.GetShopOrderList().Skip(1).Where(u => u.IsEnterShow).Select(u => u.Sku);
            Assert.Equal(new[] { "vip_bundle", "giant_bundle", "mega_bundle", "mega_coin_pack", "large_coin_pack", "remove_ads" }, shown);
        }
    }

    // The offer's counters reset once a day has passed since the last arrival; the in-level offer
    // wants level 18, at most 300 diamonds, two levels played today, fewer than four shows today
    // and half an hour since the last.
    [Fact]
    public void TimedOfferCountersResetDailyAndGateTheInLevelOffer()
    {
        using (var run = NewRun())
        {
            run.Do("wait 3");
            GameData.CurrentLevel = 18;
            // Leaves 301 diamonds, one over the limit; after the single diamond taken at 530, 300
            // passes, so the limit includes 300.
            CurrencyManager.SubDiamond(CurrencyManager.DiamondCount - 301);
            IapStrategy.AddPlayedLevelDay();
            IapStrategy.AddPlayedLevelDay();
            Assert.False(IapStrategy.ShouldShowHillGuide());
            CurrencyManager.SubDiamond(1);
            Assert.True(IapStrategy.ShouldShowHillGuide());
            // level_played at 1 is below the two levels a day needed.
            CPlayerPrefs.SetInt("level_played", 1);
            Assert.False(IapStrategy.ShouldShowHillGuide());
            IapStrategy.AddPlayedLevelDay();
            // Levels played are back at two, but a show recorded just now fails the half-hour
            // rule.
            IapStrategy.RecordHillShow();
            Assert.False(IapStrategy.ShouldShowHillGuide());

            // The last show moved an hour back clears the half-hour rule, and four recorded shows
            // reach the daily limit, so the guide stays closed.
            CPlayerPrefs.SetDateTime("key_last_hill_show_date", DateTime.Now.AddHours(-1));
            for (int i = 0; i < 4; i++)
                IapStrategy.AddHillShowTimes();
            GameData.CurrentLevel = 19;
            Assert.False(IapStrategy.ShouldShowHillGuide());

            IapStrategy.ArrivalDoor();
            // A second arrival within a day keeps the show count at 4.
            Assert.Equal(4, CPlayerPrefs.GetInt("iap_hill_times", 0));
            CPlayerPrefs.SetDateTime("last_arrivedoor_time", DateTime.Now.AddDays(-1));
            // With the last arrival moved a day back, the next arrival resets both the show count
            // and the levels played, so the guide is closed again for lack of played levels.
            IapStrategy.ArrivalDoor();
            Assert.Equal(0, CPlayerPrefs.GetInt("iap_hill_times", 0));
            Assert.Equal(0, CPlayerPrefs.GetInt("level_played", 0));
            Assert.False(IapStrategy.ShouldShowHillGuide());
        }
    }
}
