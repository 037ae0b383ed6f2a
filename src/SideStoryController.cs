/*
 * Runs side-story levels in the game view and wraps them in scripted dramas. EnterLevel reads the
 * current side-story level and sets the prison background (levels up to 3) or the office one, plus
 * props. Levels 1 and 4 play an enter drama first; other levels start at once. Winning plays the
 * end drama prepared in InitGameView. When a drama step flagged TriggerComplete finishes,
 * OnDramaCompleted either starts the level (after an enter drama) or moves on to the next level or
 * the corridor dialog; isShowEnterAnim tells these two cases apart.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SideStoryController : SceneBaseController<SceneContext>
{
    [SerializeField]
    private RectTransform viewTransform;

    [SerializeField]
    protected SideStoryGameView gameView;

    [SerializeField]
    private Image dropObject;

    [SerializeField]
    private Image normalBg;

    [SerializeField]
    private Image PriMan;

    [SerializeField]
    private Image OfficeMan;

    [SerializeField]
    private Sprite prision;

    [SerializeField]
    private Sprite office;

    [SerializeField]
    private Sprite hammer;

    [SerializeField]
    private Sprite uniform;

    private int currentLevelOrder;

    /// <summary>
    /// End drama for the level in play; InitGameView loads it and OnWin plays it.
    /// </summary>
    private DramaVO currentEndDrama;

    /// <summary>
    /// True while an enter drama runs, so its completion starts the level instead of leaving it.
    /// </summary>
    private bool isShowEnterAnim = false;

    public override void Initialize(SceneContext context)
    {
        base.Initialize(context);
        Reg.EventDispatcher.AddEventListener(AppEventType.Win, "OnWin", this);
        gameView.Initialize(true, sceneContext.MessageTracking);
        EnterLevel();
    }

    public override void Dispose()
    {
        gameView.Dispose();
        Reg.EventDispatcher.RemoveEventListener(AppEventType.Win, "OnWin", this);
        base.Dispose();
    }

    private void EnterLevel()
    {
        currentLevelOrder = GameData.SideStoryCurrentLevel;
        TestStrategy.Check(false);
        SetSceneBg();
        // Hidden here first; SetDropObject only sets its sprite and size and never activates it.
        dropObject.gameObject.SetActive(false);
        SetDropObject();
        // Levels 1 and 4 open their setting with an enter drama; InitGameView then runs from
        // OnDramaCompleted.
        if (currentLevelOrder == 1 || currentLevelOrder == 4)
        {
            isShowEnterAnim = true;
            DramaVO enterDrama = DramaManager.GetDramaBySidestoryLevel(currentLevelOrder, true);
            PlayDramas(enterDrama.Steps);
        }
        else
        {
            InitGameView();
        }
    }

    private void InitGameView()
    {
        gameView.EnterLevel(currentLevelOrder);
        currentEndDrama = DramaManager.GetDramaBySidestoryLevel(currentLevelOrder, false);
        isShowEnterAnim = false;
    }

    private void SetSceneBg()
    {
        if (currentLevelOrder <= 3)
        {
            normalBg.sprite = prision;
            PriMan.gameObject.SetActive(true);
            OfficeMan.gameObject.SetActive(false);
        }
        else
        {
            normalBg.sprite = office;
            PriMan.gameObject.SetActive(false);
            OfficeMan.gameObject.SetActive(true);
        }
    }

    private void SetDropObject()
    {
        if (currentLevelOrder == 3 || currentLevelOrder == 6)
        {
            dropObject.sprite = currentLevelOrder == 3 ? hammer : uniform;
            dropObject.SetNativeSize();
            // The hammer is shrunk at once to 40% of its native size; the uniform keeps its native
            // size.
            if (currentLevelOrder == 3) dropObject.rectTransform.DOScale(0.4f, 0);
        }
        else
        {
            dropObject.gameObject.SetActive(false);
        }
    }

    private void OnWin(AppEvent<bool> evt)
    {
        PlayDramas(currentEndDrama.Steps);
    }

    /// <summary>
    /// Plays each step on the child of viewTransform named by step.Target; steps whose target is
    /// not found are skipped. Animated steps play state step.Value from its start. Other steps
    /// parse Value as a bool ("true" or "false") and set the target's active state.
    /// </summary>
    private void PlayDramas(params DramaStepVO[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            DramaStepVO step = values[i];
            var transform = viewTransform.Find(step.Target);
            if (null != transform)
            {
                if (step.Animated)
                {
                    var animator = transform.GetComponent<Animator>();
                    // A controller found in Resources replaces the animator's; if none loads, the
                    // current one stays.
                    var controller = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(step));
                    if (null != controller)
                    {
                        animator.runtimeAnimatorController = controller;
                    }

                    var callback = animator.GetComponent<DramaCallback>();

                    if (null != callback)
                    {
                        // The callback fires each time a loop finishes. Counting from -1 means it
                        // acts on call loops + 1: loops 0 acts on the first call, loops 2 on the
                        // third. It then unhooks itself, plays a step set's NextDramas, and
                        // reports completion if the step is flagged.
                        int count = -1;
                        callback.OnDramaStepCompleted = (int loops) =>
                        {
                            if (++count == loops)
                            {
                                callback.OnDramaStepCompleted = null;
                                callback = null;

                                var stepSet = step as DramaStepSetVO;
                                if (null != stepSet)
                                {
                                    PlayDramas(stepSet.NextDramas);
                                }

                                if (step.TriggerComplete)
                                {
                                    OnDramaCompleted(step);
                                }
                            }
                        };
                    }


                    // Activated before Play, since an animator on an inactive object does not
                    // play.
                    transform.gameObject.SetActive(true);
                    try
                    {
                        // Layer -1 and normalized time 0 restart the state from its beginning; a
                        // failure is only logged with the state name.
                        animator.Play(step.Value, -1, 0);
                    }
                    catch (System.Exception)
                    {
                        UnityEngine.Debug.Log("=====》" + step.Value);
                    }
                }
                else
                {
                    transform.gameObject.SetActive(bool.Parse(step.Value));
                    if (step.TriggerComplete)
                    {
                        OnDramaCompleted(step);
                    }
                }
            }
        }
    }

    private void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        if (isShowEnterAnim)
        {
            InitGameView();
        }
        else
        {
            // An empty SkipTo reloads through EnterLevel after a blind transition, reading
            // GameData.SideStoryCurrentLevel again; a non-empty one opens the corridor animation
            // dialog instead.
            if(string.IsNullOrEmpty(dramaStepVo.SkipTo))
            {
                SceneNavigator.ShowTransation(() =>
                {
                    EnterLevel();
                }, TransitionType.Blind);
            }
            else
            {
                SceneNavigator.ShowTransation(() =>
                {
                    DialogManager.ShowDialog(DialogType.SideStoryCorridorAnimDialog, null);
                }, TransitionType.Blind);
                
            }
        }
    }

    /// <summary>
    /// Back goes straight home with no transition.
    /// </summary>
    protected override void GoBack()
    {
        SceneNavigator.GoHome(false, TransitionType.None);
        UserBehaviorUtil.TrackUserBehavior("game", "back_key", true);
    }
}
