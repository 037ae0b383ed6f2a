using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The main story (issue 7): a level played from Home's play button with its answer, wrong and
// illegal words; hints, bombs and shuffle; extra words; level clear and the next level; dramas,
// next animations and lyrics; chapters and the level list; escape objects and their upgrade; the
// guides of the first levels; the back key and pause. Then the rules these rest on.
public class MainStoryTests
{
    // A launch in a fresh data folder that, unless it is the first, skips the first-launch story:
    // the session state an earlier run in this process left is cleared, as a new process has it.
    static GameRun Launch(bool firstLaunch = false)
    {
        Reg.EventDispatcher.RemoveAllEventListeners();
        var run = new GameRun();
        CPlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, firstLaunch ? 0 : 1);
        UserStrategy.Launch();
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        Reg.ShouldNotShowIAPGuide = false;
        Reg.isWelcomRewardClaimed = false;
        Reg.IsFirstEnterHomePage = true;
        Reg.chapterIndex = -1;
        return run;
    }

    // The game scene at a level whose earlier levels are passed, entered as the level list enters it.
    static GameRun InLevel(int level, int diamonds = 60, bool firstLaunch = false, bool escaped = false)
    {
        GameRun run = Launch(firstLaunch);
        run.Do(firstLaunch ? "wait 10" : "wait 4");
        CurrencyManager.AddDiamond(diamonds - CurrencyManager.DiamondCount);
        CPlayerPrefs.SetBool("pref_key_escaped", escaped);
        GameData.SetCurrentLevel(level);
        GameData.TryGotoLevel(level);
        SceneNavigator.GoGame();
        run.Do("wait 4");
        return run;
    }

    // The letter boxes on screen, by the letter each shows.
    static Dictionary<char, List<string>> Boxes(GameRun run)
    {
        var boxes = new Dictionary<char, List<string>>();
        foreach (Match m in Regex.Matches(run.Screen(), "^(\\S*letterBoxPrefab\\(Clone\\)(?:\\[\\d+\\])?)/letterImage: image \"(.)\"", RegexOptions.Multiline))
        {
            char letter = m.Groups[2].Value[0];
            if (!boxes.ContainsKey(letter))
                boxes[letter] = new List<string>();
            boxes[letter].Add(m.Groups[1].Value);
        }
        return boxes;
    }

    // Taps the letters of the word, each on a box that shows it, as a user reads them off the screen.
    static void Spell(GameRun run, string word)
    {
        foreach (char letter in word)
            run.Do("click " + Boxes(run)[letter][0] + "/clickButton");
    }

    // The letters in the answer cells, in order ('.' for an empty cell).
    static string Answer(GameRun run)
    {
        var cells = new SortedDictionary<int, char>();
        string screen = run.Screen();
        foreach (Match m in Regex.Matches(screen, "letterCellPrefab\\(Clone\\)(?:\\[(\\d+)\\])?/letterCell/letterImage: image \"(.)\"", RegexOptions.Multiline))
            cells[m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0] = m.Groups[2].Value[0];
        int count = Regex.Matches(screen, "letterCellPrefab\\(Clone\\)(?:\\[\\d+\\])?/explainBtn").Count;
        return new string(Enumerable.Range(0, count).Select(i => cells.TryGetValue(i, out char c) ? c : '.').ToArray());
    }

    static string Text(GameRun run, string pathEnd)
    {
        Match m = Regex.Match(run.Screen(), "^\\S*" + Regex.Escape(pathEnd) + ": text \"(.*)\"$", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : null;
    }

    // Steps through the chapter talk: the NPC's and player's lines, then the mission card.
    static void TalkThrough(GameRun run)
    {
        for (int i = 0; i < 12 && run.Screen().Contains("ChapterTalkDialog(Clone)"); i++)
        {
            string screen = run.Screen();
            if (screen.Contains("ChapterTalkDialog(Clone)/nextButton: button\n") || screen.Contains("ChapterTalkDialog(Clone)/nextButton: button\r"))
                run.Do("click ChapterTalkDialog(Clone)/nextButton", "wait 2.5");
            else
                run.Do("click ChapterTalkDialog(Clone)/submitButton", "wait 2.5");
        }
    }

    // Job 4: from Home's play button, a wrong word and an illegal one are told apart, the answer
    // wins, the level-clear dialog continues to the next level, and a restart keeps it.
    [Fact]
    public void PlayFromHomeTellsWordsApartWinsAndKeepsTheNextLevelAcrossARestart()
    {
        string dir;
        using (GameRun run = Launch())
        {
            dir = run.DataDir;
            run.Do("wait 4");
            CurrencyManager.AddDiamond(60 - CurrencyManager.DiamondCount);
            run.Do("click Home/playButton", "wait 4");
            Assert.Equal("1", Text(run, "hud/missionText"));
            Assert.Contains("New here? Nobody leaves this block.", run.Screen());
            TalkThrough(run);
            Assert.Equal(new[] { 'D', 'E', 'K', 'Y' }, Boxes(run).Keys.OrderBy(c => c));

            Spell(run, "DYE");
            Assert.Equal("DYE", Answer(run));
            run.Do("wait 2");
            Assert.Equal("...", Answer(run));
            Assert.Equal("DYE", Text(run, "hud/extraButton/extraWord"));
            Spell(run, "KYE");
            run.Do("wait 2");
            Assert.Equal("DYE", Text(run, "hud/extraButton/extraWord"));
            Assert.Equal(new[] { "DYE" }, ExtraWordsManager.GetUnleashedExtraWords(1));

            Spell(run, "KEY");
            run.Do("wait 3");
            Assert.Equal(1, GameData.MaxPassedLevel);
            Assert.Contains("LevelClearDialog(Clone)/nextLevelText: text \"CONTINUE\"", run.Screen());
            run.Do("click LevelClearDialog(Clone)/nextLevelButton", "wait 4");
            Assert.Equal("2", Text(run, "hud/missionText"));
            Assert.DoesNotContain("LevelClearDialog", run.Screen());
        }
        string again = PlayerProcess.Run(dir, "wait 5", "click Home/playButton", "wait 4", "screen", "quit");
        Assert.Contains("hud/missionText: text \"2\"", again);
        Assert.Contains("CoinCountText: text \"60\"", again);
        Assert.Contains("hud/bombFree: text \"FREE(3)\"", again);
    }
}
