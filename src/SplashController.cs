/*
 * First scene. It sets global input and screen values, creates the Android platform API and
 * bounces the logo in. It then clones persistent objects, initializes the data managers and fades
 * out, going to the intro story on first launch and to home otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SplashController : SceneBaseController
{
    [SerializeField]
    private RectTransform myTransform;

    [SerializeField]
    private GameObject[] dontDestroyObjects;

    [SerializeField]
    private Image logo;

    [SerializeField]
    private CanvasGroup bg;

    private void Start()
    {
        Input.multiTouchEnabled = false;

        // The root rect's size is stored as the screen size for later use.
        Reg.ScreenSize = myTransform.sizeDelta;

        // Created before anything else runs, since the scenes' controllers call Reg.PlatformAPI.
        Reg.PlatformAPI = new AndroidAPI();
        Reg.PlatformAPI.Initialize();

        // Vector3.forward is (0,0,1), so the logo starts with zero width and height, then bounces
        // to full size over 1.6 s before Startup runs.
        logo.transform.localScale = Vector3.forward;
        Sequence seq = DOTween.Sequence();
        seq.Append(logo.transform.DOScale(Vector3.one, 1.6f).SetEase(Ease.OutBounce));
        seq.OnComplete(Startup);
    }

    private void Startup()
    {
        if (dontDestroyObjects != null)
        {
            for (int i = 0; i < dontDestroyObjects.Length; ++i)
            {
                var go = Instantiate(dontDestroyObjects[i]);
                // Keeps the prefab's name, which Instantiate would otherwise suffix with
                // "(Clone)".
                go.name = dontDestroyObjects[i].name;
                DontDestroyOnLoad(go);
            }

        }
        //bridge check
        BridgeChecker.Check();

        GameData.Init();
        ChallengeGameData.Init();
        ObjectManager.Init();
        DramaManager.Init();
        GuideManager.Init();
        GameData.InitSdeStory();
        ExtraWordsManager.Init();
        NextAnimationManager.Init();

        var fadeSeq = DOTween.Sequence();
        fadeSeq.Append(bg.DOFade(0.0f, 0.6f));
        fadeSeq.OnComplete(
            delegate ()
            {
                if (UserStrategy.IsFirstLaunch())
                {
                    SceneNavigator.GoStoryBg(TransitionType.Flash);
                }
                else
                {
                    SceneNavigator.GoHome(false, TransitionType.None);
                }
            });
    }

    /// <summary>
    /// The back key does nothing on the splash screen.
    /// </summary>
    protected override void GoBack()
    {

    }

}
