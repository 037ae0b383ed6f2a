using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The main story: a level played from Home's play button with its answer, wrong and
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
    static GameRun InLevel(int level, int diamonds = 60, bool firstLaunch = false, bool escaped = false, int maxPassed = -1)
    {
        GameRun run = Launch(firstLaunch);
        run.Do(firstLaunch ? "wait 10" : "wait 4");
        CurrencyManager.AddDiamond(diamonds - CurrencyManager.DiamondCount);
        CPlayerPrefs.SetBool("pref_key_escaped", escaped);
        GameData.SetCurrentLevel((maxPassed < 0 ? level - 1 : maxPassed) + 1);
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

    // The letters the answer cells show, in order ('.' for an empty cell).
    static string Answer(GameRun run)
    {
        var cells = new SortedDictionary<int, char>();
        string screen = run.Screen();
        foreach (Match m in Regex.Matches(screen, "letterCellPrefab\\(Clone\\)(?:\\[(\\d+)\\])?/letterCell/letterImage: image \"(.)\"", RegexOptions.Multiline))
            cells[m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0] = m.Groups[2].Value[0];
        int count = WordPreviewer.Instance.letterCells.Count;
        return new string(Enumerable.Range(0, count).Select(i => cells.TryGetValue(i, out char c) ? c : '.').ToArray());
    }

    static string Text(GameRun run, string pathEnd)
    {
        Match m = Regex.Match(run.Screen(), "^\\S*" + Regex.Escape(pathEnd) + ": text \"(.*)\"$", RegexOptions.Multiline);
        return m.Success ? m.Groups[1].Value : null;
    }

    // Whether a line of the screen ends so (a path's end and what it shows).
    static bool HasLine(GameRun run, string end) =>
        run.Screen().Split('\n').Any(line => line.TrimEnd('\r').EndsWith(end, StringComparison.Ordinal));

    // Steps through the chapter talk: the NPC's and player's lines, then the mission card.
    static void TalkThrough(GameRun run)
    {
        for (int i = 0; i < 12 && run.Screen().Contains("ChapterTalkDialog(Clone)"); i++)
        {
            if (HasLine(run, "ChapterTalkDialog(Clone)/nextButton: button"))
                run.Do("click ChapterTalkDialog(Clone)/nextButton", "wait 2.5");
            else
                run.Do("click ChapterTalkDialog(Clone)/submitButton", "wait 2.5");
        }
    }

    // From Home's play button, a wrong word and an illegal one are told apart, the answer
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

            // A real word that is not the answer: its cells turn yellow, the letters not in the
            // answer are greyed out and those in it marked, and it is kept as an extra word.
            Spell(run, "DYE");
            Assert.Equal("DYE", Answer(run));
            run.Do("wait 0.6");
            Assert.All(WordPreviewer.Instance.letterCells, c => Assert.Equal(ColorState.YELLOW, c.LetterInfo.state));
            run.Do("wait 1.5");
            Assert.Equal("...", Answer(run));
            Assert.Equal("DYE", Text(run, "hud/extraButton/extraWord"));
            Assert.Equal("GRAY YELLOW YELLOW None", string.Join(" ", "DEYK".Select(l => OperatingZone.Instance.letterBoxes.Single(b => b.LetterInfo.Letter == l).LetterInfo.state)));
            // Not a word: its cells turn grey and nothing is kept.
            Spell(run, "KYE");
            run.Do("wait 0.55");
            Assert.All(WordPreviewer.Instance.letterCells, c => Assert.Equal(ColorState.GRAY, c.LetterInfo.state));
            run.Do("wait 1.5");
            Assert.Equal("...", Answer(run));
            Assert.Equal("DYE", Text(run, "hud/extraButton/extraWord"));
            Assert.Equal(new[] { "DYE" }, ExtraWordsManager.GetUnleashedExtraWords(1));

            Spell(run, "KEY");
            run.Do("wait 0.5");
            Assert.All(WordPreviewer.Instance.letterCells, c => Assert.Equal(ColorState.BLUE, c.LetterInfo.state));
            run.Do("wait 2.5");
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

    // The spider crawls off when tapped and goes back to its start at each next-level click, also
    // after it was hidden and shown again.
    [Fact]
    public void SpiderGoesBackToItsStartAtTheNextLevelClickAfterBeingHiddenAndShown()
    {
        using (GameRun run = Launch())
        {
            run.Do("wait 4");
            Spider spider = UnityEngine.Object.Instantiate(Resources.Load<Spider>("Spider"));
            GameObject line = spider.transform.Find("SpiderLine").gameObject;
            run.Do("click Spider(Clone)", "wait 2.5");
            Assert.False(line.activeSelf);
            spider.gameObject.SetActive(false);
            spider.gameObject.SetActive(true);
            Reg.EventDispatcher.DispatchEvent(AppEventType.NextLevelClick);
            Assert.True(line.activeSelf);
        }
    }

    // A text cell shows the letter it is given; a preview cell's cursor keeps its place
    // under the cell when the cell's height changes.
    [Fact]
    public void LetterCellsShowTheirLetterAndKeepTheCursorUnderTheResizedCell()
    {
        using (new GameRun())
        {
            var text = UnityEngine.Object.Instantiate(Resources.Load<LetterTextCell>("LetterTextCell"));
            text.SetLetter(LetterInfo.Create('K', 0, ColorState.HINT));
            Assert.Contains("LetterTextCell(Clone)/letterText: text \"K\"", Player.Screen());

            var preview = UnityEngine.Object.Instantiate(Resources.Load<PreviewLetterCell>("PreviewLetterCell"));
            preview.SetSize(new Vector2(100f, 100f));
            RectTransform cursor = preview.Cursor.GetComponent<RectTransform>();
            cursor.anchoredPosition = new Vector2(0f, -60f);
            preview.SetSize(new Vector2(100f, 150f));
            Assert.Equal(-90f, cursor.anchoredPosition.y, 3);
        }
    }

    // Shuffle moves the letters; the word's explanation costs 20 diamonds once; a bomb clears
    // a useless letter for a free bomb; with none left it opens an answer letter, for a free bomb or
    // 60 diamonds; too few diamonds opens the shop.
    [Fact]
    public void ShuffleExplanationBombAndHintSpendTheirPricesUntilDiamondsRunShort()
    {
        using (GameRun run = InLevel(14, diamonds: 80))
        {
            List<LetterBox> boxes = OperatingZone.Instance.letterBoxes;
            Vector2[] before = boxes.Select(b => b.myRectTransform.anchoredPosition).ToArray();
            for (int i = 0; i < 4 && boxes.Select(b => b.myRectTransform.anchoredPosition).SequenceEqual(before); i++)
                run.Do("click Synopsis/gameView/hud/shuffleButton", "wait 1");
            Assert.False(boxes.Select(b => b.myRectTransform.anchoredPosition).SequenceEqual(before));
            Assert.Equal(before.OrderBy(v => v.x).ThenBy(v => v.y), boxes.Select(b => b.myRectTransform.anchoredPosition).OrderBy(v => v.x).ThenBy(v => v.y));

            string explain = Regex.Match(run.Screen(), "^(\\S*letterCellPrefab\\(Clone\\)\\[\\d+\\]/explainBtn): button", RegexOptions.Multiline).Groups[1].Value;
            run.Do("click " + explain, "wait 0.5");
            Assert.Equal("Loose grains of crushed rock.", Text(run, "ExpTips/tips"));
            Assert.Equal(60, CurrencyManager.DiamondCount);
            run.Do("click " + explain, "wait 0.5");
            Assert.Equal(60, CurrencyManager.DiamondCount);

            CurrencyManager.ClearFreeBomb();
            CurrencyManager.AddFreeBomb(1);
            run.Do("click Synopsis/gameView/hud/bombButton", "wait 3");
            Assert.Equal(ColorState.GRAY, boxes.Single(b => b.LetterInfo.Letter == 'Y').LetterInfo.state);
            Assert.Equal(0, CurrencyManager.GetFreeBombCount());
            Assert.Equal(60, CurrencyManager.DiamondCount);
            Assert.Equal("....", Answer(run));

            run.Do("click Synopsis/gameView/hud/bombButton", "wait 3");
            Assert.Equal("S...", Answer(run));
            Assert.Equal(0, CurrencyManager.DiamondCount);
            Assert.Equal("0", Text(run, "coinCanvas/CoinCountText"));

            run.Do("click Synopsis/gameView/hud/bombButton", "wait 1");
            Assert.Contains("ShopDialog(Clone)", run.Screen());
            Assert.Equal("S...", Answer(run));
            Assert.Equal(0, CurrencyManager.DiamondCount);
        }
    }

    // A bomb flies from the bomb button to the useless letter before it greys it; once no
    // useless letter is left, the bomb's targets are none.
    [Fact]
    public void ABombFliesToTheUselessLetterAndFindsNoTargetOnceNoneIsLeft()
    {
        using (GameRun run = InLevel(14))
        {
            CurrencyManager.ClearFreeBomb();
            CurrencyManager.AddFreeBomb(1);
            run.Do("click Synopsis/gameView/hud/bombButton", "wait 0.2");
            Assert.NotNull(Player.Find("Synopsis/gameView/hud/bombButton/bombIcon(Clone)"));
            run.Do("wait 3");
            Assert.Equal(ColorState.GRAY, OperatingZone.Instance.letterBoxes.Single(b => b.LetterInfo.Letter == 'Y').LetterInfo.state);
            Assert.Null(OperatingZone.Instance.GetBombDestinationLetterBoxs());
        }
    }

    // A bomb used while the bomb icon pulses cuts the pulse short, and the next level
    // pulses again at its threshold.
    [Fact]
    public void BombPointPulsesAgainOnTheNextLevelAfterABombCutItsPulseShort()
    {
        using (GameRun run = InLevel(5, diamonds: 300))
        {
            TalkThrough(run);
            Transform bomb = Player.Find("BombPoint/bombImage").transform;
            for (int i = 0; i < 5; i++)
            {
                Spell(run, "GDI");
                run.Do("wait 1");
            }
            Assert.True(bomb.localScale.x > 1.01f);
            run.Do("click Synopsis/gameView/hud/bombButton", "wait 3");
            Spell(run, "DIG");
            run.Do("wait 4", "click LevelClearDialog(Clone)/nextLevelButton", "wait 4");
            Assert.Equal("6", Text(run, "hud/missionText"));
            Assert.Equal(1f, bomb.localScale.x);
            bool pulsed = false;
            for (int i = 0; i < 5; i++)
            {
                Spell(run, "TBRE");
                for (int f = 0; f < 30; f++)
                {
                    run.Do("wait 0.05");
                    pulsed |= bomb.localScale.x > 1.01f;
                }
            }
            Assert.True(pulsed);
        }
    }

    // A hint paid with diamonds keeps its letter open across a restart.
    [Fact]
    public void PaidHintKeepsItsLetterAcrossARestart()
    {
        string dir;
        using (GameRun run = InLevel(14))
        {
            dir = run.DataDir;
            CurrencyManager.ClearFreeBomb();
            CurrencyManager.AddFreeBomb(1);
            run.Do("click Synopsis/gameView/hud/bombButton", "wait 3", "click Synopsis/gameView/hud/bombButton", "wait 3");
            Assert.Equal("S...", Answer(run));
        }
        string again = PlayerProcess.Run(dir, "wait 5", "click Home/playButton", "wait 4", "screen", "quit");
        Assert.Contains("letterCellPrefab(Clone)[0]/letterCell/letterImage: image \"S\"", again);
    }

    // The extra-word count: a valid word that is not the answer counts once; the dialog
    // shows the found words against a quota of 10 + 5 per reward taken, and pays 25 + 10 per reward
    // taken when the quota is full.
    [Fact]
    public void AnExtraWordCountsOnceAndTheDialogPaysWhenItsQuotaIsFull()
    {
        using (GameRun run = InLevel(2))
        {
            TalkThrough(run);
            Spell(run, "TAP");
            run.Do("wait 2");
            Spell(run, "TAP");
            run.Do("wait 2");
            Assert.Equal(new[] { "TAP" }, ExtraWordsManager.GetUnleashedExtraWords(2));
            run.Do("click Synopsis/gameView/hud/extraButton", "wait 1");
            Assert.Equal("1/10", Text(run, "ExtraWordsDialog(Clone)/progressText"));
            Assert.Equal("TAP", Text(run, "ExtraWordsDialog(Clone)/wordsContinaer/boxPrefab(Clone)/text"));
            Assert.Equal("CLOSE", Text(run, "ExtraWordsDialog(Clone)/collectButtonText"));
            run.Do("click ExtraWordsDialog(Clone)/collectButton", "wait 1");
            Assert.DoesNotContain("ExtraWordsDialog", run.Screen());

            foreach (string word in new[] { "ACE", "ACT", "AGE", "AID", "AIM", "AIR", "ALE", "ANT", "APE" })
                ExtraWordsManager.AddExtraWord(word, 1);
            run.Do("click Synopsis/gameView/hud/extraButton", "wait 1");
            Assert.Equal("10/10", Text(run, "ExtraWordsDialog(Clone)/progressText"));
            Assert.Equal("25", Text(run, "ExtraWordsDialog(Clone)/rewardCountText"));
            Assert.Equal("COLLECT", Text(run, "ExtraWordsDialog(Clone)/collectButtonText"));
            run.Do("click ExtraWordsDialog(Clone)/collectButton", "wait 3");
            Assert.Equal(85, CurrencyManager.DiamondCount);

            run.Do("click Synopsis/gameView/hud/extraButton", "wait 1");
            Assert.Equal("0/15", Text(run, "ExtraWordsDialog(Clone)/progressText"));
            Assert.Equal("35", Text(run, "ExtraWordsDialog(Clone)/rewardCountText"));
        }
    }

    // At a chapter's end the level-clear video pays 35 diamonds and goes on by itself to the
    // chapter list, where the next chapter opens.
    [Fact]
    public void ChapterEndLevelClearPaysItsVideoGiftAndContinuesToTheChapterList()
    {
        using (GameRun run = InLevel(20))
        {
            Spell(run, "CLIMB");
            run.Do("wait 4");
            Assert.Equal("+35", Text(run, "LevelClearDialog(Clone)/coinText"));
            Assert.True(HasLine(run, "LevelClearDialog(Clone)/watchVideoBtn: button"));
            run.Do("click LevelClearDialog(Clone)/watchVideoBtn", "wait 3");
            Assert.Equal(95, CurrencyManager.DiamondCount);
            run.Do("wait 8");
            Assert.DoesNotContain("LevelClearDialog", run.Screen());
            Assert.Equal("3. THE LONG TUNNEL", Text(run, "chapterListItem(Clone)[2]/text"));
            Assert.True(HasLine(run, "chapterListItem(Clone)[2]/myButton: button"));
            Assert.Contains("chapterListItem(Clone)[3]/myButton: button disabled", run.Screen());
            Assert.Equal(21, GameData.CurrentLevel);
        }
    }

    // The level list from the game shows the chapter's passed levels, locks the later ones,
    // and replays a passed one; the chapter list locks chapters not reached.
    [Fact]
    public void LevelListReplaysAPassedLevelAndKeepsLaterOnesLocked()
    {
        using (GameRun run = InLevel(14))
        {
            TalkThrough(run);
            run.Do("click Synopsis/gameView/hud/levelListButton", "wait 2");
            string screen = run.Screen();
            string Item(string text) => Regex.Match(screen, "^(\\S*levelListItem\\(Clone\\)\\[\\d+\\])/levelText: text \"" + text + "\"", RegexOptions.Multiline).Groups[1].Value;
            Assert.Equal(new[] { "11", "12", "13", "14" }, Regex.Matches(screen, "levelListItem\\(Clone\\)\\[\\d+\\]/levelText: text \"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Equal(6, Regex.Matches(screen, "levelListItem\\(Clone\\)\\[\\d+\\]/MyButton: button disabled").Count);
            run.Do("click " + Item("12") + "/MyButton", "wait 4");
            Assert.Equal("12", Text(run, "hud/missionText"));
            Assert.Equal(13, GameData.MaxPassedLevel);

            run.Do("click Synopsis/gameView/hud/levelListButton", "wait 2", "click LevelListDialogB(Clone)/closeButton", "wait 2");
            Assert.True(HasLine(run, "chapterListItem(Clone)[1]/myButton: button"));
            Assert.Contains("chapterListItem(Clone)[2]/myButton: button disabled", run.Screen());
        }
    }

    // The level list dialog's page gives each item its level, so a passed level shows its
    // number and takes the player to it, and a later one stays locked.
    [Fact]
    public void LevelListDialogPageShowsItsLevelsAndLocksLaterOnes()
    {
        using (GameRun run = InLevel(14))
        {
            TalkThrough(run);
            DialogManager.ShowDialog(DialogType.LevelListDialog, new LevelListDialogContext(false));
            run.Do("wait 2");
            string screen = run.Screen();
            Assert.Equal(new[] { "13", "14" }, Regex.Matches(screen, "LevelListDialog\\(Clone\\)\\S*levelListItem\\(Clone\\)\\[\\d+\\]/levelText: text \"(\\d+)\"").Select(m => m.Groups[1].Value));
            Assert.Equal(10, Regex.Matches(screen, "LevelListDialog\\(Clone\\)\\S*levelListItem\\(Clone\\)\\[\\d+\\]/MyButton: button disabled").Count);
            // A passed level's item takes the player to it.
            string item = Regex.Match(screen, "^(\\S*levelListItem\\(Clone\\)\\[\\d+\\])/levelText: text \"13\"", RegexOptions.Multiline).Groups[1].Value;
            run.Do("click " + item + "/MyButton", "wait 4");
            Assert.Equal(13, GameData.CurrentLevel);
        }
    }

    // A level whose data names a progress drama plays it, then the tunnel progress, then
    // the level-clear dialog.
    [Fact]
    public void AProgressDramaPlaysItsStepsThenTheTunnelProgressThenLevelClear()
    {
        using (GameRun run = InLevel(6))
        {
            Spell(run, "BARS");
            // The drama dialog opens with no exception.
            Engine.ThrowExceptions = true;
            try
            {
                run.Do("wait 2.5");
            }
            finally
            {
                Engine.ThrowExceptions = false;
            }
            Assert.True(DialogManager.IsDialogShowing(DialogType.PrisonAnimDialog));
            Assert.DoesNotContain("LevelClearDialog", run.Screen());
            string screen = "";
            for (int i = 0; i < 20 && !screen.Contains("LevelClearDialog"); i++)
            {
                run.Do("wait 0.5");
                screen = run.Screen();
                if (screen.Contains("todayProgressText: text \"Today's progress: 1 inch.\""))
                    break;
            }
            Assert.Contains("todayProgressText: text \"Today's progress: 1 inch.\"", screen);
            run.Do("wait 5");
            Assert.False(DialogManager.IsDialogShowing(DialogType.PrisonAnimDialog));
            Assert.Contains("LevelClearDialog(Clone)/todayText: text \"6\"", run.Screen());
        }
    }

    // A tool unlocked at its level offers the upgrade video; the video shows the success
    // dialog, then the tool's drama and the level-clear dialog; the tool is then among the tools.
    [Fact]
    public void AnUnlockedToolOffersItsUpgradeVideoThenPlaysItsDramaAndLevelClear()
    {
        using (GameRun run = InLevel(13))
        {
            Assert.DoesNotContain(ObjectManager.CurrentTools, t => t.Id == 2);
            Spell(run, "SOUP");
            run.Do("wait 4");
            Assert.Equal("A bent spoon from the canteen.", Text(run, "ObjectUpgradeDialog(Clone)/normalDesc"));
            Assert.Equal("Sharpen the edge and it digs twice as deep.", Text(run, "ObjectUpgradeDialog(Clone)/upgradeDesc"));
            run.Do("click ObjectUpgradeDialog(Clone)/watchAdButton", "wait 1");
            Assert.True(DialogManager.IsDialogShowing(DialogType.UpgradeSucceedDialog));
            Assert.DoesNotContain("ObjectUpgradeDialog", run.Screen());
            run.Do("wait 8");
            Assert.False(DialogManager.IsDialogShowing(DialogType.UpgradeSucceedDialog));
            Assert.Contains("LevelClearDialog(Clone)/todayText: text \"13\"", run.Screen());
            Assert.Contains(ObjectManager.CurrentTools, t => t.Id == 2);
        }
    }

    // A level that unlocks an object with no drama of its own wins straight to level clear, though
    // the level before it played a drama (level 12's gate).
    [Fact]
    public void AnUnlockedObjectWithNoDramaWinsStraightToLevelClearAfterALevelWithADrama()
    {
        using (GameRun run = InLevel(12))
        {
            ObjectManager.GetToolVoById(2).DramaTag = "";
            Spell(run, "GATE");
            for (int i = 0; i < 40 && !run.Screen().Contains("LevelClearDialog(Clone)/nextLevelButton"); i++)
                run.Do("wait 0.5");
            run.Do("click LevelClearDialog(Clone)/nextLevelButton", "wait 4");
            Assert.Equal("13", Text(run, "hud/missionText"));
            Spell(run, "SOUP");
            run.Do("wait 2.5");
            Assert.Contains("LevelClearDialog(Clone)/todayText: text \"13\"", run.Screen());
        }
    }

    // An unlocked object whose drama tag names no drama: declining its upgrade shows level clear.
    [Fact]
    public void DecliningTheUpgradeOfAnObjectWhoseTagNamesNoDramaShowsLevelClear()
    {
        using (GameRun run = InLevel(13))
        {
            ObjectManager.GetToolVoById(2).DramaTag = "A00299";
            SceneNavigator.GoGame();
            run.Do("wait 4");
            Spell(run, "SOUP");
            run.Do("wait 4");
            Assert.Equal("A bent spoon from the canteen.", Text(run, "ObjectUpgradeDialog(Clone)/normalDesc"));
            run.Do("click ObjectUpgradeDialog(Clone)/nothanksButton", "wait 2");
            Assert.Contains("LevelClearDialog(Clone)/todayText: text \"13\"", run.Screen());
        }
    }

    // On a first launch, level 1's guide lets only the next answer letter be tapped and is
    // done once the answer is in; it is kept as done.
    [Fact]
    public void LevelOneGuideLeadsTapByTapAndIsRememberedAsDone()
    {
        using (GameRun run = InLevel(1, firstLaunch: true))
        {
            TalkThrough(run);
            Assert.Equal("Tap the answer.", Text(run, "GuideTutorialDialog(Clone)/tipText"));
            Spell(run, "E");
            Assert.Equal("...", Answer(run));
            Spell(run, "K");
            Spell(run, "Y");
            Assert.Equal("K..", Answer(run));
            Spell(run, "EY");
            run.Do("wait 3");
            Assert.DoesNotContain("GuideTutorialDialog", run.Screen());
            Assert.Contains("LevelClearDialog", run.Screen());
            Assert.Equal(4, GuideManager.GetGuideRecord("guide_1").StepId);
            Assert.Contains("\"StepId\":4", CPlayerPrefs.GetString("guide_guide_1"));
        }
    }

    // Level 3 changes its answer away from the first word tried, and that word starts the
    // blow-up guide once; level 4 points at the bomb once, and a bomb tap moves it on.
    [Fact]
    public void BlowUpAndBombGuidesStartAtTheirLevelsAndStepOnce()
    {
        using (GameRun run = InLevel(3, firstLaunch: true))
        {
            Spell(run, "CAT");
            run.Do("wait 5");
            Assert.Equal("Great! You find unuseful letter, blow-up!", Text(run, "CaptainSayingDialog(Clone)/messageText"));
            Assert.True(CPlayerPrefs.GetBool("clues_area_guide", false));
            run.Do("click CaptainSayingDialog(Clone)/myButton", "wait 2");
            Assert.DoesNotContain("CaptainSayingDialog", run.Screen());
            Assert.Equal(2, GuideManager.GetGuideRecord("blow_up").StepId);
            Spell(run, "EAT");
            run.Do("wait 3");
            Assert.Contains("LevelClearDialog", run.Screen());

            run.Do("click LevelClearDialog(Clone)/nextLevelButton", "wait 3");
            Assert.Equal("Bomb can help you to remove the unuseful letters.", Text(run, "GuideTutorialDialog(Clone)/tipText"));
            Assert.True(CPlayerPrefs.GetBool("is_bomb_guide_show", false));
            run.Do("click Synopsis/gameView/hud/bombButton", "wait 2");
            Assert.DoesNotContain("GuideTutorialDialog", run.Screen());
            Assert.Equal(2, GuideManager.GetGuideRecord("bomb").StepId);
        }
    }

    // Idle guides. On levels 5-20, after 10 s without input (from level 14) the letters of
    // an unfound extra word of the level shake; above level 20 a hand points at the bomb after 10 s.
    [Fact]
    public void IdleGuidesShakeAnExtraWordsLettersThenPointAtTheBombOnLaterLevels()
    {
        using (GameRun run = InLevel(14))
        {
            Transform d = OperatingZone.Instance.letterBoxes.Single(b => b.LetterInfo.Letter == 'D').transform;
            Transform n = OperatingZone.Instance.letterBoxes.Single(b => b.LetterInfo.Letter == 'N').transform;
            run.Do("wait 9");
            Assert.Equal(1f, d.localScale.x);
            bool shook = false;
            for (int f = 0; f < 90; f++)
            {
                run.Do("wait 0.05");
                shook |= d.localScale.x > 1.05f;
                Assert.Equal(1f, n.localScale.x);
            }
            Assert.True(shook);
        }
        using (GameRun run = InLevel(26))
        {
            GameObject hand = Player.Find("Synopsis/gameView/operationGuide/handAnim");
            Assert.False(hand.activeSelf);
            run.Do("wait 8");
            Assert.True(hand.activeSelf);
        }
    }

    // The idle hint of level 14 looks only for the words its extra-word table entry gives when the
    // level is entered (Reset and SetData, as the game view calls them): none once the entry is gone,
    // and none once it is empty, though a hint was shown before.
    [Fact]
    public void IdleHintShakesOnlyTheWordsTheLevelsEntryGivesWhenItIsEntered()
    {
        using (GameRun run = InLevel(14))
        {
            var guide = UnityEngine.Object.FindObjectOfType<WordOperationAnswerGuide>();
            List<ExtraWordGuideVO> table = Resources.Load<ExtraWordGuideVOList>("Levels/ExtraWordGuide").ExtraWordGuides;
            ExtraWordGuideVO entry = table.Single(e => e.Level == 14);
            Transform d = OperatingZone.Instance.letterBoxes.Single(b => b.LetterInfo.Letter == 'D').transform;
            Func<bool> shakesAfterTheWait = () =>
            {
                guide.Reset();
                guide.SetData(GameData.GetLevelInfoByOrder(14));
                run.Do("wait 10");
                bool shook = false;
                for (int f = 0; f < 40; f++)
                {
                    run.Do("wait 0.05");
                    shook |= d.localScale.x > 1.05f;
                }
                return shook;
            };
            table.Remove(entry);
            Assert.False(shakesAfterTheWait());
            table.Add(entry);
            Assert.True(shakesAfterTheWait());
            entry.ExtraWords = new List<string>();
            Assert.False(shakesAfterTheWait());
        }
    }

    // The back key closes the top dialog; the pause dialog ignores it and closes on continue;
    // pausing the app records the level; with no dialog open the back key goes home.
    [Fact]
    public void BackKeyClosesTheTopDialogIgnoresPauseAndGoesHome()
    {
        using (GameRun run = InLevel(14))
        {
            TalkThrough(run);
            run.Do("click Synopsis/gameView/hud/extraButton", "wait 1", "key escape", "wait 1");
            Assert.DoesNotContain("ExtraWordsDialog", run.Screen());
            run.Do("click Synopsis/gameView/hud/pauseButton", "wait 1", "key escape", "wait 1");
            Assert.Contains("PauseDialog(Clone)/continueButton", run.Screen());
            run.Do("click PauseDialog(Clone)/continueButton", "wait 1");
            Assert.DoesNotContain("PauseDialog", run.Screen());
            AndroidStandIn.Recorder.Clear();
            run.Do("pause");
            Assert.Contains(AndroidStandIn.Recorder.Calls, c => c.Name == "recordCurrentStatus" && c.Args[4] == "14" && c.Args[5] == "SAND");
            run.Do("resume", "key escape", "wait 3");
            Assert.Contains("Home/playButton", run.Screen());
        }
    }

    // Win shows exactly one of: the level's progress drama, its next animation, a lyric (every
    // tenth level once escaped), or the level-clear dialog, in that order of preference.
    [Theory]
    [InlineData(6, "BARS", false, DialogType.PrisonAnimDialog)]
    [InlineData(7, "ROPE", true, DialogType.NextAnimationDialog)]
    [InlineData(30, "BRIDGE", true, DialogType.LyricDialog)]
    [InlineData(30, "BRIDGE", false, DialogType.LevelClearDialog)]
    [InlineData(8, "LAMP", false, DialogType.LevelClearDialog)]
    public void WinShowsExactlyOneDialogByTheLevelsData(int level, string answer, bool escaped, DialogType shown)
    {
        var kinds = new[] { DialogType.PrisonAnimDialog, DialogType.NextAnimationDialog, DialogType.LyricDialog, DialogType.LevelClearDialog };
        using (GameRun run = InLevel(level, escaped: escaped))
        {
            TalkThrough(run);
            Spell(run, answer);
            run.Do("wait 2.5");
            Assert.Equal(new[] { shown }, kinds.Where(DialogManager.IsDialogShowing));
        }
    }

    // The chapter talk opens when a chapter's first level (or level 2) is entered before it is passed.
    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(2, 1, true)]
    [InlineData(3, 2, false)]
    [InlineData(11, 14, false)]
    public void ChapterTalkOpensAtAChaptersFirstLevelUntilItIsPassed(int level, int maxPassed, bool talk)
    {
        using (GameRun run = InLevel(level, maxPassed: maxPassed))
            Assert.Equal(talk, run.Screen().Contains("ChapterTalkDialog(Clone)"));
    }

    // The bomb icon pulses after 5 rejected words on levels 5-13 and 7 on levels 14-20, when a bomb
    // can be paid for; never on other levels.
    [Theory]
    [InlineData(5, "GDI", 4, 60, false)]
    [InlineData(5, "GDI", 5, 60, true)]
    [InlineData(5, "GDI", 5, 0, false)]
    [InlineData(14, "DNAS", 6, 60, false)]
    [InlineData(14, "DNAS", 7, 60, true)]
    [InlineData(21, "CTWAH", 9, 60, false)]
    public void BombPointPulsesAtItsLevelsThreshold(int level, string illegal, int tries, int diamonds, bool pulses)
    {
        using (GameRun run = InLevel(level, diamonds))
        {
            TalkThrough(run);
            if (diamonds == 0)
                CurrencyManager.ClearFreeBomb();
            Transform bomb = Player.Find("BombPoint/bombImage").transform;
            bool pulsed = false;
            for (int i = 0; i < tries; i++)
            {
                Spell(run, illegal);
                for (int f = 0; f < 30; f++)
                {
                    run.Do("wait 0.05");
                    pulsed |= bomb.localScale.x > 1.01f;
                }
            }
            Assert.Equal(pulses, pulsed);
        }
    }
}
