using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    // Started as a user starts it, the game reaches Home (level, diamonds, buttons); started
    // again on the same data it goes straight to Home and shows the same level and diamonds.
    [Fact]
    public void AStartReachesHomeAndTheNextStartShowsTheSameLevelAndDiamonds()
    {
        string dataDir = Directory.CreateTempSubdirectory("game-").FullName;
        string first = PlayerProcess.Run(dataDir, "wait 10", "screen", "quit");
        string second = PlayerProcess.Run(dataDir, "wait 5", "screen", "quit");

        // (On a first launch the prelude guide holds back the play and challenge buttons.)
        foreach (string screen in new[] { first, second })
        {
            foreach (string button in new[] { "settingsButton", "shopButton", "levelListButton" })
                Assert.Contains("Home/" + button + ": button", screen);
            Assert.Contains("Home/dayText: text \"1\"", screen);
        }
        Match diamonds = Regex.Match(first, "Home/coinText: text \"\\d+\"");
        Assert.True(diamonds.Success, first);
        Assert.Contains(diamonds.Value, second);
    }

    // SplashController: a first launch goes to the opening story (StoryBg) before Home (which the
    // start test above reaches). A first launch is counted once per process: this runs the player.
    [Fact]
    public void AFirstLaunchPlaysTheOpeningStoryBeforeHome()
    {
        string screen = PlayerProcess.Run(Directory.CreateTempSubdirectory("game-").FullName, "wait 4", "screen", "quit");
        Assert.Contains("StoryBg/opening: video playing", screen);
        Assert.DoesNotContain("Home/", screen);
    }

    // SceneNavigator: a scene change runs under the transition prefab of its type, which outlives the
    // old scene; while it runs Escape does nothing; at full cover the dialogs are cleared and the
    // scene loaded and initialized; then the transition leaves and the navigator is free again.
    [Theory]
    [InlineData(TransitionType.None)]
    [InlineData(TransitionType.Flash)]
    [InlineData(TransitionType.Blind)]
    public void ASceneChangeRunsUnderTheTransitionOfItsType(TransitionType type)
    {
        using (var run = new GameRun())
        {
            run.Do("wait 10");
            HomeController old = Object.FindObjectOfType<HomeController>();
            DialogManager.ShowDialog(DialogType.QuitGameDialog, new DialogContext("test"), DialogShowOption.STACK);

            SceneNavigator.GoHome(false, type);
            Assert.True(SceneNavigator.IsInTransition);
            TransitionBase transition = Object.FindObjectOfType<TransitionBase>();
            Assert.Equal(type + "(Clone)", transition.name);
            run.Do("key escape");
            Assert.True(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));

            run.Do("wait 0.45");
            HomeController home = Object.FindObjectOfType<HomeController>();
            Assert.True(old == null && home != null);
            Assert.False(DialogManager.IsDialogShowing());
            Assert.True(transition != null && SceneNavigator.IsInTransition);

            run.Do("wait 0.5");
            Assert.True(transition == null);
            Assert.False(SceneNavigator.IsInTransition);
            Assert.Contains("Home/dayText: text \"1\"", run.Screen());
        }
    }
}
