// The start: plays Unity's part for the game's scripts. It builds the scenes from their root
// components, runs the frame loop and carries out the commands a user types (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    // Each build name that SceneNavigator loads, with the scene's root component.
    public static readonly Dictionary<string, Type> Scenes = new Dictionary<string, Type>
    {
        { "Splash", typeof(SplashController) },
        { "StoryBg", typeof(StoryBgController) },
        { "Home", typeof(HomeController) },
        { "Synopsis", typeof(SynopsisController) },
        { "DailyChallenge", typeof(DailyChallengeController) },
        { "CrossChallenge", typeof(CrossChallenge.GameController) },
        { "SideStory", typeof(SideStoryController) },
    };

    // The prefabs the Splash scene keeps across scenes (SplashController.dontDestroyObjects): the
    // managers that other code reaches through their static instances.
    public static readonly List<Type> Persistent = new List<Type>
    {
        typeof(SceneNavigator), typeof(AudioManager), typeof(AndroidAdBridge), typeof(Alphabet), typeof(CacheManager), typeof(ObjectList), typeof(GiftCodeManager), typeof(TipController),
    };

    // Scene components that no field points to, which the game needs in its scene.
    public static readonly Dictionary<string, Type[]> SceneExtras = new Dictionary<string, Type[]>
    {
        { "DailyChallenge", new[] { typeof(BlockLayer), typeof(ChallengeNumberGuide), typeof(ChallengeLetterGuide1) } },
        { "Home", new[] { typeof(PreludeGuide) } },
        { "Synopsis", new[] { typeof(BlockLayer), typeof(LevelOneGuide), typeof(BombGuide), typeof(BlowUpGuide), typeof(BombPoint), typeof(BombButton), typeof(CoinAnim), typeof(ExpTips) } },
        { "CrossChallenge", new[] { typeof(CrossChallenge.MonoUtil), typeof(CrossChallenge.LineDrawer), typeof(CrossChallenge.WordPreview), typeof(CrossTool), typeof(CrossChallenge.GuideController) } },
    };

    public static void Boot()
    {
        foreach (var scene in Scenes)
            Engine.RegisterScene(scene.Key, scene.Value, SceneExtras.TryGetValue(scene.Key, out Type[] extras) ? extras : new Type[0]);
        Engine.SetPlaceholderLength(typeof(Alphabet), "alphabet", 26);
        Engine.SetPlaceholderLength(typeof(CrossTool), "alphabet", 26);
        Engine.SetPlaceholderLength(typeof(CrossChallengeRewardDialog), "rewardImages", 7);
        Engine.SetPlaceholderPrefab(typeof(CrossChallenge.MonoUtil), "letterBox");
        Engine.SetPlaceholderPrefab(typeof(CrossChallenge.MonoUtil), "letterCell");
        Engine.SetPlaceholderLength(typeof(LetterBox), "stateBgSprites", 4);
        Engine.SetPlaceholderInactive(typeof(LetterBox), "BombFlag");
        foreach (string field in new[] { "fullScreenBtn", "continueButton", "dialogImage", "manHead" })
            Engine.SetPlaceholderInactive(typeof(PreludeGuide), field);
        foreach (string field in new[] { "giftImage", "countText", "lightImage", "mask" })
            Engine.SetPlaceholderInactive(typeof(LandingRewardDialog), field);
        Engine.SetPlaceholderInactive(typeof(SpinRewardDialog), "spinOK");
        Engine.SetPlaceholderInactive(typeof(RateUsDialog), "submitButton");
        Engine.SetPlaceholderInactive(typeof(RateUsDialog), "noThanksButton");
        Engine.SetPlaceholderComponent(typeof(SettingsDialog), "logoutButton", typeof(LogOutButton));
        Engine.SetPlaceholderComponent(typeof(ChallengeRewardDialog), "rewardArea", typeof(ChallengRewardArea));
        Engine.SetPlaceholderComponent(typeof(RateUsDialog), "starSlider", typeof(ReturnPictureIndex));
        Engine.SetPlaceholderComponent(typeof(HomeController), "specialOffEntry", typeof(FloatIAPGuideButton));
        Engine.SetPlaceholderComponent(typeof(GameHUD), "specialOfferEntry", typeof(FloatIAPGuideButton));
        Engine.SetPlaceholderLength(typeof(LevelClearDialog), "floatVideoAdPositions", 2);
        Engine.SetPlaceholderLength(typeof(ChapterTalkDialog), "itemSprites", 4);
        Engine.SetPlaceholderLength(typeof(ChapterListItem), "chapterSprites", 4);
        Engine.SetPlaceholderLength(typeof(ToggleButton), "iconSprites", 2);
        Engine.SetPlaceholderLength(typeof(ToggleButton), "bgSprites", 2);
        Engine.SetPlaceholderLength(typeof(ObjectList), "holeSprites", 5);
        Engine.SetPlaceholderLength(typeof(LevelListItem), "stateSprites", 2);
        Engine.SetPlaceholderLength(typeof(LetterImageCell), "stateBgSprites", 5);
        Engine.SetPlaceholderLength(typeof(ChallengeWinDialog), "dayImage", 3);
        Engine.SetPlaceholderLength(typeof(ChallengRewardArea), "rewardImages", 7);
        Engine.SetPlaceholderLength(typeof(ShopPackageItem), "packageIconSprites", 6);
        Engine.SetPlaceholderLength(typeof(LandingRewardItem), "notReceivedCoinSpr", 2);
        Engine.SetPlaceholderLength(typeof(LandingRewardItem), "receivedCoinSpr", 2);
        Engine.SetPlaceholderLength(typeof(PreludeGuide), "button_Sprites", 4);
        Engine.SetPlaceholderLength(typeof(RateUsDialog), "imageStar", 5);
        Engine.SetPlaceholderLength(typeof(FeedbackDialog), "tipsToggle", 9);
        Engine.SetPlaceholderLength(typeof(LuckySpinDialog), "resultObjs", 6);
        Engine.SetPlaceholderLength(typeof(AdRewardDialog), "iconSprites", 4);
        Engine.SetPlaceholderLength(typeof(HowToPlayDialog), "letterImages", 4);
        Engine.SetPlaceholderLength(typeof(HowToPlayDialog), "wrongLetterImages", 4);
        Engine.SetPlaceholderLength(typeof(HowToPlayDialog), "recallImages", 3);
        Engine.SetPlaceholderLength(typeof(HowToPlayDialog), "writeCurrectImages", 4);
        Engine.SetPlaceholderLength(typeof(HowToPlayDialog), "greenCurrectImages", 4);
        // Home's escape objects, one per tool and item of the game's data table with its Id (a tool with no
        // default sprite: it shows its own), and the ObjectList prefab's sprites of them, named after their assets.
        Func<ObjectListVO> objects = () => Resources.Load<ObjectListVO>("Objects/GameObjects");
        Engine.SetPlaceholderValues(typeof(HomeController), "escapeTools", "Id", () => objects().Tools.Select(x => x.Id).ToList());
        Engine.SetPlaceholderValues(typeof(HomeController), "escapeTools", "defaultSprite", () => objects().Tools.Select(x => (Sprite)null).ToList());
        Engine.SetPlaceholderValues(typeof(HomeController), "escapeItems", "Id", () => objects().Items.Select(x => x.Id).ToList());
        Engine.SetPlaceholderValues(typeof(HomeController), "escapeItems", "maxId", () => objects().Items.Select(x => x.Id).ToList());
        // The prison drama's poster shows the poster item.
        Func<System.Collections.IList> poster = () => objects().Items.Where(x => x.Name == "POSTER").Select(x => x.Id).ToList();
        Engine.SetPlaceholderValues(typeof(PrisonAnimDialog), "posterImage", "Id", poster);
        Engine.SetPlaceholderValues(typeof(PrisonAnimDialog), "posterImage", "maxId", poster);
        Engine.SetPlaceholderValues(typeof(ObjectList), "escapeToolSprites", "name", () => objects().Tools.Select(x => x.AssetName).ToList());
        Engine.SetPlaceholderValues(typeof(ObjectList), "escapeItemSprites", "name", () => objects().Items.Select(x => x.AssetName).ToList());
        Engine.SetPlaceholderValues(typeof(ObjectList), "escapeDropItemSprites", "name", () => objects().Items.Select(x => x.DropAssetName).ToList());
        // The Java side of the app, found by AndroidJavaClass through its class names.
        Assembly.Load("Android");
        SceneManager.LoadScene("Splash");
        typeof(SplashController).GetField("dontDestroyObjects", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(
            UnityEngine.Object.FindObjectOfType<SplashController>(),
            Persistent.Select(t => Resources.Load<GameObject>("Prefabs/" + t.Name)).ToArray());
        // The alphabet prefab's letter sprites, A to Z, are named after their letters.
        Sprite[] letters = (Sprite[])typeof(Alphabet).GetField("alphabet", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Resources.Load<GameObject>("Prefabs/Alphabet").GetComponent<Alphabet>());
        for (int i = 0; i < letters.Length; i++)
            letters[i].name = ((char)('A' + i)).ToString();
        // So are those of CrossTool, which the CrossChallenge scene holds.
        SceneManager.sceneLoaded -= NameCrossToolLetters;
        SceneManager.sceneLoaded += NameCrossToolLetters;
        SceneManager.sceneLoaded -= CountHomeCoins;
        SceneManager.sceneLoaded += CountHomeCoins;
        // CacheManager's dialog prefabs: the diamond-reward prefab is named apart from its script.
        DialogBase addDiamonds = Resources.Load<DialogBase>("Dialogs/AddDiamondsDialog");
        addDiamonds.gameObject.name = DialogType.AddDiamondsAnimate_2.ToString();
        typeof(CacheManager).GetField("dialogs", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(
            Resources.Load<GameObject>("Prefabs/CacheManager").GetComponent<CacheManager>(), new[] { addDiamonds });
        Engine.Step();
    }

    static void NameCrossToolLetters(Scene scene, LoadSceneMode mode)
    {
        if (CrossTool.Instance == null)
            return;
        Sprite[] letters = (Sprite[])typeof(CrossTool).GetField("alphabet", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CrossTool.Instance);
        for (int i = 0; i < letters.Length; i++)
            letters[i].name = ((char)('A' + i)).ToString();
    }

    // Home's diamond count is the text of its coin counter, a CoinCanvas whose CoinAnim follows the balance.
    static void CountHomeCoins(Scene scene, LoadSceneMode mode)
    {
        HomeController home = UnityEngine.Object.FindObjectOfType<HomeController>();
        if (home == null)
            return;
        var coinText = (Text)typeof(HomeController).GetField("coinText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home);
        typeof(CoinCanvas).GetField("CoinCountText", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(coinText.gameObject.AddComponent<CoinCanvas>(), coinText);
        coinText.gameObject.AddComponent<CoinAnim>();
    }

    // Carries out one command line; false once the player quits.
    public static bool Execute(string line, TextWriter output)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return true;
        string[] parts = line.Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                Engine.RunSeconds(arg.Length > 0 ? float.Parse(arg, CultureInfo.InvariantCulture) : 1f);
                break;
            case "screen":
                output.Write(Screen());
                break;
            case "click":
                Click(arg, output);
                break;
            case "type":
                string[] typed = arg.Split(new[] { ' ' }, 2);
                Type(typed[0], typed.Length > 1 ? typed[1] : "", output);
                break;
            case "key":
                if (arg != "escape")
                {
                    output.WriteLine("unknown key: " + arg);
                    break;
                }
                Input.PressKey(KeyCode.Escape);
                Engine.Step();
                Engine.Step();
                break;
            case "pause":
                Engine.ApplicationPause(true);
                Engine.Step();
                break;
            case "resume":
                Engine.ApplicationPause(false);
                Engine.Step();
                break;
            case "quit":
                Engine.ApplicationQuit();
                PlayerPrefs.Save();
                return false;
            default:
                output.WriteLine("unknown command: " + parts[0]);
                break;
        }
        // The game's own quit (the quit dialog) ends the player as it ends the app.
        if (Application.QuitRequested)
        {
            Engine.ApplicationQuit();
            return false;
        }
        return true;
    }

    // Every active object that shows something: its path, a Text's or InputField's text, a Button's or
    // Toggle's state, and the objects that take pointer events.
    public static string Screen()
    {
        var text = new StringBuilder();
        foreach (GameObject root in Engine.RootGameObjects)
            Describe(root, text);
        return text.ToString();
    }

    static void Describe(GameObject go, StringBuilder text)
    {
        if (go == null || !go.activeInHierarchy)
            return;
        var shown = new List<string>();
        foreach (Component component in go.GetComponents<Component>())
        {
            var behaviour = component as Behaviour;
            if (behaviour != null && !behaviour.enabled)
                continue;
            if (component is Text label)
                shown.Add("text \"" + label.text + "\"");
            else if (component is InputField field)
                shown.Add("input \"" + field.text + "\"");
            else if (component is Toggle toggle)
                shown.Add("toggle " + (toggle.isOn ? "on" : "off") + (toggle.interactable ? "" : " disabled"));
            else if (component is Button button)
                shown.Add("button" + (button.interactable ? "" : " disabled"));
            else if (component is Image image && image.sprite != null)
                shown.Add("image \"" + image.sprite.name + "\"");
            else if (component is UnityEngine.Video.VideoPlayer video && video.isPlaying)
                shown.Add("video playing");
            else if (component is IPointerDownHandler || component is IPointerClickHandler || component is IPointerUpHandler)
                shown.Add("touch");
        }
        if (shown.Count > 0)
            text.Append(PathOf(go)).Append(": ").AppendLine(string.Join(", ", shown));
        foreach (Transform child in go.transform)
            Describe(child.gameObject, text);
    }

    // Names from the root, '/'-separated, with [i] for the i-th of same-named siblings.
    public static string PathOf(GameObject go)
    {
        var names = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            IList<GameObject> siblings = t.parent == null
                ? Engine.RootGameObjects
                : Enumerable.Range(0, t.parent.childCount).Select(i => t.parent.GetChild(i).gameObject).ToList();
            var same = siblings.Where(s => s.name == t.name).ToList();
            names.Insert(0, same.Count > 1 ? t.name + "[" + same.IndexOf(t.gameObject) + "]" : t.name);
        }
        return string.Join("/", names);
    }

    public static GameObject Find(string path)
    {
        IList<GameObject> level = Engine.RootGameObjects;
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out index))
                name = part.Substring(0, open);
            else
                index = 0;
            found = level.Where(g => g != null && g.name == name).Skip(index).FirstOrDefault();
            if (found == null)
                return null;
            level = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).ToList();
        }
        return found;
    }

    // Presses the pointer down on the object for one frame, then lifts it there: a tap.
    static void Click(string path, TextWriter output)
    {
        GameObject go = Find(path);
        if (go == null || !go.activeInHierarchy)
        {
            output.WriteLine("nothing to click at " + path);
            return;
        }
        var data = new PointerEventData(EventSystem.current) { pointerPress = go, pointerEnter = go, position = go.transform.position };
        // No raycast picks the target, so the object gets these events even when something covers
        // it or it is not a raycast target, and ExecuteEvents.Execute calls only the handlers on
        // this object itself, whereas Unity's input module passes a touch up to the first ancestor
        // that handles it; the path must therefore name the object that carries the handler.
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        Engine.Step();
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
        Engine.Step();
    }

    static void Type(string path, string value, TextWriter output)
    {
        GameObject go = Find(path);
        if (go != null && go.TryGetComponent(out Slider slider))
        {
            // A slider (the rating stars) takes the number typed.
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            Engine.Step();
            return;
        }
        InputField field = null;
        if (go == null || !go.TryGetComponent(out field))
        {
            output.WriteLine("no input field at " + path);
            return;
        }
        field.ActivateInputField();
        field.text = value;
        field.DeactivateInputField();
        Engine.Step();
    }
}
