using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CrossChallenge;
using Core.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The cross challenge (crossword board, swiped words, hints, bonus words, win and reward).
public class CrossChallengeTests
{
    const string Box = "CrossChallenge/_operatingZone/LetterBox_";

    // A data folder of a player who has passed the given main-story level (and the prelude guide).
    static string DataDirPassed(int level)
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"),
            "{\"max_passed_level\":{\"type\":\"int\",\"value\":" + level + "},\"current_level\":{\"type\":\"int\",\"value\":" + (level + 1) + "}," +
            "\"guide_game_prelude\":{\"type\":\"string\",\"value\":\"{\\\"GroupKey\\\":\\\"game_prelude\\\",\\\"StepId\\\":2}\"}}");
        return dir;
    }

    // Starts the game with cross mode enabled by remote config, opens the cross challenge from Home and plays
    // body; then leaves for Home as the game does, so the scene's parts leave the static cross dispatcher.
    static void PlayCrossChallenge(Action<GameRun> body)
    {
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", "1");
        try
        {
            using (var run = new GameRun(DataDirPassed(20)))
            {
                run.Do("wait 8", "click Home/crossChallengeButton", "wait 3");
                try
                {
                    body(run);
                }
                finally
                {
                    SceneNavigator.GoHome(false);
                    run.Do("wait 1");
                }
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", null);
        }
    }

    // Clicks the word's boxes in turn, then the last one again to submit (a word of every letter submits itself).
    static void Swipe(GameRun run, string word, int letterCount)
    {
        foreach (char c in word)
            run.Do("click " + Box + c);
        if (word.Length < letterCount)
            run.Do("click " + Box + word[word.Length - 1]);
        run.Do("wait 2");
    }

    static bool Shown(string answer) => LevelProgressManager.GetProgressInfo().GetAnswer(answer).TrueForAll(x => x.IsShown);

    // The letters the board's cells show on the screen.
    static string[] ShownLetters(string screen) =>
        Regex.Matches(screen, "letterCell\\(Clone\\)(\\[\\d+\\])?/alphabet/letterImage: image \"([A-Z])\"").Select(m => m.Groups[2].Value).OrderBy(x => x).ToArray();

    static int ShownCount() => LevelProgressManager.GetProgressInfo().LetterInfos.Cast<AnswerLetterInfo>().Count(x => x != null && x.IsShown);

    [Fact]
    public void PlayALevelFromHomeToTheRewardAndTheNextDaysLevel()
    {
        PlayCrossChallenge(run =>
        {
            Assert.Contains("CrossChallenge/_hud/missionText: text \"1\"", run.Screen());
            CurrencyManager.AddDiamond(60); // the diamond count is kept per process
            int diamonds = CurrencyManager.DiamondCount;
            int wrong = UserBehaviour.Instance.GetWrongCount(1, Story.cross);

            Swipe(run, "TEA", 4);
            Assert.True(Shown("TEA"));
            Assert.False(Shown("TEAR"));
            Assert.Equal(new[] { "A", "E", "T" }, ShownLetters(run.Screen()));

            Swipe(run, "EAT", 4);
            Assert.True(ExtraWordsManager.GetUnleashedExtraWords(1).SequenceEqual(new[] { "EAT" }));
            Assert.Equal(3, ShownCount());

            Swipe(run, "AER", 4);
            Assert.Equal(wrong + 1, UserBehaviour.Instance.GetWrongCount(1, Story.cross));
            Assert.Equal(3, ShownCount());

            run.Do("click CrossChallenge/_hud/hintButton", "wait 1");
            Assert.Equal(4, ShownCount());
            Assert.Equal(diamonds - 60, CurrencyManager.DiamondCount);

            Swipe(run, "RAT", 4);
            Swipe(run, "TEAR", 4);
            run.Do("wait 3");
            Assert.Contains("CrossChallengeWinDialog(Clone)/continueButton", run.Screen());
            Assert.Equal(2, LevelProgressManager.GetCurrentLevel());

            run.Do("click CrossChallengeWinDialog(Clone)/continueButton", "wait 3");
            string reward = run.Screen();
            Assert.Contains("CrossChallengeRewardDialog(Clone)/continueBtn: button disabled", reward);
            Assert.Equal(diamonds - 60 + 60, CurrencyManager.DiamondCount); // the hint's price, then day 1's reward

            // Played today: the button shows the reward dialog's countdown; a day later it opens level 2.
            run.Do("click CrossChallengeRewardDialog(Clone)/homeBtn", "wait 3", "click Home/crossChallengeButton", "wait 2");
            Assert.Contains("CrossChallengeRewardDialog(Clone)/continueBtn: button disabled", run.Screen());
            CPlayerPrefs.SetDateTime("last_cross_challenge_time", DateTime.Now.AddDays(-1));
            run.Do("click CrossChallengeRewardDialog(Clone)/homeBtn", "wait 3", "click Home/crossChallengeButton", "wait 3");
            string next = run.Screen();
            Assert.Contains("CrossChallenge/_hud/missionText: text \"2\"", next);
            Assert.Contains(Box + "S", next);
        });
    }

    [Fact]
    public void TheButtonShowsWhenEnabledAndOpensFromLevelTwenty()
    {
        using (var run = new GameRun(DataDirPassed(20)))
            Assert.DoesNotContain("Home/crossChallengeButton", run.Do("wait 8", "screen"));
        string locked;
        Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", "1");
        try
        {
            using (var run = new GameRun(DataDirPassed(19)))
                locked = run.Do("wait 8", "click Home/crossChallengeButton", "wait 0.5", "screen");
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_CONFIG_CROSS_MODE", null);
        }
        Assert.Contains("Complete level 20 to unlock", locked);
        Assert.DoesNotContain("CrossChallenge/", locked);
    }

    // Words checked on level 1 (RATE: TEAR across, TEA and RAT down) after TEA was found.
    [Fact]
    public void SubmittedWordsAreToldApart()
    {
        PlayCrossChallenge(run =>
        {
            // A finger: down on T, over E and A, up: TEA fills its cells.
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(Player.Find(Box + "T"), data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(Player.Find(Box + "E"), data, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(Player.Find(Box + "A"), data, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.Execute(Player.Find(Box + "A"), data, ExecuteEvents.pointerUpHandler);
            run.Do("wait 2");
            Assert.True(Shown("TEA"));
            int wrong = UserBehaviour.Instance.GetWrongCount(1, Story.cross);

            // Found again: told so, nothing counted wrong.
            foreach (char c in "TEAA")
                run.Do("click " + Box + c);
            Assert.Contains("You've found this word already!", run.Do("wait 0.3", "screen"));
            run.Do("wait 2");
            Assert.Equal(wrong, UserBehaviour.Instance.GetWrongCount(1, Story.cross));

            // A single letter is dropped; a word of a length no answer has is wrong and told why.
            run.Do("click " + Box + "R", "click " + Box + "R", "wait 1");
            Assert.Equal(wrong, UserBehaviour.Instance.GetWrongCount(1, Story.cross));
            run.Do("click " + Box + "A", "click " + Box + "E", "click " + Box + "E");
            Assert.Contains("Please find the words which match the required word length!", run.Do("wait 0.3", "screen"));
            Assert.Equal(wrong + 1, UserBehaviour.Instance.GetWrongCount(1, Story.cross));
            Assert.Equal(3, ShownCount());
        });
    }

    [Fact]
    public void AHintNeedsDiamondsAndOnTheLastCellWinsTheLevel()
    {
        PlayCrossChallenge(run =>
        {
            CurrencyManager.SubDiamond(CurrencyManager.DiamondCount);
            run.Do("click CrossChallenge/_hud/hintButton", "wait 1");
            Assert.Contains("ShopDialog(Clone)", run.Screen());
            Assert.Equal(0, ShownCount());
            run.Do("click ShopDialog(Clone)/closeButton", "wait 1");

            Swipe(run, "TEA", 4);
            Swipe(run, "RAT", 4);
            CurrencyManager.AddDiamond(120);
            run.Do("click CrossChallenge/_hud/hintButton", "wait 1");
            Assert.Equal(7, ShownCount());
            Assert.DoesNotContain("CrossChallengeWinDialog", run.Screen());
            run.Do("click CrossChallenge/_hud/hintButton", "wait 4");
            Assert.Equal(0, CurrencyManager.DiamondCount);
            Assert.Contains("CrossChallengeWinDialog(Clone)/continueButton", run.Screen());
            Assert.Equal(1, LevelProgressManager.GetMaxPassedLevel());
        });
    }

    // Day 7's reward taken yesterday: today's win starts the streak again at day 1, shown, paid and kept.
    [Fact]
    public void TheRewardAfterDaySevenStartsAgainAtDayOne()
    {
        PlayCrossChallenge(run =>
        {
            CPlayerPrefs.SetInt("cross_challenge_continuous_win", 7);
            CPlayerPrefs.SetDateTime("last_cross_challenge_time", DateTime.Now.AddDays(-1));
            int diamonds = CurrencyManager.DiamondCount;
            Swipe(run, "TEA", 4);
            Swipe(run, "RAT", 4);
            Swipe(run, "TEAR", 4);
            run.Do("wait 3", "click CrossChallengeWinDialog(Clone)/continueButton", "wait 3");
            Assert.Single(Regex.Matches(run.Screen(), "rewardImages\\[\\d\\]: image \"overImageSprite\""));
            Assert.Equal(diamonds + 60, CurrencyManager.DiamondCount);
            Assert.Equal(1, CPlayerPrefs.GetInt("cross_challenge_continuous_win"));
        });
    }

    // The map holds four levels (two chapters of two); later levels go round it again.
    [Theory]
    [InlineData(1, 1, "RATE")]
    [InlineData(4, 4, "HEART")]
    [InlineData(5, 1, "RATE")]
    [InlineData(8, 4, "HEART")]
    public void LevelsPastTheMapGoRoundIt(int order, int id, string letters)
    {
        using (new GameRun())
        {
            CrossGameData.Init();
            LevelInfo level = CrossGameData.GetLevelInfoByOrder(order);
            Assert.Equal(order, level.Order);
            Assert.Equal(id, level.Id);
            Assert.Equal(letters, level.Letters);
            Assert.Equal("C" + order.ToString("D4") + "_" + id.ToString("D4"), CrossGameData.GetLevelName(order));
        }
    }

    // The saved board of the current level comes back on the next start; another level's board, or a
    // solved board whose win was never recorded, gives a fresh board.
    [Theory]
    [InlineData(1, "TEA", 1, 3)]
    [InlineData(1, "TEA", 2, 0)]
    [InlineData(1, "TEAR TEA RAT", 1, 0)]
    public void SavedBoardsComeBackOrStartAfresh(int savedLevel, string found, int currentLevel, int shownAfterRestart)
    {
        using (new GameRun())
        {
            CrossGameData.Init();
            LevelProgressManager.SetCurrentLevel(savedLevel);
            var board = LevelProgressManager.GetProgressInfo();
            foreach (string word in found.Split(' '))
                board.GetAnswer(word).ForEach(x => x.IsShown = true);
            LevelProgressManager.SaveProgress();
            LevelProgressManager.SetCurrentLevel(currentLevel);

            PlayerPrefs.Reload();
            CrossGameData.Init();
            Assert.Equal(currentLevel, LevelProgressManager.GetProgressInfo().Order);
            Assert.Equal(shownAfterRestart, ShownCount());
        }
    }
}
