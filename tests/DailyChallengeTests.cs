/*
 * Tests the daily challenge by booting the game with GameRun, either clicking through Home's
 * entrance or calling ChallengeGameData and the reward dialog directly. Each test seeds its own
 * data folder with a PlayerPrefs.json, and later days are simulated by shifting or storing dates
 * in that file. The helpers find letter boxes in OperatingZone by letter, tap them through their
 * scene paths and submit. Results are read from the printed screen, from CurrencyManager and from
 * CPlayerPrefs. Since game state is static, Box and State read whichever level is open at the
 * moment of the call.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The daily challenge (entrance, three levels a day with submit, the day-1 guide, win and day
// rewards, the seven-day streak strip).
public class DailyChallengeTests
{
    const string Submit = "click DailyChallenge/gameView/SubmitButton";
    /// <summary>
    /// After each guide message the tests click this twice, waiting after each click, before the
    /// board is used again.
    /// </summary>
    const string Captain = "click CaptainSayingDialog(Clone)/myButton";

    // A data folder of a player past level 30 (the challenge's unlock) whose main-story guides are done
    // and who has never opened the daily challenge.
    static string DataDir(string morePrefs = "")
    {
        // A new temporary folder per call, so no two runs share saved prefs.
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        // Each pref is an object with a type and a value. morePrefs goes right after the opening
        // brace, so it must end with a comma, as the entry built in TheChallengeOpensOnceADay
        // does. all_challenge_guides_completed at 0 is what lets the day-1 guide show.
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"),
            "{" + morePrefs + "\"us_launch_count\":{\"type\":\"int\",\"value\":1}," +
            "\"max_passed_level\":{\"type\":\"int\",\"value\":30},\"current_level\":{\"type\":\"int\",\"value\":31}," +
            "\"all_guides_completed_v10\":{\"type\":\"int\",\"value\":1},\"all_challenge_guides_completed\":{\"type\":\"int\",\"value\":0}}");
        return dir;
    }

    // Every date saved in the data folder, moved back by the given days: the next start is that much later.
    static void MoveSavedDatesBack(string dir, int days)
    {
        string file = Path.Combine(dir, "PlayerPrefs.json");
        JsonNode prefs = JsonNode.Parse(File.ReadAllText(file));
        foreach (var entry in prefs.AsObject())
        {
            string value = entry.Value["value"].ToString();
            // Only values with a colon are tried as dates, so plain numbers such as 30 are never
            // read as dates. Parsing and writing both use the current culture.
            if (value.Contains(':') && DateTime.TryParse(value, out DateTime date))
                entry.Value["value"] = date.AddDays(-days).ToString();
        }
        // For example, a last_challenge_time moved back one day makes the next start see the
        // challenge as last played yesterday.
        File.WriteAllText(file, prefs.ToJsonString());
    }

    static GameRun OpenChallenge(string dir)
    {
        var run = new GameRun(dir);
        // Clicks Home's challenge button, then the entrance's third button; the waits give each
        // dialog and the level time to appear.
        run.Do("wait 3", "click Home/challengeButton", "wait 1", "click ChallengeEntranceDialog(Clone)/challengeButton_3", "wait 3");
        return run;
    }

    /// <summary>
    /// Only active boxes count, and a tapped box is hidden (see the guide test). So a second tap on
    /// a repeated letter reaches the next box that has it.
    /// </summary>
    static LetterBox Box(char letter) =>
        OperatingZone.Instance.letterBoxes.First(b => b.LetterInfo.Letter == letter && b.gameObject.activeSelf);

    static void Tap(GameRun run, string letters)
    {
        // The path is looked up at each tap, after the previous tap has already hidden its box.
        foreach (char c in letters)
            run.Do("click " + Player.PathOf(Box(c).gameObject) + "/clickButton");
    }

    static void Play(GameRun run, string word)
    {
        Tap(run, word);
        // The four-second wait leaves time for the result, such as a guide message or the win
        // dialog.
        run.Do(Submit, "wait 4");
    }

    /// <summary>
    /// Unlike Box, this also matches hidden boxes, so it can read the colour of a letter that was
    /// already tapped.
    /// </summary>
    static ColorState State(char letter) => OperatingZone.Instance.letterBoxes.First(b => b.LetterInfo.Letter == letter).LetterInfo.state;

    // The strip's seven day images marked as collected.
    static int DaysCollected(GameRun run) =>
        Regex.Matches(run.Screen(), @"ChallengeRewardDialog\(Clone\)/rewardArea/rewardImages\[\d\]: image ""overImageSprite""").Count;

    [Fact]
    public void DayOneWithItsGuideThenDayTwoADayLaterWithTheStreak()
    {
        string dir = DataDir();
        using (var run = OpenChallenge(dir))
        {
            int diamonds = CurrencyManager.DiamondCount;
            Assert.Contains("Welcome to daily challenge mode.", run.Screen());
            run.Do(Captain, "wait 3", Captain, "wait 2");
            Assert.Contains("Tap the first letter", run.Screen());

            Play(run, "CAT");
            Assert.Contains("Great! Letters in mystery words", run.Screen());
            // The first level's answer is TEAM (won below): C is not in it, while A and T are.
            Assert.Equal(new[] { ColorState.GRAY, ColorState.YELLOW, ColorState.YELLOW }, "CAT".Select(State));
            run.Do(Captain, "wait 3", Captain, "wait 2");

            Play(run, "GEM");
            Assert.Contains("Great, you found all letters in mystery word", run.Screen());
            // After CAT and GEM, all four letters of TEAM have turned blue.
            Assert.All("TEAM", c => Assert.Equal(ColorState.BLUE, State(c)));
            run.Do(Captain, "wait 3", Captain, "wait 2");

            Play(run, "TEAM");
            Assert.Contains("ChallengeWinDialog(Clone)/coinText: text \"+4\"", run.Screen());
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");
            Assert.Contains("hud/missionText: text \"2/3\"", run.Screen());
            Play(run, "PLANT");
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");
            Play(run, "HORSE");
            Assert.Contains("ChallengeWinDialog(Clone)/titleText: text \"CHALLENCE CLEAR!\"", run.Screen());
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");

            Assert.Equal(1, DaysCollected(run));
            // The three levels pay 4, 6 and 10, and the day-1 reward pays 60; this is the same 60
            // as the first row of TheDayRewardAndTheStreakStrip.
            Assert.Equal(diamonds + 4 + 6 + 10 + 60, CurrencyManager.DiamondCount);
            run.Do("click ChallengeRewardDialog(Clone)/homeBtn", "wait 3");
        }

        // The second start then treats the first day's play as yesterday's, so the streak goes on.
        MoveSavedDatesBack(dir, 1);
        using (var run = OpenChallenge(dir))
        {
            int diamonds = CurrencyManager.DiamondCount;
            string screen = run.Screen();
            Assert.Contains("hud/missionText: text \"1/3\"", screen);
            // The guide belongs to day one only, so the second day opens with no captain dialog.
            Assert.DoesNotContain("CaptainSayingDialog", screen);
            Play(run, "GLOVE");
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");
            Play(run, "CLOUD");
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");
            Play(run, "STORM");
            run.Do("click ChallengeWinDialog(Clone)/continueBtn", "wait 3");

            Assert.Equal(2, DaysCollected(run));
            // Day two's reward is 70, on top of the same 4, 6 and 10 per level.
            Assert.Equal(diamonds + 4 + 6 + 10 + 70, CurrencyManager.DiamondCount);
        }
    }

    [Fact]
    public void TheGuideTakesOnlyItsLetterAndTheBackKeyWaitsOnDayOneLevelOne()
    {
        using (var run = OpenChallenge(DataDir()))
        {
            // The guide points at C, the first letter of CAT: a tap on A is ignored and leaves its
            // box shown, while a tap on C takes it.
            run.Do(Captain, "wait 3", Captain, "wait 2");
            Tap(run, "A");
            Assert.True(Box('A').gameObject.activeSelf);
            Assert.Contains("Tap the first letter", run.Screen());
            Tap(run, "C");
            Assert.False(OperatingZone.Instance.letterBoxes.First(b => b.LetterInfo.Letter == 'C').gameObject.activeSelf);
            Assert.Contains("Tap the second letter", run.Screen());

            run.Do("key escape", "wait 2");
            // Escape is ignored on day one's first level while the guide runs, so the challenge
            // screen stays open.
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<DailyChallengeController>());
        }
    }

    // Prefs alone, in a data folder of their own.
    static void FreshPrefs()
    {
        // Points the prefs at an empty folder and reloads them without booting the game, so
        // ChallengeGameData starts from nothing saved.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-").FullName);
        Engine.Reset();
        PlayerPrefs.Reload();
    }

    // The entrance opens the day's levels when the day reward was taken on an earlier calendar day (or
    // never), else the day reward dialog.
    [Theory]
    [InlineData(null, true)]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void TheChallengeOpensOnceADay(int? daysSinceDayReward, bool opens)
    {
        // With null, no last_challenge_time is stored and the entrance opens the levels. With 0,
        // the stored time is today, so the reward dialog shows instead.
        string dir = DataDir(daysSinceDayReward == null ? "" :
            "\"last_challenge_time\":{\"type\":\"string\",\"value\":\"" + DateTime.Now.AddDays(-daysSinceDayReward.Value) + "\"},");
        using (var run = OpenChallenge(dir))
        {
            Assert.Equal(opens, UnityEngine.Object.FindObjectOfType<DailyChallengeController>() != null);
            Assert.Equal(!opens, run.Screen().Contains("ChallengeRewardDialog(Clone)/homeBtn: button"));
        }
    }

    [Fact]
    public void AWinMovesToTheNextLevelAndTheThirdToTheNextDay()
    {
        FreshPrefs();
        ChallengeGameData.Init();
        // Empty prefs start on day 1, level 1, with the guide due.
        Assert.Equal((1, 1), (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
        Assert.True(ChallengeGameData.ShouldShowGuide());

        // OnWin takes the day and the level that was won; the first win alone already clears the
        // guide.
        ChallengeGameData.OnWin(1, 1);
        Assert.Equal((1, 2), (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
        Assert.False(ChallengeGameData.ShouldShowGuide());
        ChallengeGameData.OnWin(1, 2);
        ChallengeGameData.OnWin(1, 3);
        Assert.Equal((2, 1), (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
        Assert.Equal("GLOVE", ChallengeGameData.LevelProgressInfo.LevelProgressInfo.Answer);

        // Init reads the progress back from prefs, and it stays on day 2, level 1.
        ChallengeGameData.Init();
        Assert.Equal((2, 1), (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));

        // The last day's third win stays on a day of the data, as the next start reads it.
        ChallengeGameData.OnWin(2, 1);
        ChallengeGameData.OnWin(2, 2);
        ChallengeGameData.OnWin(2, 3);
        // The position reached must still resolve to level info, and the next Init must keep it
        // unchanged.
        Assert.NotNull(ChallengeGameData.GetLevelInfoByOrder(ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
        var last = (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel);
        ChallengeGameData.Init();
        Assert.Equal(last, (ChallengeGameData.CurrentDay, ChallengeGameData.CurrentLevel));
    }

    // The day reward as the entrance opens it: the streak goes on a day after the last reward and pays
    // that day's diamonds, wraps after day 7, starts again after a missed day, and stays on a second
    // visit the same day, paying nothing.
    [Theory]
    [InlineData(null, null, 1, 60, "???")]
    [InlineData(3, 1, 4, 100, "???")]
    [InlineData(6, 1, 7, 300, "300")]
    [InlineData(7, 1, 1, 60, "???")]
    [InlineData(5, 2, 1, 60, "???")]
    [InlineData(4, 0, 4, 0, "???")]
    public void TheDayRewardAndTheStreakStrip(int? storedDay, int? daysSinceDayReward, int day, int paid, string seventhDay)
    {
        using (var run = new GameRun(DataDir()))
        {
            run.Do("wait 3");
            // The last reward is set to midnight, a number of days back. A null stores nothing at
            // all, as for a player who never took the reward.
            DateTime last = DateTime.Now.Date.AddDays(-(daysSinceDayReward ?? 0));
            if (storedDay != null)
            {
                // These are written after boot and before the dialog opens, so the dialog reads
                // them when it shows.
                CPlayerPrefs.SetInt("challenge_continuous_win", storedDay.Value);
                CPlayerPrefs.SetDateTime("last_challenge_time", last);
            }
            int diamonds = CurrencyManager.DiamondCount;

            // Opened directly, as the entrance does, without clicking through Home.
            DialogManager.ShowDialog(DialogType.ChallengeRewardDialog, new DialogContext("Home"), DialogShowOption.STACK);
            run.Do("wait 3");

            Assert.Equal(day, CPlayerPrefs.GetInt("challenge_continuous_win"));
            Assert.Equal(day, DaysCollected(run));
            // The seventh day's text shows "???" and turns to "300" only when day 7 is the day
            // being paid, as in the row 6,1 → day 7, 300.
            Assert.Contains("ChallengeRewardDialog(Clone)/rewardArea/sevenDayText: text \"" + seventhDay + "\"", run.Screen());
            Assert.Equal(diamonds + paid, CurrencyManager.DiamondCount);
            DateTime saved = CPlayerPrefs.GetDateTime("last_challenge_time");
            // A second visit on the same day leaves the stored date untouched. Any payout rewrites
            // it with a time later than today's midnight.
            if (daysSinceDayReward == 0)
                Assert.Equal(last, saved);
            else
                Assert.True(saved > DateTime.Now.Date);
        }
    }
}
