using System;
using System.Linq;
using AndroidStandIn;
using Xunit;

// The Android side (issue 5): a rewarded video in a level paying once through the ad bridge, and
// analytics (issue 25): events reaching the Android side, milestone events sent once, remote keys
// falling back to their defaults.
public class AndroidTests
{
    static GameRun AtHome(int level)
    {
        GameRun run = ServerTests.AtHome();
        GameData.SetCurrentLevel(level);
        return run;
    }

    [Fact]
    public void FreeCoinsVideoInALevelPaysOnce()
    {
        using (var run = AtHome(6))
        {
            run.Do("click Home/playButton", "wait 6", "click Synopsis/gameView/hud/freeCoinsButton", "wait 1");
            int before = CurrencyManager.DiamondCount;
            run.Do("click FreeCoinsDialog(Clone)/affirmButton", "wait 2");
            Assert.Contains("FreeCoinsClamDialog(Clone)/coinText: text \"+25\"", run.Screen());
            Assert.Equal(before, CurrencyManager.DiamondCount);
            run.Do("click FreeCoinsClamDialog(Clone)/clamButton", "wait 4");
            Assert.Equal(25, CurrencyManager.DiamondCount - before);
            Assert.DoesNotContain("FreeCoinsClamDialog", run.Screen());
            Assert.Equal(new[] { 4 }, Ads.Shown);
            run.Do("wait 5");
            Assert.Equal(25, CurrencyManager.DiamondCount - before);
        }
    }

    // A level finish sends its events to the Android side; the level-finish milestones whose
    // remote thresholds say 1 fire once, at the first finish only; the keys left unset keep their
    // defaults (100 for the high milestone), so that one does not fire.
    [Fact]
    public void LevelFinishMilestonesFireOnceAndUnsetKeysKeepTheirDefaults()
    {
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_AW_LFZ", "1");
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_LFZ", "1");
        try
        {
            using (var run = AtHome(1))
            {
                run.Do("click Home/playButton", "wait 5", "click ChapterTalkDialog(Clone)/nextButton", "wait 2",
                    "click letterBoxPrefab(Clone)[0]/clickButton", "click letterBoxPrefab(Clone)[1]/clickButton",
                    "click letterBoxPrefab(Clone)[2]/clickButton", "wait 6");
                Assert.Contains(Recorder.Calls, c => c.Kind == "analytics" && c.Name == "game" && c.Args[0] == "level_enter" && c.Args[1] == "L0001_0001");
                Assert.Contains(Recorder.Calls, c => c.Kind == "realtime" && c.Name == "level_finish" && c.Args[0] == "L0001_0001");
                RemoteAnalytics.OnLevelFinish(2);
                Assert.Single(Recorder.Calls, c => c.Kind == "firebase" && c.Name == "level_finish_1");
                Assert.Single(Recorder.Calls, c => c.Kind == "fb_app_event" && c.Name == "fb_mobile_level_achieved");
                Assert.DoesNotContain(Recorder.Calls, c => c.Name == "level_finish_100" || c.Name == "fb_mobile_spent_credits");
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_AW_LFZ", null);
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_EVT_FB_LFZ", null);
        }
    }
}
