/*
 * Runs the main level scene. Initialize subscribes to level-enter and win events, sets up the
 * view, shows the escape background when the escaped flag is set, and schedules the purchase
 * prompt. OnEnterLevel stores the level order, which OnWin later uses to pick exactly one dialog
 * in a fixed order of priority. The back key returns home, and progress is recorded on quit or
 * pause.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 游戏界面控制器
/// </summary>
public class GameController : SceneBaseController<SceneContext>
{
    [SerializeField]
    protected GameView gameView;

    [SerializeField]
    protected Image successEscapeBg;

    private int currentLevelOrder;
    private Sequence moveUpTweener;

    // 通关逃走后，再次通过标记
    private bool isEscapeFinish;

    private Sequence showFinishGuideSeq;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);

        Reg.EventDispatcher.AddEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this, false);

        gameView.Initialize(false, sceneContext.MessageTracking);

        // The escaped flag is read once here, so later changes to GameData.IsEscaped during this
        // scene affect neither the background nor the lyric dialog choice in OnWin.
        isEscapeFinish = GameData.IsEscaped;
        successEscapeBg.gameObject.SetActive(isEscapeFinish);

        ShowIAPGuide();
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.EnterLevel, "OnEnterLevel", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this, false);
        base.Dispose();
    }

    private void OnEnterLevel(AppEvent<int> evt)
    {
        currentLevelOrder = evt.Data;

        var msg = new MessageTracking(null, null);
        msg.Name = "game";
        msg.Parent = sceneContext.MessageTracking;

        // 第一次解锁的关卡打开剧情Mission

        var currentChapterInfo = GameData.GetChapterByLevel(currentLevelOrder);
        var lastChapterInfo = GameData.GetChapterByLevel(currentChapterInfo.startLevel - 1);
        // The mission opens only on a chapter's first level or on level 2, and only the first time
        // that level is reached. For a chapter starting at 11, entering level 11 with
        // MaxPassedLevel 10 opens it, while replaying it with MaxPassedLevel 15 doesn't.
        if (currentLevelOrder == currentChapterInfo.startLevel || currentLevelOrder == 2)
        {
            var lastLevel = GameData.MaxPassedLevel;
            if (currentLevelOrder >= lastLevel + 1)
            {
                TransitionUtil.OpenNewMission(currentLevelOrder, false, currentChapterInfo, lastChapterInfo, msg);
            }
        }
    }

    private void OnWin(AppEvent<bool> evt)
    {
        var msg = new MessageTracking(null, null);
        msg.Name = "game";
        msg.Parent = sceneContext.MessageTracking;

        var info = GameData.GetLevelInfoByOrder(currentLevelOrder);
        // Each branch below returns after showing its dialog, so a level shows only the first that
        // applies: story, then next animation, then lyric, then level clear.
        if (!(string.IsNullOrEmpty(info.ProgressDramaTag)))
        {
            var dramaVo = DramaManager.GetDramaVoByTag(info.ProgressDramaTag);
            if (dramaVo != null)
            {
                // 增加剧情流程弹出的弹窗
                DramaManager.ShowDramaAnimDialog(new DramaContext(currentLevelOrder, dramaVo, gameView.GetFloatVideoAd(), gameView.GetInHouseAdLargeImg(), false, msg), null);
                return;
            }
        }

        if (NextAnimationManager.IsShowAnimation(currentLevelOrder))
        {
            var nextAnimationDialogContext = new NextAnimationDialogContext(currentLevelOrder, null);
            DialogManager.ShowDialog(DialogType.NextAnimationDialog, nextAnimationDialogContext, DialogShowOption.STACK);
            return;
        }

        // With the escaped flag set, every tenth level shows the lyric dialog. Level 20 does, and
        // level 25 falls through to level clear.
        if (isEscapeFinish && currentLevelOrder % 10 == 0)
        {
            var lyricContext = new LyricDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), msg);
            DialogManager.ShowDialog(DialogType.LyricDialog, lyricContext, DialogShowOption.STACK);
            return;
        }

        DialogManager.ShowDialog(DialogType.LevelClearDialog,
            new LevelClearDialogContext(currentLevelOrder, GameData.IsLastLevel(currentLevelOrder), gameView.GetFloatVideoAd(),
            gameView.GetInHouseAdLargeImg(), msg), DialogShowOption.STACK);
    }

    protected override void GoBack()
    {
        SceneNavigator.GoHome();
        UserBehaviorUtil.TrackUserBehavior("game", "back_key", true);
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

    private void ShowIAPGuide()
    {
        if (TestHelper.ShouldShowIAPGuide(false))
        {
            // The flag is checked now and again after the one-second delay, because it can change
            // in between and the prompt must not show once it is set.
            if (Reg.ShouldNotShowIAPGuide) return;
            Timer.Schedule(1f, () =>
            {
                if (Reg.ShouldNotShowIAPGuide) return;
                var payUnit = TestHelper.GetIAPGuidePayableUnit();
                // The end time of the timed offer is recorded from the unit's LimitTime before the
                // dialog opens. The float guide event then gets the unit's Off value, and the show
                // count goes up once per prompt.
                IapStrategy.RecordIAPGuideEndTime(payUnit.LimitTime, payUnit);
                var context = new IAPGuideDialogNewContext(Scences.Game, payUnit, true);
                DialogManager.ShowDialog(DialogType.IAPGuideDialogNew, context, DialogShowOption.STACK);
                Reg.EventDispatcher.DispatchEvent(AppEventType.SHOW_FLOAT_IAP_GUIDE, payUnit.Off);
                IapStrategy.AddHillShowTimes();
            }, this);
        }
    }

    void ShowLoadingBeforeDialog(Action action, float beforeLoadingTime = 1.8f, float afterLoadingTime = 1.2f)
    {
        // Any sequence still running is killed first, so only one loading flow is live, and a
        // second call restarts it rather than overlapping it.
        if (showFinishGuideSeq != null)
        {
            showFinishGuideSeq.Kill();
            showFinishGuideSeq = null;
        }
        showFinishGuideSeq = DOTween.Sequence();
        showFinishGuideSeq.AppendCallback(() =>
        {
           MonoSingleton<SceneNavigator>.Instance.ShowLoadingPanel();
        });
        // With the defaults, the panel shows, the action runs after 1.8 seconds, and the panel
        // hides 1.2 seconds later, 3 seconds in all. A null action just gives the wait.
        showFinishGuideSeq.AppendInterval(beforeLoadingTime);
        showFinishGuideSeq.AppendCallback(() =>
        {
            if (action != null)
            {
                action();
            }
        });
        showFinishGuideSeq.AppendInterval(afterLoadingTime);
        showFinishGuideSeq.AppendCallback(() =>
        {
            MonoSingleton<SceneNavigator>.Instance.HideLoadingPanel();
        });
    }
}
