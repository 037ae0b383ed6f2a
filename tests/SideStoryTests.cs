using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The side story (unlock prompt, SideStory scene with its levels and dramas, the corridor
// drama, the end dialog back into the game); the drama dialogs and their chains.
public class SideStoryTests
{
    // A data folder of a player at level 11 of the main story, installed under the keyword that
    // unlocks the side story there, at the given side-story level.
    static string DataDir(int sideLevel = 1)
    {
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"),
            "{\"us_launch_count\":{\"type\":\"int\",\"value\":1}," +
            "\"max_passed_level\":{\"type\":\"int\",\"value\":10},\"current_level\":{\"type\":\"int\",\"value\":11}," +
            "\"launcher_keyword\":{\"type\":\"string\",\"value\":\"change\"}," +
            "\"side_story_current_level\":{\"type\":\"int\",\"value\":" + sideLevel + "}," +
            "\"all_guides_completed_v10\":{\"type\":\"int\",\"value\":1}}");
        return dir;
    }

    static bool LettersShown(GameRun run) => run.Screen().Contains("letterBoxPrefab(Clone)");

    static void Tap(GameRun run, string word)
    {
        var used = new System.Collections.Generic.List<LetterBox>();
        foreach (char c in word)
        {
            LetterBox box = OperatingZone.Instance.letterBoxes.First(b => b.LetterInfo.Letter == c && b.gameObject.activeSelf && !used.Contains(b));
            used.Add(box);
            run.Do("click " + Player.PathOf(box.gameObject) + "/clickButton");
        }
    }

    // Steps until the predicate holds, at most the given seconds; whether it held.
    static bool WaitFor(GameRun run, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f)
            run.Do("wait 0.25");
        return done();
    }

    [Fact]
    public void FromTheUnlockPromptThroughSixLevelsAndTheCorridorToTheEndDialogAndBackToTheGame()
    {
        using (var run = new GameRun(DataDir()))
        {
            run.Do("wait 5");
            SceneNavigator.GoGame();
            run.Do("wait 4", "click PromptUnlockDialog(Clone)/yesGoBtn", "wait 4");
            Assert.Equal("SideStory", SceneManager.GetActiveScene().name);
            string[] answers = { "DESK", "FILE", "IRON", "SUIT", "CHAIR" };
            for (int level = 1; level <= answers.Length; level++)
            {
                Assert.Contains("SideStory/gameView/hud/missionText: text \"" + level + "\"", run.Screen());
                Tap(run, answers[level - 1]);
                run.Do("wait 5");
            }
            Assert.Contains("SideStory/gameView/hud/missionText: text \"6\"", run.Screen());
            Assert.Contains("SideStory/normalBg: image \"office\"", run.Screen());
            Tap(run, "BADGE");
            Assert.True(WaitFor(run, () => UnityEngine.Object.FindObjectOfType<SideStoryCorridorAnimDialog>() != null, 5));
            Assert.True(WaitFor(run, () => run.Screen().Contains("SideStoryEndDialog(Clone)/continueButton"), 3));
            Assert.Null(UnityEngine.Object.FindObjectOfType<SideStoryCorridorAnimDialog>());
            Assert.Equal(6, PlayerPrefs.GetInt("side_story_current_level"));
            run.Do("click SideStoryEndDialog(Clone)/continueButton", "wait 3");
            Assert.Equal("Synopsis", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("SideStory", run.Screen());
        }
    }

    // Levels 1 and 4 open with their enter drama; its trigger step's report brings the letters.
    [Theory]
    [InlineData(1, true)]
    [InlineData(2, false)]
    [InlineData(4, true)]
    public void AnEnterDramaHoldsTheLettersUntilItsTriggerStepReports(int level, bool drama)
    {
        using (var run = new GameRun(DataDir(level)))
        {
            run.Do("wait 5");
            SceneNavigator.GoSideStory();
            run.Do("wait 0.5");
            Assert.Equal(!drama, LettersShown(run));
            run.Do("wait 1");
            Assert.True(LettersShown(run));
            Assert.Contains("SideStory/gameView/hud/missionText: text \"" + level + "\"", run.Screen());
        }
    }

    static SideStoryCorridorAnimDialog Corridor()
    {
        var dialog = UnityEngine.Object.Instantiate(Resources.Load<SideStoryCorridorAnimDialog>("Dialogs/SideStoryCorridorAnimDialog"));
        dialog.Initialize(null);
        return dialog;
    }

    static DramaStepVO Step(string target, string value, bool animated = false, bool trigger = false, string tag = "S00007") =>
        new DramaStepVO { Name = target, Target = target, Value = value, Animated = animated, TriggerComplete = trigger, DramaTag = tag };

    static bool EndShown() => UnityEngine.Object.FindObjectOfType<SideStoryEndDialog>() != null;

    // A step set's next steps start when its animation has reported loops + 1 times (the lamp's
    // flicker reports each second with loops 1); the worker's trigger step then ends the sequence.
    [Fact]
    public void NextStepsStartAfterLoopsPlusOneReportsAndTheTriggerStepEndsTheSequence()
    {
        using (var run = new GameRun(DataDir()))
        {
            run.Do("wait 3");
            SideStoryCorridorAnimDialog dialog = Corridor();
            var lamp = new DramaStepSetVO { Name = "Lamp", Target = "Lamp", Value = "Flicker", Animated = true, DramaTag = "S00007",
                NextDramas = new[] { Step("Worker", "Sneak", animated: true, trigger: true) } };
            dialog.PlayDramas(Step("Worker", "false"), lamp);
            run.Do("wait 1.5");
            Transform workerTransform = dialog.transform.GetComponentsInChildren<Transform>(true).First(t => t.name == "Worker");
            Assert.False(workerTransform.gameObject.activeSelf);
            run.Do("wait 0.75");
            Assert.True(workerTransform.gameObject.activeSelf);
            Assert.True(workerTransform.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Sneak"));
            Assert.False(EndShown());
            run.Do("wait 1.5");
            Assert.True(EndShown());
            Assert.True(dialog == null);
        }
    }

    // Only a step marked TriggerComplete ends the sequence: a static one at once, an animated one
    // when its animation reports.
    [Theory]
    [InlineData(false, true, true, true)]
    [InlineData(true, true, false, true)]
    [InlineData(true, false, false, false)]
    public void OnlyATriggerStepEndsTheSequence(bool animated, bool trigger, bool endedAtOnce, bool endedLater)
    {
        using (var run = new GameRun(DataDir()))
        {
            run.Do("wait 3");
            Corridor().PlayDramas(Step("Worker", animated ? "Sneak" : "true", animated, trigger));
            run.Do("wait 0.5");
            Assert.Equal(endedAtOnce, EndShown());
            run.Do("wait 2");
            Assert.Equal(endedLater, EndShown());
        }
    }

    // Each drama dialog plays its steps through the animation events and goes on to the
    // level clear dialog, through the drama it skips to where it names one.
    [Theory]
    [InlineData(6, "B00206", "PrisonAnimDialog", null)]
    [InlineData(9, "B00209", "OutDoorAnimDialog", null)]
    [InlineData(12, "B00212", "OpenDoorAnimDialog", null)]
    [InlineData(14, "B00214", "BurrowAnimDialog", null)]
    [InlineData(24, "B00224", "OpenDoorAnimDialog", "OutDoorAnimDialog")]
    public void ADramaDialogPlaysItsChainToTheLevelClear(int level, string tag, string first, string then)
    {
        using (var run = new GameRun(DataDir()))
        {
            run.Do("wait 5");
            SceneNavigator.GoGame();
            run.Do("wait 4");
            DramaManager.ShowDramaAnimDialog(new DramaContext(level, DramaManager.GetDramaVoByTag(tag), null, null, false, (MessageTracking)null));
            Func<string, bool> shown = name => UnityEngine.Object.FindObjectsOfType<DialogBase>().Any(d => d.GetType().Name == name);
            run.Do("wait 0.5");
            Assert.True(shown(first));
            if (then != null)
                Assert.True(WaitFor(run, () => shown(then) && !shown(first), 4));
            Assert.True(WaitFor(run, () => shown("LevelClearDialog"), 10));
            Assert.False(shown(then ?? first));
        }
    }
}
