/*
 * Drives a GameRun through screen commands and also calls RemoteAnalytics and UserStrategy
 * directly. It then checks what reached Recorder.Calls or Ads.Shown. Remote config comes from
 * REMOTE_CONFIG_ environment variables, and each test that sets one clears it in a finally block
 * so later tests see the defaults again. Most tests start from HomeTests.LaterLaunch and clear
 * Recorder just before the calls under test. They then count entries by kind and name, so a
 * milestone sent twice would show up as a count of 2.
 */
using System;
using System.Linq;
using AndroidStandIn;
using Xunit;

// Analytics, remote config and the ad schedule: events reach the Android stand-in,
// milestones fire once, remote keys fall back to their defaults; UserStrategy's schedule of
// level-clear videos and interstitials.
public class AnalyticsTests
{
    /// <summary>
    /// Counts recorded calls whose kind and name both match exactly; asserting 1 after two
    /// triggering calls is how the once-only rule is checked.
    /// </summary>
    static int Count(string kind, string name) => Recorder.Calls.Count(c => c.Kind == kind && c.Name == name);

    /// <summary>
    /// Types the answer by clicking, for each of its letters in order, the first remaining
    /// on-screen box whose letter image shows that letter.
    /// </summary>
    static void Solve(GameRun run, string answer)
    {
        // The screen is read once, before any click, so those lines decide every box that gets
        // clicked.
        string[] lines = run.Screen().Split('\n');
        foreach (char letter in answer)
        {
            // First throws when no remaining box shows the letter, so a wrong answer fails the
            // test instead of skipping a letter.
            string box = lines.First(l => l.EndsWith("/letterImage: image \"" + letter + "\"", StringComparison.Ordinal));
            // Dropping the used box stops a letter that appears twice in an answer from clicking
            // the same box again.
            lines = lines.Where(l => l != box).ToArray();
            // The click target is the box's path up to /letterImage with /clickButton appended, so
            // a line "X/letterImage: image \"G\"" gives "click X/clickButton".
            run.Do("click " + box.Substring(0, box.IndexOf("/letterImage")) + "/clickButton");
        }
    }

    /// <summary>
    /// Stores the level, the spin mark and today's landing date before any click, because the
    /// command script then clicks Home's play button and submits the ChapterTalkDialog as if both
    /// were on screen.
    /// </summary>
    static GameRun AtLevel(int level)
    {
        GameRun run = HomeTests.LaterLaunch();
        GameData.SetCurrentLevel(level);
        UserStrategy.MarkSpinned();
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        run.Do("wait 5", "click Home/playButton", "wait 5", "click ChapterTalkDialog(Clone)/submitButton", "wait 2");
        return run;
    }

    // With the level milestone moved to 12 by remote config, finishing level 12 sends it to
    // Facebook and Firebase once; a later finish sends nothing again.
    [Fact]
    public void LevelMilestoneReachesTheAndroidSideOnce()
    {
        // Both level milestones move to 12 so that clearing level 12 crosses them; the finally
        // block clears the variables even when an assert fails.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_LFZ", "12");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_AW_LFZ", "12");
        try
        {
            using (var run = AtLevel(12))
            {
                Solve(run, "GATE");
                run.Do("wait 10");
                Assert.Contains("LevelClearDialog(Clone)", run.Screen());
                Assert.Equal(1, Count("fb_app_event", "fb_mobile_level_achieved"));
                AndroidCall firebase = Assert.Single(Recorder.Calls, c => c.Kind == "firebase" && c.Name == "level_finish_12");
                // The info value must be 12 or 13, then @, then digits; the pattern accepts either
                // level.
                Assert.Matches("^\\{\"info\":\"1[23]@[0-9]+\"\\}$", firebase.Args[0]);
                // The high milestone keeps its default of 100.
                Assert.Equal(0, Count("fb_app_event", "fb_mobile_spent_credits"));
                // Calling OnLevelFinish directly with 13 checks that passing beyond the milestone
                // sends neither event again: both counts stay at 1.
                RemoteAnalytics.OnLevelFinish(13);
                Assert.Equal(1, Count("fb_app_event", "fb_mobile_level_achieved"));
                Assert.Equal(1, Count("firebase", "level_finish_12"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_LFZ", null);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_AW_LFZ", null);
        }
    }

    // Each milestone is sent at its threshold and never again: videos watched (1, then 30 and
    // 50), login days (3, with two videos watched), a rating.
    [Fact]
    public void MilestonesFireOnceEach()
    {
        using (var run = HomeTests.LaterLaunch())
        {
            run.Do("wait 3");
            // Clearing after start-up keeps events sent during launch out of the counts.
            Recorder.Clear();
            RemoteAnalytics.LogLFVideoAdShow();
            RemoteAnalytics.LogLFVideoAdShow();
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_add_to_wishlist"));
            Assert.Equal(1, Count("firebase", "finish_video_1"));

            // Starting at 28 puts the 30 threshold within reach: after one call nothing is sent
            // yet, and after three calls reward_video_30 has been sent exactly once.
            CPlayerPrefs.SetInt("free_coins_video_cnt_new", 28);
            RemoteAnalytics.LogVideoAdShow2();
            Assert.Equal(0, Count("firebase", "reward_video_30"));
            RemoteAnalytics.LogVideoAdShow2();
            RemoteAnalytics.LogVideoAdShow2();
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_achievement_unlocked"));
            Assert.Equal(1, Count("firebase", "reward_video_30"));
            // Likewise 49 puts the 50 threshold within the two calls that follow.
            CPlayerPrefs.SetInt("free_coins_video_cnt_new", 49);
            RemoteAnalytics.LogVideoAdShow2();
            RemoteAnalytics.LogVideoAdShow2();
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_search"));
            Assert.Equal(1, Count("firebase", "reward_video_50"));

            // A stored count of 2 with the last login yesterday makes this login day 3; the second
            // LogLogin on the same day leaves the count at 3 and sends nothing more.
            CPlayerPrefs.SetInt("login_daynum", 2);
            CPlayerPrefs.SetDateTime("last_record_login_datetime", DateTime.Now.AddDays(-1));
            RemoteAnalytics.LogLogin();
            RemoteAnalytics.LogLogin();
            Assert.Equal(3, CPlayerPrefs.GetInt("login_daynum", 0));
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_add_to_cart"));
            Assert.Equal(1, Count("firebase", "home_start_3"));

            RemoteAnalytics.LogRateUs();
            RemoteAnalytics.LogRateUs();
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_rate"));
            Assert.Equal(1, Count("firebase", "rate_us_5"));
        }
    }

    // A Facebook milestone waits for its remote switch; Firebase's does not.
    [Fact]
    public void SwitchedOffFacebookMilestoneFiresOnceSwitchedOn()
    {
        using (var run = HomeTests.LaterLaunch())
        {
            run.Do("wait 3");
            Recorder.Clear();
            // With the Facebook rate switch at 0, only Firebase's event goes out.
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_RUF_ON", "0");
            try
            {
                RemoteAnalytics.LogRateUs();
                Assert.Equal(0, Count("fb_app_event", "fb_mobile_rate"));
                Assert.Equal(1, Count("firebase", "rate_us_5"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_RUF_ON", null);
            }
            // Once the variable is cleared, the next call sends the Facebook event that was held
            // back, while Firebase's count stays at 1.
            RemoteAnalytics.LogRateUs();
            Assert.Equal(1, Count("fb_app_event", "fb_mobile_rate"));
            Assert.Equal(1, Count("firebase", "rate_us_5"));
        }
    }

    // Level 21 is an interstitial level of the local schedule with no level-clear video button:
    // its clear shows the interstitial placement; an ad-free player sees none.
    [Theory]
    [InlineData(false, new[] { 2 })]
    [InlineData(true, new int[0])]
    public void LevelClearShowsTheScheduledInterstitial(bool adFree, int[] shown)
    {
        using (var run = AtLevel(21))
        {
            if (adFree)
            {
                // For the ad-free case, remove_ads is bought with billing answering as paid, and
                // the wait lets the purchase finish before the level is played.
                Billing.AnswerPaidForTests = true;
                PaymentController.Instance.GotoPayment(PayableUnit.Create("remove_ads", 6.99f, 0));
                run.Do("wait 3");
            }
            // Placements shown before the level clear are dropped, so only the clear's placements
            // are compared with the expected list.
            Ads.Shown.Clear();
            Solve(run, "WATCH");
            run.Do("wait 12");
            Assert.Contains("LevelClearDialog(Clone)", run.Screen());
            Assert.Equal(shown, Ads.Shown);
            // Billing is reset so the paid answer does not carry into other tests.
            Billing.Clear();
        }
    }

    // The local schedule: level-clear videos from level 10 on levels ending in 2, 4, 7, 9;
    // interstitials every 50th level to 20, every 3rd to 80, then every level.
    [Theory]
    [InlineData(9, false, false)]
    [InlineData(12, true, false)]
    [InlineData(15, false, false)]
    [InlineData(24, true, true)]
    [InlineData(80, false, false)]
    [InlineData(81, false, true)]
    public void LocalAdSchedule(int level, bool levelClearVideo, bool interstitial)
    {
        using (var run = new GameRun())
        {
            // Traced: 12 is at least 10 and ends in 2, so it gets a video but no interstitial. 24
            // ends in 4 and is a multiple of 3 up to 80, so it gets both. 80 is not a multiple of
            // 3, so it gets neither. 81 is past 80, so it gets an interstitial.
            Assert.Equal(levelClearVideo, UserStrategy.ShouldShowLevelClearAd(level));
            Assert.Equal(interstitial, UserStrategy.ShouldLoadInterstialAd(level));
        }
    }

    // Server triggers replace the schedule; an interstitial waits out its interval, and, where the
    // server asks, a minute after a rewarded video.
    [Fact]
    public void ServerTriggersAndIntervalsGateTheAds()
    {
        // With the server list [3,8], the expected answers are a video for 23 and none for 8 or
        // 12.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_LEVELREWARD", "[3,8]");
        // A single trigger entry for level 100 with times 2, plus a 120-second interval, under
        // which level 30 passes and 31 does not.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_INTERSTIAL", "{\"multiple\":[{\"level\":100,\"times\":2}],\"interval_enable\":1,\"interval\":120}");
        // This switch is what lets a recent rewarded video block an interstitial.
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_VIDEO_INTERVAL", "1");
        try
        {
            using (var run = new GameRun())
            {
                Assert.True(UserStrategy.ShouldShowLevelClearAd(23));
                Assert.False(UserStrategy.ShouldShowLevelClearAd(8));
                Assert.False(UserStrategy.ShouldShowLevelClearAd(12));

                Assert.True(UserStrategy.ShouldShowInterstialAd(30));
                Assert.False(UserStrategy.ShouldShowInterstialAd(31));
                // Recording a show time now puts the 120-second interval in force, so level 30 is
                // refused.
                CPlayerPrefs.RecordInterstialShowTime();
                Assert.False(UserStrategy.ShouldShowInterstialAd(30));
                // Backdating the last show by 121 seconds puts it just past the 120-second
                // interval, so level 30 passes again.
                CPlayerPrefs.SetInt("last_show_interstial_time", TimeUtil.GetCurrentUnixTimeStamp() - 121);
                Assert.True(UserStrategy.ShouldShowInterstialAd(30));
                // A rewarded video 30 seconds ago falls inside the minute, so the interstitial is
                // refused even though its own interval has passed.
                CPlayerPrefs.SetInt("last_video_ad_show_time", TimeUtil.GetCurrentUnixTimeStamp() - 30);
                Assert.False(UserStrategy.ShouldShowInterstialAd(30));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_LEVELREWARD", null);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_INTERSTIAL", null);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_VIDEO_INTERVAL", null);
        }
    }

    /// <summary>
    /// Pausing and resuming at Home must send exactly one recordCurrentStatus call, whose fourth
    /// argument is the diamond count as text.
    /// </summary>
    [Fact]
    public void PauseAtHomeRecordsThePlayersStatus()
    {
        using (var run = HomeTests.LaterLaunch())
        {
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            run.Do("wait 5");
            Recorder.Clear();
            run.Do("pause", "resume");
            AndroidCall status = Assert.Single(Recorder.Calls, c => c.Name == "recordCurrentStatus");
            Assert.Equal(CurrencyManager.DiamondCount.ToString(), status.Args[3]);
        }
    }
}
