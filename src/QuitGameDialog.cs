/*
 * Confirms quitting the app. Close and play-on both just close the dialog and log different
 * analytics events. Yes closes it at once, asks Unity to quit and logs the choice. It then uploads
 * local data through SynchronizeScr when the player is signed in with Facebook.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class QuitGameDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button yesButton;
    [SerializeField]
    private Button playOnButton;

    public override DialogType DialogType
    {
        get { return DialogType.QuitGameDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        closeButton.onClick.AddListener(OnCloseClicked);
        yesButton.onClick.AddListener(OnYesClicked);
        playOnButton.onClick.AddListener(OnPlayOnClicked);
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        yesButton.onClick.RemoveAllListeners();
        playOnButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    private void OnCloseClicked()
    {
        Close();
        UserBehaviorUtil.TrackUserBehavior("quit_dialog", "close", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_close");
    }

    private void OnPlayOnClicked()
    {
        Close();
        UserBehaviorUtil.TrackUserBehavior("quit_dialog", "play_on", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_no");
    }

    private void OnYesClicked()
    {
        // The tracking calls and data upload below run after Application.Quit is requested, within
        // this same handler.
        CloseImmediate();
        Application.Quit();
        UserBehaviorUtil.TrackUserBehavior("quit_dialog", "quit", true);
        FirebaseAnalyticsUtil.recordUserBehavior("Exit_yes");
        // Skipped unless LoginHelper reports a Facebook login.
        if(LoginHelper.IsLoggedIn(AuthType.Facebook)){
            MonoSingleton<SynchronizeScr>.Instance.PostLocalData();
        }
    }
}
