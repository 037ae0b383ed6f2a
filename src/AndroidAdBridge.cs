/*
 * Connects the game to a native Android ad class through static JNI calls and routes native ad
 * events back to game code. Awake sets the singleton and creates one callback table per event
 * kind. It looks up the native class only on Android, so on other platforms every call does
 * nothing and every query returns false or null. It then has VideoController wire game events onto
 * the AppHintRewardAd instances, and those instances register themselves here by view id. Native
 * events arrive as string view ids on the On* methods, which look up and run the registered
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidAdBridge : MonoBehaviour
{

    public static AndroidAdBridge Instance { get; private set; }
    AndroidJavaClass adBridgeClass;

    Dictionary<int, Action> adLoadedActions;
    Dictionary<int, Action> adRewardedActions;
    Dictionary<int, Action> adClickedActions;
    Dictionary<int, Action> adClosedActions;
    Dictionary<int, Action> adFailureActions;

    void Awake()
    {
        // Set first, because the close callbacks registered below read AndroidAdBridge.Instance
        // when an ad closes.
        Instance = this;
        adLoadedActions = new Dictionary<int, Action>();
        adRewardedActions = new Dictionary<int, Action>();
        adClickedActions = new Dictionary<int, Action>();
        adClosedActions = new Dictionary<int, Action>();
        adFailureActions = new Dictionary<int, Action>();

        try
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // If the lookup throws, adBridgeClass stays null and the bridge keeps its
                // do-nothing behaviour.
                adBridgeClass = new AndroidJavaClass("com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge");
            }
        }
        catch (Exception)
        {
            Debug.Log("UnityAdBridge instantiated failed!");
        }

        //初始化视屏接口
        VideoController.Instance.Setup();

        //初始化
        AppHintRewardAd.RegisterAllAdCallbacks(this);

    }

    void OnKeywordCallback(string keyword)
    {
        // Saved for UserStrategy.GetLauncherKeyword, which maps it to a Story.
        CPlayerPrefs.SetString("launcher_keyword", keyword);
        CPlayerPrefs.Save();
    }

    public void LoadAd(int viewId)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("loadAd", viewId);
        }
    }

    public void ShowAd(int viewId)
    {
        if (adBridgeClass != null)
        {
            adBridgeClass.CallStatic("showAd", viewId);
        }
    }

    public bool IsAdLoaded(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoaded", viewId);
        }
        return false;
    }

    public bool IsAdLoadedWhenShow(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isAdLoadedWhenShow", viewId);
        }
        return false;
    }

    public bool IsLoadAdOnVideoClose(int viewId)
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<bool>("isLoadAdOnVideoClose", viewId);
        }
        return false;
    }

    public string GetTransferFlowAds()
    {
        if (adBridgeClass != null)
        {
            return adBridgeClass.CallStatic<string>("getTransferFlowAds");
        }
        return null;
    }

    public void OnReUpdate()
    {
        Reg.PlatformAPI.GetConfigString(true);
    }

    /// <summary>
    /// Shows the welcome-back free-coins dialog only while Reg.isWelcomRewardClaimed is false and
    /// the platform says the reward should show. The flag is set right after the dialog is stacked,
    /// so later calls skip it while the flag stays set.
    /// </summary>
    public void OnInstantWakeInvoke()
    {
        if (!Reg.isWelcomRewardClaimed)
        {
            if (Reg.PlatformAPI.IsShowWelcomReward())
            {
                FreeCoinsClamDialogContext context = new FreeCoinsClamDialogContext()
                {
                    coins = 25,
                    type = FreeCoinsType.Welcomback
                };
                DialogManager.ShowDialog(DialogType.FreeCoinsClamDialog, context, DialogShowOption.STACK);
                Reg.isWelcomRewardClaimed = true;
            }
        }
    }

    //Callbacks From Ads
    public void OnAdLoaded(string viewIdString)
    {
        // The view id comes as a decimal string, and int.Parse throws on anything else. A view id
        // with no registered callback is ignored.
        int viewId = int.Parse(viewIdString);
        Action action = adLoadedActions.ContainsKey(viewId) ? adLoadedActions[viewId] : null;
        action?.Invoke();
    }
    public void OnAdRewarded(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = adRewardedActions.ContainsKey(viewId) ? adRewardedActions[viewId] : null;
        action?.Invoke();
    }
    public void OnAdClicked(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = adClickedActions.ContainsKey(viewId) ? adClickedActions[viewId] : null;
        action?.Invoke();
    }
    public void OnAdClosed(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = adClosedActions.ContainsKey(viewId) ? adClosedActions[viewId] : null;
        action?.Invoke();
    }
    public void OnAdFailure(string viewIdString)
    {
        int viewId = int.Parse(viewIdString);
        Action action = adFailureActions.ContainsKey(viewId) ? adFailureActions[viewId] : null;
        action?.Invoke();
    }

    /// <summary>
    /// Background music is stopped while a video plays and restarted by OnVideoClosed.
    /// </summary>
    public void OnVideoShown()
    {
        SoundHelper.StopBackgound();
    }

    public void OnVideoClosed()
    {
        SoundHelper.StartWordBackground();
    }
    public void RegisterAdLoaded(int viewId, Action callback)
    {
        // Indexer assignment, so each view id holds one callback per event kind and a later
        // registration replaces the earlier one.
        adLoadedActions[viewId] = callback;
    }
    public void RegisterAdRewarded(int viewId, Action callback)
    {
        adRewardedActions[viewId] = callback;
    }
    public void RegisterAdClicked(int viewId, Action callback)
    {
        adClickedActions[viewId] = callback;
    }

    public void RegisterAdClosed(int viewId, Action callback)
    {
        adClosedActions[viewId] = callback;
    }

    public void RegisterAdFailure(int viewId, Action callback)
    {
        adFailureActions[viewId] = callback;
    }

}
