using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using AndroidStandIn;
using Xunit;

// The game's server: Facebook login, the progress posted on pause, another device taking
// the server's progress through ChooseSyncDialog and SelectProgressDialog, logout after
// LogoutConfirmDialog, and gift codes from GiftCodeDialog and from the launch link, all against
// the server stand-in started here.
public class ServerTests
{
    // One server for the whole run, on a port the system picks; this process's requests (the game's
    // UnityWebRequest and the Android side's HttpClient) reach it as a proxy, as http_proxy points
    // them at it for a user. .NET reads the proxy once per process, so it is set before any request.
    internal static readonly GameServer.Server Server = StartServer();

    [ModuleInitializer]
    internal static void PointRequestsAtTheServer()
    {
        HttpClient.DefaultProxy = new WebProxy(ProxyUrl);
    }

    internal static string ProxyUrl => "http://127.0.0.1:" + Server.Port;

    static GameServer.Server StartServer()
    {
        string dir = Directory.CreateTempSubdirectory("server-").FullName;
        var server = new GameServer.Server(Path.Combine(dir, "server-data.json")) { LogRequests = false };
        server.Start(0);
        return server;
    }

    // The player program with settings of its own (the child takes this process's environment).
    static string RunPlayer(string dataDir, Dictionary<string, string> settings, params string[] commands)
    {
        var before = settings.Keys.ToDictionary(k => k, Environment.GetEnvironmentVariable);
        try
        {
            foreach (var setting in settings)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
            return PlayerProcess.Run(dataDir, commands);
        }
        finally
        {
            foreach (var setting in before)
                Environment.SetEnvironmentVariable(setting.Key, setting.Value);
        }
    }

    static JsonObject ServerUser(string facebookId)
    {
        lock (Server.Api.Store.Lock)
        {
            return Server.Api.Store.Users.Select(u => u.Value as JsonObject)
                .Single(u => (string)u["uniqId"] == facebookId).DeepClone().AsObject();
        }
    }

    // A later launch at Home, past the day's sign-in dialog.
    static GameRun AtHome()
    {
        StandIn.Reset();
        var run = new GameRun();
        CPlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
        UserStrategy.Launch();
        CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
        run.Do("wait 5");
        return run;
    }

    [Fact]
    public void LoginPostsProgressOnPauseAndAnotherDeviceTakesTheServersProgress()
    {
        string facebookId = "fb-" + Guid.NewGuid().ToString("N");
        var settings = new Dictionary<string, string> { { "http_proxy", ProxyUrl }, { "FB_USER_ID", facebookId }, { "FB_USER_NAME", "Ann Lee" } };

        // First device: a new user finishes the prelude, logs in (first login: +200 diamonds),
        // solves level 1 and leaves the app.
        string phone = Directory.CreateTempSubdirectory("game-").FullName;
        RunPlayer(phone, settings, "wait 11", "click PreludeGuide/continueButton", "wait 3", "click PreludeGuide/continueButton", "wait 3",
            "click PreludeGuide/continueButton", "wait 3", "click Home/settingsButton", "wait 2",
            "click SettingsDialog(Clone)/loginButton/loginBtn", "wait 3", "click SettingsDialog(Clone)/closeButton", "wait 1",
            "click Home/playButton", "wait 5", "click ChapterTalkDialog(Clone)/nextButton", "wait 2",
            "click letterBoxPrefab(Clone)[0]/clickButton", "click letterBoxPrefab(Clone)[1]/clickButton",
            "click letterBoxPrefab(Clone)[2]/clickButton", "wait 6", "pause", "wait 2", "quit");
        JsonObject user = ServerUser(facebookId);
        Assert.Equal("Ann Lee", (string)user["name"]);
        Assert.Equal(2, (int)user["data"]["currentLevel"]);
        Assert.Equal(260, (int)user["data"]["diamondCount"]);

        // Second device: the same user logs in, restores the cloud progress and the game reloads
        // Home with it; then logs out after confirming.
        string tablet = Directory.CreateTempSubdirectory("game-").FullName;
        string[] screens = RunPlayer(tablet, settings, "wait 8", "click Home/settingsButton", "wait 2",
            "click SettingsDialog(Clone)/loginButton/loginBtn", "wait 3", "screen", "click ChooseSyncDialog(Clone)/yesButton", "wait 2",
            "screen", "click SelectProgressDialog(Clone)/selectButton", "wait 4", "screen",
            "click Home/settingsButton", "wait 2", "click SettingsDialog(Clone)/logoutButton/logoutBtn", "wait 2", "screen",
            "click LogoutConfirmDialog(Clone)/yesButton", "wait 2", "screen", "quit").Split("Home/settingsButton");
        Assert.Contains("ChooseSyncDialog(Clone)/yesButton", screens[1]);
        Assert.Contains("SelectProgressDialog(Clone)/serverLevelCount: text \"Level 2\"", screens[2]);
        Assert.Contains("SelectProgressDialog(Clone)/serverDiamondCount: text \"260\"", screens[2]);
        Assert.Contains("SelectProgressDialog(Clone)/localDiamondCount: text \"60\"", screens[2]);
        Assert.Contains("Home/dayText: text \"2\"", screens[3]);
        Assert.Contains("Home/coinText: text \"260\"", screens[3]);
        Assert.DoesNotContain("SelectProgressDialog", screens[3]);
        Assert.Contains("LogoutConfirmDialog(Clone)/yesButton", screens[4]);
        Assert.Contains("SettingsDialog(Clone)/loginButton/loginBtn", screens[5]);
        Assert.DoesNotContain("logoutBtn", screens[5]);
        Assert.DoesNotContain("UserAuth", File.ReadAllText(Path.Combine(tablet, "PlayerPrefs.json")));
        Assert.Single(Server.Api.Store.Users, u => (string)u.Value["uniqId"] == facebookId);
    }

    // Logging out posts the local progress before the login is forgotten, so the cloud keeps what
    // changed since the login (here the first login's 200 diamonds).
    [Fact]
    public void LogoutPostsTheLocalProgressFirst()
    {
        string facebookId = "fb-" + Guid.NewGuid().ToString("N");
        Environment.SetEnvironmentVariable("FB_USER_ID", facebookId);
        try
        {
            using (var run = AtHome())
            {
                run.Do("click Home/settingsButton", "wait 2", "click SettingsDialog(Clone)/loginButton/loginBtn", "wait 3",
                    "click SettingsDialog(Clone)/logoutButton/logoutBtn", "wait 2", "click LogoutConfirmDialog(Clone)/yesButton", "wait 3");
                Assert.False(LoginHelper.IsLoggedIn());
                Assert.Equal(CurrencyManager.DiamondCount, (int?)ServerUser(facebookId)["data"]?["diamondCount"]);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("FB_USER_ID", null);
        }
    }

    // With the server out of reach, login fails with its tip and nothing is kept.
    [Fact]
    public void LoginWithTheServerOutOfReachShowsItsTipAndStaysLoggedOut()
    {
        var unreachable = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        unreachable.Start();
        int port = ((IPEndPoint)unreachable.LocalEndpoint).Port;
        unreachable.Stop();
        string dir = Directory.CreateTempSubdirectory("game-").FullName;
        string output = RunPlayer(dir, new Dictionary<string, string> { { "http_proxy", "http://127.0.0.1:" + port } },
            "wait 8", "click Home/settingsButton", "wait 2", "click SettingsDialog(Clone)/loginButton/loginBtn", "wait 1", "screen", "quit");
        Assert.Contains("TipController/tipContainer/tipPrefab(Clone): text \"Login failed, please try again!\"", output);
        Assert.Contains("SettingsDialog(Clone)/loginButton/loginBtn: button", output);
        Assert.DoesNotContain("UserAuth", File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")));
    }

    // A login that CheckIsLogin starts shows no loading panel, so none is left on the screen.
    [Fact]
    public void CheckIsLoginLeavesNoLoadingPanel()
    {
        using (var run = AtHome())
        {
            UserLogin login = UserLogin.Instantiate(null);
            try
            {
                Assert.False(login.CheckIsLogin());
                run.Do("wait 3");
                Assert.True(LoginHelper.IsLoggedIn(AuthType.Facebook));
                Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingPanel>());
            }
            finally
            {
                LoginHelper.Logout(login.gameObject);
            }
        }
    }

    // A score upload with nobody logged in sends nothing, as the other requests of a user do.
    [Fact]
    public void ScoreUploadWithNobodyLoggedInSendsNothing()
    {
        using (var run = AtHome())
        {
            Assert.False(LoginHelper.IsLoggedIn());
            new ApiUploadScore(MonoSingleton<SynchronizeScr>.Instance.gameObject).Request(3, 5, 12);
            run.Do("wait 1");
        }
    }

    // A cloud save written where dates are day first is read with the same challenge date where
    // they are month first.
    [Fact]
    public void CloudSaveKeepsTheChallengeDateAcrossDateFormats()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            var won = new DateTime(2026, 12, 3, 18, 30, 0);
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            string save = new SynchronizeInfo { currentLevel = 5, challengeWinTime = won }.ConvertToJson().ToString();
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(won, new SynchronizeInfo().Parse(SimpleJSON.JSON.Parse(save)).challengeWinTime);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // The HTTP cache keeps an answer under a key whose Base64 name holds a '/' and gives it back
    // as saved.
    [Fact]
    public void HttpCacheReadsBackAnAnswerWhoseKeyNameHoldsASlash()
    {
        using (new GameRun())
        {
            string key = "https://example.com/config?v=1";
            Assert.Contains("/", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(key)));
            SimpleCache.Instance.SaveCache(key, "{\"coin\":100}");
            Assert.Equal("{\"coin\":100}", SimpleCache.Instance.ReadCache(key));
        }
    }

    [Fact]
    public void GiftCodeFromSettingsPaysItsDiamondsOnce()
    {
        using (var run = AtHome())
        {
            int before = CurrencyManager.DiamondCount;
            run.Do("click Home/settingsButton", "wait 1", "click SettingsDialog(Clone)/giftCodeButton", "wait 1",
                "type GiftCodeDialog(Clone)/codeInputField welcome100", "click GiftCodeDialog(Clone)/checkBtn", "wait 4");
            Assert.Equal(100, CurrencyManager.DiamondCount - before);
            Assert.DoesNotContain("GiftCodeDialog", run.Screen());

            run.Do("click SettingsDialog(Clone)/giftCodeButton", "wait 1",
                "type GiftCodeDialog(Clone)/codeInputField WELCOME100", "click GiftCodeDialog(Clone)/checkBtn", "wait 0.5");
            Assert.Contains("Toast(Clone)/toastText: text \"This gift code has already been used.\"", run.Screen());
            Assert.Matches("GiftCodeDialog\\(Clone\\)/checkBtn: button\\r?\\n", run.Screen());
            run.Do("wait 4");
            Assert.Equal(100, CurrencyManager.DiamondCount - before);
        }
    }

    // Each refusal of the server (and an empty code, refused by the dialog) shows its own toast and
    // pays nothing.
    [Theory]
    [InlineData("NOPE1234", "This gift code does not exist.")]
    [InlineData("a!", "Invalid gift code.")]
    [InlineData("ESCAPE2020", "This gift code has expired.")]
    [InlineData("", "Please enter correct gift code.")]
    public void GiftCodeRefusalsShowTheirToast(string code, string toast)
    {
        using (var run = AtHome())
        {
            int before = CurrencyManager.DiamondCount;
            run.Do("click Home/settingsButton", "wait 1", "click SettingsDialog(Clone)/giftCodeButton", "wait 1",
                "type GiftCodeDialog(Clone)/codeInputField " + code, "click GiftCodeDialog(Clone)/checkBtn", "wait 0.5");
            Assert.Contains("Toast(Clone)/toastText: text \"" + toast + "\"", run.Screen());
            run.Do("wait 3");
            Assert.Equal(before, CurrencyManager.DiamondCount);
        }
    }

    // An app link giftcode?code=X at launch is checked once: paid at the first launch, not again on
    // the way back Home, refused with a toast when the app is opened with it again.
    [Fact]
    public void GiftCodeLinkAtLaunchIsPaidOnce()
    {
        Environment.SetEnvironmentVariable("GAME_LAUNCH_URL", "wordgame://giftcode?code=PRISON50");
        try
        {
            StandIn.Reset();
            var run = new GameRun();
            string dir = run.DataDir;
            using (run)
            {
                CPlayerPrefs.SetInt(UserStrategy.PREF_KEY_LAUNCH_COUNT, 1);
                UserStrategy.Launch();
                CPlayerPrefs.SetDateTime("landing_show_date_time", DateTime.Now);
                int before = CurrencyManager.DiamondCount;
                run.Do("wait 6");
                Assert.Equal(50, CurrencyManager.DiamondCount - before);
                run.Do("click Home/playButton", "wait 5");
                SceneNavigator.GoHome();
                run.Do("wait 4");
                Assert.Single(Recorder.Calls, c => c.Kind == "gift_code");
                Assert.Equal(50, CurrencyManager.DiamondCount - before);
            }
            StandIn.Reset();
            using (var again = new GameRun(dir))
            {
                int before = CurrencyManager.DiamondCount;
                again.Do("wait 3");
                Assert.Contains("Toast(Clone)/toastText: text \"This gift code has already been used.\"", again.Screen());
                Assert.Equal(before, CurrencyManager.DiamondCount);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_LAUNCH_URL", null);
        }
    }
}
