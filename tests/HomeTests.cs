using System;
using System.IO;
using System.Linq;
using AndroidStandIn;
using UnityEngine;
using Xunit;

// Home and its dialogs: Home's level and diamonds, the prelude guide of a first launch,
// the day's sign-in reward by the stored streak, the welcome-back reward, settings kept across
// restarts, and Home's back key with the quit dialog.
public class HomeTests
{
    // A launch after the first one, in a fresh data folder: the game is booted, the stored launch
    // count says it has run before, and the session flags of an earlier run in this process are
    // cleared, as a new process would have them.
    internal static GameRun LaterLaunch()
    {
        // A new process starts with no listeners; objects of earlier runs in this one are gone.
        Reg.EventDispatcher.RemoveAllEventListeners();
        var run = new GameRun();
        CPlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        UserStrategy.Launch();
        Reg.isWelcomRewardClaimed = false;
        Reg.IsFirstEnterHomePage = true;
        Reg.ShouldNotShowIAPGuide = false;
        StandIn.Reset();
        return run;
    }

    [Fact]
    public void FirstLaunchPreludeTypesItsLinesAndEndsOnThePlayButton()
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        string output = PlayerProcess.Run(dir, "wait 8", "screen", "wait 3", "click PreludeGuide/continueButton", "wait 3",
            "click PreludeGuide/continueButton", "wait 3", "click PreludeGuide/continueButton", "wait 3", "screen", "quit");
        // The play button first shows in the last screen, which ends the prelude on its last line.
        int first = output.IndexOf("PreludeGuide/dialogText: text \"Life in");
        int last = output.IndexOf("Home/playButton: button");
        Assert.True(first >= 0 && last > first);
        Assert.Contains("PreludeGuide/dialogText: text \"Finding the answer word will lead me out.\"", output.Substring(last));
        Assert.DoesNotContain("PreludeGuide/continueButton", output.Substring(last));
    }

    [Fact]
    public void LaterLaunchShowsLevelAndDiamondsAndPaysTheDayRewardOncePerDay()
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        PlayerProcess.Run(dir, "wait 8", "quit");
        string second = PlayerProcess.Run(dir, "wait 5", "screen", "click LandingRewardDialog(Clone)/receiveButton", "wait 4", "quit");
        Assert.Contains("Home/dayText: text \"1\"", second);
        Assert.Contains("Home/coinText: text \"60\"", second);
        Assert.Contains("LandingRewardDialog(Clone)/scrollRect/Content/itemPrefab(Clone)[0]/dayText: text \"DAY 1\"", second);
        Assert.Contains("LandingRewardDialog(Clone)/scrollRect/Content/sevenItemPrefab(Clone)/dayText: text \"DAY 7\"", second);
        Assert.Contains("LandingRewardDialog(Clone)/scrollRect/Content/sevenItemPrefab(Clone)/Item: image \"notReceivedSevenGiftSpr\"", second);
        string third = PlayerProcess.Run(dir, "wait 5", "screen", "quit");
        Assert.Contains("Home/coinText: text \"105\"", third);
        Assert.DoesNotContain("LandingRewardDialog", third);
    }

    // An upgrade from the coin version: 2300 coins become 22 diamonds at the first launch, and they
    // are still there after a restart that came before any other diamond change.
    [Fact]
    public void LegacyCoinsBecomeDiamondsThatAreKeptAcrossARestart()
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"us_launch_count\":{\"type\":\"int\",\"value\":1}," +
            "\"user_coin_count\":{\"type\":\"int\",\"value\":2300}}");
        Assert.Contains("Home/coinText: text \"82\"", PlayerProcess.Run(dir, "wait 5", "screen", "quit"));
        Assert.Contains("Home/coinText: text \"82\"", PlayerProcess.Run(dir, "wait 5", "screen", "quit"));
    }

    // The stored streak (the day to pay next) and the days since the dialog last showed: the next
    // day pays the stored day, a missed day starts again at day 1, day 7 wraps to day 1.
    [Theory]
    [InlineData(1, 1, 45, 0, 2)]
    [InlineData(3, 1, 0, 2, 4)]
    [InlineData(5, 3, 45, 0, 2)]
    [InlineData(7, 1, 0, 3, 1)]
    public void SignInRewardPaysTheStoredDay(int storedDay, int daysAgo, int diamonds, int bombs, int nextDay)
    {
        using (var run = LaterLaunch())
        {
            CPlayerPrefs.SetInt("landing_reward_count", storedDay);
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now.AddDays(-daysAgo));
            run.Do("wait 5");
            int diamondsBefore = CurrencyManager.DiamondCount;
            int bombsBefore = CurrencyManager.GetFreeBombCount();
            run.Do("click LandingRewardDialog(Clone)/receiveButton", "wait 4");
            Assert.Equal(diamonds, CurrencyManager.DiamondCount - diamondsBefore);
            Assert.Equal(bombs, CurrencyManager.GetFreeBombCount() - bombsBefore);
            Assert.Equal(nextDay, CPlayerPrefs.GetInt("landing_reward_count", 1));
            Assert.DoesNotContain("LandingRewardDialog", run.Screen());
        }
    }

    // The phone-shell panel after 14 sign-ins: a valid mail sent while the panel still slides open
    // leaves it at the mail height, 788, not at the 1107 of the slide.
    [Fact]
    public void PhoneShellPanelTakesTheMailHeightWhenTheMailIsSent()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5");
            CPlayerPrefs.SetInt("landing_entity_reward_count", 3);
            var panel = UnityEngine.Object.Instantiate(Resources.Load<SignInReward>("SignInReward"));
            panel.Init();
            run.Do("wait 1", "click SignInReward(Clone)/dropDownButton", "wait 0.1",
                "type SignInReward(Clone)/mailInputField bob@example.com", "click SignInReward(Clone)/submitbutton", "wait 1");
            RectTransform bg = panel.GetComponentsInChildren<RectTransform>(true).First(t => t.name == "signInBg");
            Assert.Equal(new Vector2(1080f, 788f), bg.sizeDelta);
            Assert.Equal(-788f, bg.anchoredPosition.y);
        }
    }

    [Fact]
    public void WelcomeBackRewardPaysItsCoinsOnce()
    {
        using (var run = LaterLaunch())
        {
            // The previous launch was three days ago, as the Android side keeps it.
            File.WriteAllText(Path.Combine(run.DataDir, "AndroidStandIn.json"),
                "{\"launchedAt\":" + DateTimeOffset.UtcNow.AddDays(-3).ToUnixTimeSeconds() + "}");
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            run.Do("wait 5");
            Assert.Contains("FreeCoinsClamDialog(Clone)/coinText: text \"+25\"", run.Screen());
            int before = CurrencyManager.DiamondCount;
            run.Do("click FreeCoinsClamDialog(Clone)/clamButton", "wait 3");
            Assert.Equal(25, CurrencyManager.DiamondCount - before);
            Assert.Contains("Home/coinText: text \"" + CurrencyManager.DiamondCount + "\"", run.Screen());
            SceneNavigator.GoHome();
            run.Do("wait 3");
            Assert.DoesNotContain("FreeCoinsClamDialog", run.Screen());
            Assert.Equal(25, CurrencyManager.DiamondCount - before);
        }
    }

    // The reward's coins spread around the coin object, wherever it stands, before they fly to the
    // counter (the stand-in's spread radius is 0, so they stay on it).
    [Fact]
    public void RewardCoinsSpreadAroundTheirCoinObject()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5");
            var ani = UnityEngine.Object.Instantiate(Resources.Load<AddDiamondsDialog>("Dialogs/AddDiamondsDialog")).GetComponentInChildren<AddDimondsAni>();
            ani.transform.position = new Vector3(3, 2, 0);
            ani.Creat(1, null);
            run.Do("wait 0.8");
            Transform[] coins = ani.transform.Cast<Transform>().Where(c => c.name == "coinPre(Clone)").ToArray();
            Assert.Equal(3, coins.Length);
            Assert.All(coins, c => Assert.Equal(0f, Vector3.Distance(c.position, ani.transform.position), 3));
        }
    }

    // Each switch flips once in the first run; the second run flips music back on, which it can
    // only do from the stored "off".
    [Fact]
    public void SettingsSwitchesAreKeptAcrossRestarts()
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        PlayerProcess.Run(dir, "wait 8", "quit");
        PlayerProcess.Run(dir, "wait 5", "click LandingRewardDialog(Clone)/receiveButton", "wait 4", "click Home/settingsButton", "wait 1",
            "click SettingsDialog(Clone)/musicButton", "click SettingsDialog(Clone)/soundButton",
            "click SettingsDialog(Clone)/hapticButton", "click SettingsDialog(Clone)/notificationButton", "quit");
        PlayerProcess.Run(dir, "wait 5", "click Home/settingsButton", "wait 1", "click SettingsDialog(Clone)/musicButton", "quit");
        string prefs = File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));
        Assert.Matches("\"options_bg_muisc_on\": \\{\\s*\"type\": \"int\",\\s*\"value\": 1", prefs);
        Assert.Matches("\"options_button_sound_on\": \\{\\s*\"type\": \"int\",\\s*\"value\": 0", prefs);
        Assert.Matches("\"options_haptic_on\": \\{\\s*\"type\": \"int\",\\s*\"value\": 0", prefs);
        Assert.Contains("\"notificationOn\":false", File.ReadAllText(Path.Combine(dir, "AndroidStandIn.json")));
    }

    // The drop-down menu's music switch: off stops Home's background music, on plays it again.
    [Fact]
    public void DropDownMenuMusicSwitchStopsAndStartsTheMusic()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5");
            var menu = UnityEngine.Object.Instantiate(Resources.Load<DropDownMenu>("DropDownMenu"));
            menu.Initialize();
            // The prefab's looping track.
            AudioSource music = AudioManager.Instance.GetComponentsInChildren<AudioSource>(true).First(a => a.name == "mergeBgmAudioSource");
            music.clip = new AudioClip();
            music.loop = true;
            SoundHelper.StartMergeBackground();
            Assert.True(music.isPlaying);
            run.Do("click DropDownMenu(Clone)/musicButton/triggerButton");
            Assert.False(GameOptions.Instance.IsBgMusicOn);
            Assert.False(music.isPlaying);
            run.Do("click DropDownMenu(Clone)/musicButton/triggerButton");
            Assert.True(GameOptions.Instance.IsBgMusicOn);
            Assert.True(music.isPlaying);
        }
    }

    [Fact]
    public void SettingsButtonsReachThePlatform()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5", "click LandingRewardDialog(Clone)/receiveButton", "wait 4", "click Home/settingsButton", "wait 1",
                "click SettingsDialog(Clone)/feedbackButton", "click SettingsDialog(Clone)/shareButton",
                "click SettingsDialog(Clone)/giftCodeButton", "wait 1");
            Assert.Contains("GiftCodeDialog(Clone)", run.Screen());
            Assert.Contains(Recorder.Calls, c => c.Name == "showFAQ" && c.Args[0] == "1");
            Assert.Contains(Recorder.Calls, c => c.Name == "shareApp");
            run.Do("key escape", "wait 1", "click SettingsDialog(Clone)/rateUSButton", "wait 1");
            Assert.Contains("RateUsDialog(Clone)/starSlider", run.Screen());
            Assert.DoesNotContain("SettingsDialog(Clone)", run.Screen());
            run.Do("click RateUsDialog(Clone)/closeButton", "wait 1");
            Assert.Contains("SettingsDialog(Clone)/rateUSButton", run.Screen());
        }
    }

    // A button's content moves down while pressed and back up on release, to where it was, however
    // quick the taps.
    [Fact]
    public void QuickTapsBringAButtonsContentBackToItsPlace()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5");
            var press = new GameObject("button", typeof(RectTransform)).AddComponent<AdjustButtonContent>();
            press.content = new GameObject("content", typeof(RectTransform));
            press.content.transform.SetParent(press.transform);
            for (int i = 0; i < 3; i++)
            {
                press.OnPointerDown(null);
                run.Do("wait 0.05");
                press.OnPointerUp(null);
                run.Do("wait 0.05");
            }
            run.Do("wait 0.5");
            Assert.Equal(0f, press.content.transform.localPosition.y, 3);
        }
    }

    [Fact]
    public void BackKeyClosesTheTopDialogThenAsksToQuit()
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5", "click LandingRewardDialog(Clone)/receiveButton", "wait 4", "click Home/shopButton", "wait 1", "key escape", "wait 1");
            Assert.DoesNotContain("ShopDialog(Clone)", run.Screen());
            run.Do("key escape", "wait 1", "click QuitGameDialog(Clone)/playOnButton", "wait 1");
            Assert.DoesNotContain("QuitGameDialog", run.Screen());
            Assert.False(Application.QuitRequested);
            run.Do("key escape", "wait 1", "click QuitGameDialog(Clone)/yesButton");
            Assert.True(Application.QuitRequested);
        }
    }

    // The how-to-play dialog of a level's HUD loops its tutorial animation while it is open, and its
    // close stops the loop.
    [Fact]
    public void HowToPlayDialogStopsItsAnimationWhenItCloses()
    {
        using (var run = LaterLaunch())
        {
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            GameData.SetCurrentLevel(14);
            run.Do("wait 5", "click Home/playButton", "wait 5", "click Synopsis/gameView/hud/howToPlayButton", "wait 2");
            var dialog = UnityEngine.Object.FindObjectOfType<HowToPlayDialog>();
            var tutorial = (DG.Tweening.Sequence)typeof(HowToPlayDialog)
                .GetField("tweenerOne", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog);
            Assert.True(DG.Tweening.TweenExtensions.IsPlaying(tutorial));
            run.Do("key escape", "wait 1");
            Assert.Null(UnityEngine.Object.FindObjectOfType<HowToPlayDialog>());
            Assert.False(DG.Tweening.TweenExtensions.IsPlaying(tutorial));
        }
    }

    // Stars are chosen on the slider, then the finger lifts: five
    // stars go on to the store-rating dialog, fewer show submit, which opens the FAQ; lifting with
    // no star chosen does nothing.
    [Theory]
    [InlineData(1f, "rateUs")]
    [InlineData(0.5f, "showFAQ")]
    public void RateUsSendsTheRatingThroughThePlatform(float stars, string platformCall)
    {
        using (var run = LaterLaunch())
        {
            run.Do("wait 5", "click LandingRewardDialog(Clone)/receiveButton", "wait 4", "click Home/settingsButton", "wait 1",
                "click SettingsDialog(Clone)/rateUSButton", "wait 1", "click RateUsDialog(Clone)/starSlider", "wait 1");
            Assert.DoesNotContain("RateUsDialog(Clone)/submitButton", run.Screen());
            run.Do("type RateUsDialog(Clone)/starSlider " + stars.ToString(System.Globalization.CultureInfo.InvariantCulture),
                "click RateUsDialog(Clone)/starSlider", "wait 1");
            run.Do(stars == 1f ? "click RateUsSubmitDialog(Clone)/submitButton" : "click RateUsDialog(Clone)/submitButton", "wait 1");
            Assert.DoesNotContain("RateUs", run.Screen());
            Assert.Contains("SettingsDialog(Clone)/rateUSButton", run.Screen());
            Assert.Single(Recorder.Calls, c => c.Name == platformCall);
            Assert.Equal(stars == 1f ? 1 : 0, Recorder.Calls.Count(c => c.Name == "rate_us_5"));
        }
    }

    // A level's thumbs-down opens the feedback dialog: a ticked reason is sent with an empty message.
    [Fact]
    public void FeedbackSendsItsTickedReasonsWithoutAMessage()
    {
        using (var run = LaterLaunch())
        {
            GameData.SetCurrentLevel(12);
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            run.Do("wait 5", "click Home/playButton", "wait 5", "click Synopsis/gameView/hud/feedbackButton", "wait 1",
                "click PreferDialog(Clone)/dislikeButton", "wait 1", "click FeedbackDialog(Clone)/tipsToggle[1]",
                "click FeedbackDialog(Clone)/submitButton", "wait 1");
            Assert.DoesNotContain("FeedbackDialog", run.Screen());
            AndroidCall sent = Assert.Single(Recorder.Calls, c => c.Name == "feedback" && c.Args[0] == "message");
            Assert.Equal("{\"level\":\"12\",\"reasons\":\"Extra word doesn’t work\",\"message\":\"\"}", sent.Args[1]);
        }
    }

    // Home shows the tool of the player's next level and the items unlocked so far (the game's data
    // table): after level 9 the stick and the candle; after 15 the spoon, the candle and the poster.
    [Theory]
    [InlineData(9, "escapeTools[0]/iconImage: image \"tool_stick\"|escapeItems[0]/iconImage: image \"item_candle\"")]
    [InlineData(15, "escapeTools[1]/iconImage: image \"tool_spoon\"|escapeItems[0]/iconImage: image \"item_candle\"|escapeItems[1]/iconImage: image \"item_poster\"")]
    public void HomeShowsTheEscapeObjectsOfThePlayersLevel(int maxPassedLevel, string shown)
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"us_launch_count\":{\"type\":\"int\",\"value\":1}," +
            "\"max_passed_level\":{\"type\":\"int\",\"value\":" + maxPassedLevel + "}}");
        using (var run = new GameRun(dir))
        {
            run.Do("wait 5");
            string[] escape = run.Screen().Split('\n').Where(l => l.StartsWith("Home/escape")).Select(l => l.Substring(5).TrimEnd('\r')).ToArray();
            Assert.Equal(shown.Split('|'), escape);
        }
    }

    // With cross mode switched on by remote config, its button shows but asks for level 20 first.
    [Fact]
    public void HomeButtonsOpenTheirScreens()
    {
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", "1");
        try
        {
            using (var run = LaterLaunch())
            {
                CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
                run.Do("wait 5", "click Home/crossChallengeButton", "wait 1");
                Assert.Contains("Toast(Clone)/toastText: text \"Complete level 20 to unlock\"", run.Screen());
                run.Do("wait 2", "click Home/challengeButton", "wait 1");
                Assert.Contains("ChallengeEntranceDialog(Clone)/closeButton", run.Screen());
                run.Do("key escape", "wait 1", "click Home/levelListButton", "wait 2");
                Assert.Contains("LevelListDialogB(Clone)/chapterText: text \"Chapter 1\"", run.Screen());
                run.Do("key escape", "wait 1", "click Home/playButton", "wait 5");
                Assert.Contains("Synopsis/gameView/hud/missionText: text \"1\"", run.Screen());
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", null);
        }
    }
}
