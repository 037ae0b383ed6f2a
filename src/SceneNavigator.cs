/*
 * Drives scene changes and a shared loading panel. Each Go method builds a SceneContext and calls
 * GotoScene, which disposes the current controller and starts the load on the singleton instance.
 * If a transition prefab exists, the load waits for its enter animation; otherwise it starts at
 * once. The coroutine waits until the new scene reports its controller through ChangeScene,
 * initializes it, then plays the exit. The loading panel is reference-counted, so overlapping
 * requests keep it visible until every one has hidden it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using DG.Tweening;

/// <summary>
/// 场景导航
/// </summary>
public class SceneNavigator : MonoSingleton<SceneNavigator>
{
    public static bool IsInTransition { get; private set; }

    /// <summary>
    /// Set only by ChangeScene; GotoScene nulls it so the load coroutine can detect when the new
    /// scene has registered.
    /// </summary>
    private static SceneBaseController currentScene;

    /// <summary>
    /// Static handle used by the static GotoScene; it is null until Awake runs, so navigating
    /// before then throws.
    /// </summary>
    private static SceneNavigator instance;

    private TransitionBase currentTransition;

    public GameObject loadingPrefab;
    private LoadingPanel loadingPanel;

    /// <summary>
    /// Counts ShowLoadingPanel calls not yet matched by HideLoadingPanel.
    /// </summary>
    private int loadingRefCount;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public static void RetryHomeScene(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("home", "Home", messageTracking), transitionType);
    }

    public static void GoHome(bool isFirstEnter = false, TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("home", "Home", messageTracking), transitionType);
    }

    public static void GoSideStory(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("side", "SideStory", messageTracking), transitionType);
    }

    public static void GoGame(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("main", "Synopsis", messageTracking), transitionType);
    }

    public static void GoCrossChallenge(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("cross", "CrossChallenge", messageTracking), transitionType);
    }

    public static void GoChallenge(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("challenge", "DailyChallenge", messageTracking), transitionType);
    }
    
    public static void GoStoryBg(TransitionType transitionType = TransitionType.None, MessageTracking messageTracking = null)
    {
        GotoScene(new SceneContext("StoryBg", "StoryBg", messageTracking), transitionType);
    }

    private static void GotoScene(SceneContext context, TransitionType transitionType = TransitionType.None)
    {
        if (null != currentScene) 
        {
            currentScene.Dispose();
            currentScene = null;
        }

        instance.LoadSceneAsync(context, transitionType);
    }

    private void LoadSceneAsync(SceneContext context, TransitionType transitionType)
    {
        IsInTransition = true;

        // load transition scene
        TransitionBase transition = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", transitionType));
        if (null != transition) {
            currentTransition = Instantiate<TransitionBase>(transition);
            // Kept across the scene load so its exit can play in the new scene.
            DontDestroyOnLoad(currentTransition.gameObject);
            currentTransition.Initialize();
            // The handler captures context, so the load starts only after the enter animation has
            // finished.
            currentTransition.OnEnterDidFinish += delegate(TransitionType transType) {
                OnTransitionEnterDidFinish(context);
            };
            currentTransition.OnExitDidFinish += OnTransitionExit;
            currentTransition.OnEnter();
        } else {
            OnTransitionEnterDidFinish(context);
        }
    }

    private void OnTransitionEnterDidFinish(SceneContext context)
    {
        // Guides and dialogs are cleared before the old scene unloads.
        GuideManager.Clear();
        DialogManager.Clear();
        StartCoroutine(DoLoadActionAsync(context));
    }

    private void OnTransitionExit(TransitionType transitionType)
    {
        currentTransition = null;
        IsInTransition = false;
    }

    private IEnumerator DoLoadActionAsync(SceneContext context)
    {
        var op = SceneManager.LoadSceneAsync(context.BuildName);
        op.allowSceneActivation = true;
        // Waits for the new scene's controller to call ChangeScene; if it never does, this
        // coroutine never continues.
        yield return new WaitUntil(() => {
            return null != currentScene;
        });

        currentScene.Initialize(context);
        // With a transition, IsInTransition stays true until OnTransitionExit runs after the exit
        // animation.
        if (null != currentTransition) {
            currentTransition.OnExit();
        } else {
            IsInTransition = false;
        }
    }

    public static void ChangeScene(SceneBaseController scene) 
    {
        currentScene = scene;
    }

    /// <summary>
    /// Plays a standalone transition with no scene load. The callback runs once at the midpoint,
    /// and Flash holds for 0.55 s before exiting; it is not stored in currentTransition and leaves
    /// IsInTransition alone.
    /// </summary>
    public static void ShowTransation(Action callback = null, TransitionType type = TransitionType.Blind)
    {
        TransitionBase transition = Resources.Load<TransitionBase>(string.Format("Transitions/{0}", type));
        TransitionBase newTrans = Instantiate<TransitionBase>(transition);
        newTrans.Initialize();
        newTrans.OnEnter();

        // Assigning with = replaces any handler already attached to OnEnterDidFinish.
        newTrans.OnEnterDidFinish = delegate (TransitionType x) {
            if (callback != null)
            {
                callback();
                callback = null;
            }
            Sequence sequence = DOTween.Sequence();
            if (type == TransitionType.Flash)
                sequence.AppendInterval(0.55f);

            sequence.AppendCallback(delegate () {
                newTrans.OnExit();
            });
        };
    }

    public void ShowLoadingPanel()
    {
        if (null == loadingPanel)
        {
            loadingPanel = Instantiate(loadingPrefab).GetComponent<LoadingPanel>();
        }
        else
        {
            loadingPanel.gameObject.SetActive(true);
        }
        
        // Example: two calls raise the count to 2; one HideLoadingPanel leaves it at 1, and the
        // panel stays visible.
        loadingRefCount++;

        loadingPanel.Restart();
    }

    public void HideLoadingPanel()
    {
        if (null != loadingPanel)
        {
            // Only reaching zero or below hides the panel; when no panel has been created, the
            // count is left unchanged.
            loadingRefCount--;

            // 有多个请求时, 要等到所有请求结束后, 才能隐藏loading
            if (loadingRefCount <= 0)
            {
                loadingPanel.gameObject.SetActive(false);
            }
        }
    }

    public bool IsLoading()
    {
        // True only while the panel exists and is active, not merely when the count is positive.
        return null != loadingPanel && loadingPanel.gameObject.activeSelf;
    }
}
