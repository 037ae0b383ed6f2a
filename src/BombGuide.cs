/*
 * Tutorial that points at the bomb button, shown once on level 4 and remembered through the
 * is_bomb_guide_show preference. Triggering moves it to step 1. After a 1.05 second delay, step 1
 * highlights the button with a hint, and clicking the bomb while at step 1 advances past it.
 */
using UnityEngine;
using UnityEngine.UI;


public class BombGuide : GuideObject
{
    public override string GroupKey => "bomb";
    [SerializeField] private Button bombButton;
    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickBomb, "OnBombClicked", this, false);
        base.StopAllCoroutines();
        base.OnDestroy();
    }

    public override bool TryTriggerSelf()
    {
        // Runs only on level 4 and only if the flag is unset; the flag is saved before advancing
        // so the guide never starts twice. Otherwise DoAction re-runs the current step's action
        // and false is returned.
        if (GameData.CurrentLevel == 4 && !CPlayerPrefs.GetBool("is_bomb_guide_show", false))
        {
            CPlayerPrefs.SetBool("is_bomb_guide_show", true);
            MoveNext();
            return true;
        }

        DoAction();
        return false;
    }

    private void OnBombClicked(AppEvent evt)
    {
        // Clicks at any other step are ignored.
        if (guideRecord.StepId == 1) MoveNext();
    }

    protected override void DoAction()
    {
        base.DoAction();
        int stepId = guideRecord.StepId;
        switch (stepId)
        {
            case 1:
                
                // The highlight waits 1.05 seconds before it is placed.
                Timer.Schedule(1.05f, () => {
                    SetElements(new GameObject[] { bombButton.gameObject} );
                    Show(bombButton.transform.position, "Bomb can help you to remove the unuseful letters.", 2.5f);
                }, this);

                break;
            default:
                break;

        }
    }
    
}
