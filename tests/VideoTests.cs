using System;
using System.IO;
using System.Linq;
using AndroidStandIn;
using Xunit;

// Rewarded videos and the spins: the free-coins video, the lucky spin with its ad
// reward, the spin-reward wheel with its spin again behind a video; each pays what it promises,
// once.
public class VideoTests
{
    const string Hud = "Synopsis/gameView/hud/";

    // Level 12 of the main story, past the first lucky spin, on a day whose reward is taken.
    static GameRun InLevel()
    {
        GameRun run = HomeTests.LaterLaunch();
        GameData.SetCurrentLevel(12);
        UserStrategy.MarkSpinned();
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        run.Do("wait 5", "click Home/playButton", "wait 5");
        return run;
    }

    [Fact]
    public void FreeCoinsVideoPaysTwentyFiveForEachVideoWatched()
    {
        using (var run = InLevel())
        {
            int before = CurrencyManager.DiamondCount;
            run.Do("click " + Hud + "freeCoinsButton", "wait 1", "click FreeCoinsDialog(Clone)/affirmButton", "wait 3");
            Assert.Contains("FreeCoinsClamDialog(Clone)/coinText: text \"+25\"", run.Screen());
            run.Do("click FreeCoinsClamDialog(Clone)/clamButton", "wait 3");
            Assert.Equal(25, CurrencyManager.DiamondCount - before);
            Assert.Contains("CoinAnim/coinCanvas/CoinCountText: text \"" + CurrencyManager.DiamondCount + "\"", run.Screen());

            // The prompt showed once; the next click plays the video straight away.
            run.Do("click " + Hud + "freeCoinsButton", "wait 3");
            Assert.DoesNotContain("FreeCoinsDialog(Clone)", run.Screen());
            run.Do("click FreeCoinsClamDialog(Clone)/closeButton", "wait 3");
            Assert.Equal(50, CurrencyManager.DiamondCount - before);
            Assert.Equal(new[] { 4, 4 }, Ads.Shown);
        }
    }

    // The free-coin counter falls by one for each minute after a video loads, once per minute.
    [Fact]
    public void FreeCoinCounterFallsByOnePerMinuteAfterALoad()
    {
        using (var run = InLevel())
        {
            FreeCoinRewardUtil counter = FreeCoinRewardUtil.Instance;
            run.Do("wait 0.1");
            for (int i = 0; i < 3; i++)
                counter.AdjustCounterOnWatching();
            counter.OnFreeHintLoaded();
            // The load was 61 seconds ago.
            typeof(FreeCoinRewardUtil).GetField("loadedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(counter, DateTime.Now.AddSeconds(-61));
            run.Do("wait 1");
            Assert.Equal(2, counter.Count);
        }
    }

    // The seed fixes the wheel's draw: seed 7 draws pack A (10 diamonds, a video multiplies by 6),
    // seed 0 pack B (20, by 3). With a video ready, a pack goes to the ad-reward dialog: closing it pays
    // the pack, the video pays the multiple, each once.
    [Theory]
    [InlineData(7, "GET X6", "10", true, 60)]
    [InlineData(0, "GET X3", "20", false, 20)]
    public void LuckySpinPaysThePackOrItsMultipleAfterAVideo(int seed, string tip, string bonus, bool watch, int paid)
    {
        using (var run = InLevel())
        {
            int before = CurrencyManager.DiamondCount;
            run.Do("click " + Hud + "luckySpinButton", "wait 1");
            UnityEngine.Random.InitState(seed);
            run.Do("click LuckySpinDialog(Clone)/spinButton", "wait 6");
            string screen = run.Screen();
            Assert.DoesNotContain("LuckySpinDialog(Clone)", screen);
            Assert.Contains("AdRewardDialog(Clone)/tipText: text \"" + tip + "\"", screen);
            Assert.Contains("AdRewardDialog(Clone)/bonusText: text \"" + bonus + "\"", screen);
            run.Do("click AdRewardDialog(Clone)/" + (watch ? "watchAdButton" : "closeButton"), "wait 4");
            Assert.DoesNotContain("AdRewardDialog(Clone)", run.Screen());
            Assert.Equal(paid, CurrencyManager.DiamondCount - before);
            Assert.Equal(watch ? new[] { 5 } : new int[0], Ads.Shown);
        }
    }

    // A prize whose context says the spin came from its notification plays that placement's video.
    [Fact]
    public void AdRewardForANotifiedLuckySpinPlaysTheNotifyPlacement()
    {
        using (var run = InLevel())
        {
            var context = new AdRewardDialogContext(10, 6, LuckySpinResult.DiamondPackA);
            context.ShouldLaunchLuckySpin = true;
            DialogManager.ShowDialog(DialogType.AdRewardDialog, context, DialogShowOption.STACK);
            run.Do("wait 1", "click AdRewardDialog(Clone)/watchAdButton", "wait 1");
            Assert.Equal(new[] { 100 }, Ads.Shown);
        }
    }

    [Fact]
    public void LuckySpinWithNoVideoReadyPaysThePackOnClaim()
    {
        Environment.SetEnvironmentVariable(Ads.FillVariable, "0");
        Ads.Clear();
        try
        {
            using (var run = InLevel())
            {
                int before = CurrencyManager.DiamondCount;
                run.Do("click " + Hud + "luckySpinButton", "wait 1");
                // 33 would be the video-for-a-hint tile, which needs a video: it is pack A instead.
                UnityEngine.Random.InitState(5);
                run.Do("click LuckySpinDialog(Clone)/spinButton", "wait 6");
                Assert.Contains("LuckySpinDialog(Clone)/spinButtonText: text \"CLAIM\"", run.Screen());
                run.Do("click LuckySpinDialog(Clone)/spinButton", "wait 4");
                Assert.DoesNotContain("LuckySpinDialog(Clone)", run.Screen());
                Assert.Equal(10, CurrencyManager.DiamondCount - before);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable(Ads.FillVariable, null);
            Ads.Clear();
        }
    }

    static int StopIndex(int nth) =>
        int.Parse(Recorder.Calls.Where(c => c.Kind == "analytics" && c.Name == "spinreward" && c.Args[0] == "stop").ElementAt(nth).Args[1]);

    // What each tile shows: "+N" for coins, the boost's sprite otherwise.
    static string[] Tiles(GameRun run)
    {
        string[] lines = run.Screen().Split('\n');
        return Enumerable.Range(0, 9).Select(i =>
        {
            string prefix = "SpinRewardDialog(Clone)/contentTransform/itemPrefab(Clone)[" + i + "]/";
            string line = lines.FirstOrDefault(l => l.StartsWith(prefix + "itemText")) ?? lines.FirstOrDefault(l => l.StartsWith(prefix + "itemImage"));
            return line == null ? "" : line.Substring(line.IndexOf('"')).Trim('"', '\r');
        }).ToArray();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(3)]
    public void SpinRewardPaysItsTileThenSpinsAgainBehindAVideoOnAnotherTile(int seed)
    {
        using (var run = HomeTests.LaterLaunch())
        {
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            run.Do("wait 5");
            int before = CurrencyManager.DiamondCount;
            UnityEngine.Random.InitState(seed);
            DialogManager.ShowDialog(DialogType.SpinRewardDialog, new DialogContext("levelClearDialog"), DialogShowOption.STACK);
            run.Do("wait 10");
            int first = StopIndex(0);
            string[] tiles = Tiles(run);
            string prize = tiles[first];
            Assert.NotEqual(4, first);
            if (prize.StartsWith("+"))
                Assert.Equal(int.Parse(prize), CurrencyManager.DiamondCount - before);
            else
                Assert.Contains("GiftRemindDialog(Clone)/remindText", run.Screen());
            int afterFirst = CurrencyManager.DiamondCount;

            run.Do("click GiftRemindDialog(Clone)/claimBtn", "wait 1", "click SpinRewardDialog(Clone)/spinButton", "wait 12");
            Assert.Equal(new[] { 1 }, Ads.Shown);
            int second = StopIndex(1);
            Assert.NotEqual(first, second);
            Assert.NotEqual(4, second);
            string again = tiles[second];
            if (again.StartsWith("+"))
            {
                Assert.Equal(int.Parse(again), CurrencyManager.DiamondCount - afterFirst);
                run.Do("click SpinRewardDialog(Clone)/spinOK", "wait 1");
            }
            else
            {
                Assert.Equal(afterFirst, CurrencyManager.DiamondCount);
                Assert.Contains("GiftRemindDialog(Clone)/messageText: text \"Boost escape", run.Screen());
                Assert.True(CPlayerPrefs.GetInt("boost_until_day", 0) >= GameData.CurrentLevel);
            }
            Assert.DoesNotContain("SpinRewardDialog(Clone)/spinButton", run.Screen());
            Assert.DoesNotContain("SpinRewardDialog(Clone)/contentTransform", run.Screen());
        }
    }

    // The wheel's weights: the 30-coin pack (40 of 100) is drawn most; the centre and the mystery
    // tile weigh nothing and are never drawn.
    [Fact]
    public void SpinRewardDrawFollowsTheWeights()
    {
        using (var run = HomeTests.LaterLaunch())
        {
            CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
            run.Do("wait 5");
            var drawn = new System.Collections.Generic.List<string>();
            for (int seed = 0; seed < 30; seed++)
            {
                UnityEngine.Random.InitState(seed);
                DialogManager.ShowDialog(DialogType.SpinRewardDialog, new DialogContext("levelClearDialog"), DialogShowOption.STACK);
                run.Do("wait 9");
                drawn.Add(Tiles(run)[StopIndex(seed)]);
                UnityEngine.Object.FindObjectOfType<SpinRewardDialog>().OnCloseBtnClicked();
                run.Do("click GiftRemindDialog(Clone)/claimBtn", "wait 1");
            }
            Assert.DoesNotContain("", drawn);
            string most = drawn.GroupBy(d => d).OrderByDescending(g => g.Count()).First().Key;
            Assert.Equal("+30", most);
        }
    }

    // The final level preloads an offer from the server and its image into the data folder; after
    // the escape, the level-clear dialog shows it, and its play button opens the store.
    [Fact]
    public void FinalLevelShowsTheInHouseAdWhosePlayOpensTheStore()
    {
        var server = new GameServer.Server(Path.Combine(Directory.CreateTempSubdirectory("srv-").FullName, "server.json"));
        server.LogRequests = false;
        server.Start(0);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + server.Port + "/");
        try
        {
            using (var run = HomeTests.LaterLaunch())
            {
                GameData.SetCurrentLevel(32);
                UserStrategy.MarkSpinned();
                CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
                run.Do("wait 5", "click Home/playButton", "wait 5");
                // The image downloads in real time while the level is played.
                for (int i = 0; i < 50 && Directory.GetFiles(run.DataDir, DownloadManager.PREFIX + "*.png").Length == 0; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Single(Directory.GetFiles(run.DataDir, DownloadManager.PREFIX + "*.png"));
                string[] lines = run.Screen().Split('\n');
                foreach (char letter in "FLIGHT")
                {
                    string box = lines.First(l => l.EndsWith("/letterImage: image \"" + letter + "\""));
                    run.Do("click " + box.Substring(0, box.IndexOf("/letterImage")) + "/clickButton");
                }
                run.Do("wait 12", "click EscapeSuccessDialog(Clone)/continueButton", "wait 5");
                Assert.Contains("InHouseAdDialog(Clone)/playBtn", run.Screen());
                Assert.Contains("InHouseAdDialog(Clone)/largeImg: image \"" + Path.GetFileName(Directory.GetFiles(run.DataDir, DownloadManager.PREFIX + "*.png")[0]) + "\"", run.Screen());
                run.Do("click InHouseAdDialog(Clone)/playBtn", "wait 2");
                Assert.DoesNotContain("InHouseAdDialog(Clone)", run.Screen());
                AndroidCall store = Assert.Single(Recorder.Calls, c => c.Name == "openInMarketWithUrl");
                Assert.StartsWith("market://details?id=com.example.", store.Args[0]);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            server.Stop();
        }
    }

    // Waits up to five seconds for a download to call back, and gives what it reported.
    static bool? Download(string url)
    {
        bool? completed = null;
        new DownloadManager().DownloadFile(url, isDownload => completed = isDownload);
        for (int i = 0; i < 50 && completed == null; i++)
            System.Threading.Thread.Sleep(100);
        return completed;
    }

    // An ad file whose URL's Base64 name holds a '/' is saved beside the others and found there.
    [Fact]
    public void DownloadSavesAFileWhoseNameHoldsASlash()
    {
        using (var run = new GameRun())
        {
            string dir = Directory.CreateTempSubdirectory("ads-").FullName;
            string file = new[] { 1, 10, 100 }.Select(i => Path.Combine(dir, "offer" + i + ".png"))
                .First(f => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("file://" + f + "?v=1")).Contains('/'));
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            string url = "file://" + file + "?v=1";
            Assert.True(Download(url));
            Assert.True(DownloadManager.IsFileExit(url));
            Assert.Single(Directory.GetFiles(run.DataDir, DownloadManager.PREFIX + "*"));
        }
    }

    // A download from a server out of reach calls back unloaded and leaves no file behind.
    [Fact]
    public void FailedDownloadCallsBackAndLeavesNoFile()
    {
        using (var run = new GameRun())
        {
            var unreachable = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            unreachable.Start();
            int port = ((System.Net.IPEndPoint)unreachable.LocalEndpoint).Port;
            unreachable.Stop();
            string url = "http://127.0.0.1:" + port + "/offer.png";
            Assert.False(Download(url));
            Assert.False(DownloadManager.IsFileExit(url));
            Assert.Empty(Directory.GetFiles(run.DataDir, DownloadManager.PREFIX + "*"));
        }
    }
}
