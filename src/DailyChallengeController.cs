/*
 * Drives the daily challenge scene. Initialize subscribes to level-enter and win events and sets
 * up the view, and Dispose undoes both. The day and level order from the last enter event decide
 * the win dialog and whether the back key works. Progress is recorded when the app quits or goes
 * to the background.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 每日挑战界面控制器
/// </summary>
public class DailyChallengeController : SceneBaseController<SceneContext>
{
    [SerializeField]
    protected GameViewChallenge gameView;

    private int currentDay;
    private int currentLevelOrder;
    private Sequence moveUpTweener;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);

        gameView.Initialize();
    }

    public override void Dispose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);
        gameView.Dispose();
        base.Dispose();
    }

    private void OnEnterLevel(AppEvent<int, int> evt)
    {
        // The event carries the day first and the level order second. Both stay at zero until the
        // first enter event arrives.
        currentDay = evt.First;
        currentLevelOrder = evt.Second;
    }

    private void OnWin(AppEvent<bool> evt)
    {
        var msg = new MessageTracking(null, null);
        msg.Name = "game";
        msg.Parent = sceneContext.MessageTracking;

        DialogManager.ShowDialog(DialogType.ChallengeWinDialog, new ChallengeWinDialogContext(currentLevelOrder), DialogShowOption.STACK);
    }

    protected override void GoBack()
    {
        // On day 1, level 1 the back key does nothing, so the first challenge level can't be left
        // this way. Any other combination goes home and logs the back-key use.
        if (currentDay == 1 && currentLevelOrder == 1)
        {
            return;
        }
        SceneNavigator.GoHome();
        UserBehaviorUtil.TrackUserBehavior("challenge", "back_key", true);
    }

    private void OnApplicationQuit()
    {
        UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UserBehaviour.Instance.RecordCurrentStatus(Story.stickman);
        }
    }
}
