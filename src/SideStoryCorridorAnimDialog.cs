/*
 * Plays the drama steps stored under one tag by toggling or animating named children of the
 * dialog's view. When an animated step finishes, any follow-up steps it carries are started. A
 * step marked TriggerComplete ends the sequence with a blind transition that closes this dialog
 * and opens the side-story end dialog.
 */
using UnityEngine;

public class SideStoryCorridorAnimDialog : DialogBase<DramaContext>
{
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
    }

    public override DialogType DialogType => DialogType.SideStoryCorridorAnimDialog;

    protected override void DoOpenAction()
    {
        // All top-level steps under the tag start together in one pass of the loop.
        PlayDramas(DramaManager.GetDramaVoByTag("S00007").Steps);
    }

    protected override void DoCloseAction()
    {
        DidClose();
    }

    public void PlayDramas(params DramaStepVO[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            var vo = values[i];
            // Target is a path below the view; a step whose child cannot be found is skipped.
            var target = viewRectTransform.Find(vo.Target);
            if (null != target)
            {
                if (vo.Animated)
                {
                    var animator = target.GetComponent<Animator>();

                    var animatorController = Resources.Load<RuntimeAnimatorController>(DramaManager.GetAnimControllerAssetName(vo));
                    // When no controller loads, the animator keeps the one it already has.
                    if (null != animatorController)
                    {
                        animator.runtimeAnimatorController = animatorController;
                    }
                    var callback = animator.GetComponent<DramaCallback>();
                    if (null != callback)
                    {
                        // Starting at -1 means the step ends on call loops + 1. With loops 2 the
                        // count goes 0, 1, 2 and the third call ends it. The handler then clears
                        // itself, so later calls do nothing.
                        var completeCount = -1;
                        callback.OnDramaStepCompleted =
                            (int loops) =>
                            {
                                completeCount++;
                                if (completeCount == loops)
                                {
                                    callback.OnDramaStepCompleted = null;
                                    callback = null;
                                    var stepSet = vo as DramaStepSetVO;
                                    if (null != stepSet)
                                    {
                                        // Follow-up steps of a set start only after this animation
                                        // finishes, by recursing into PlayDramas.
                                        PlayDramas(stepSet.NextDramas);
                                    }
                                    if (vo.TriggerComplete)
                                    {
                                        OnDramaCompleted(vo);
                                    }
                                }
                            };
                    }
                    target.gameObject.SetActive(true);
                    animator.Play(vo.Value);
                }
                else
                {
                    // For a static step, Value must read true or false; bool.Parse throws on
                    // anything else.
                    target.gameObject.SetActive(bool.Parse(vo.Value));
                    if (vo.TriggerComplete)
                    {
                        OnDramaCompleted(vo);
                    }
                }
            }
        }
    }

    void OnDramaCompleted(DramaStepVO dramaStepVo)
    {
        SceneNavigator.ShowTransation(
                        () =>
                        {
                            Close();
                            DialogManager.ShowDialog(DialogType.SideStoryEndDialog, null);
                        }
        , TransitionType.Blind);
    }
    
}
