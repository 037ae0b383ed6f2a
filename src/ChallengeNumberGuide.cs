/*
 * Intro to the daily challenge mode, started only at step 0 on day 1, level 1. Step 1 shows a
 * two-line captain dialog. When the dialog closes, step 2 dispatches TriggerChallengeHand, which
 * moves ChallengeLetterGuide1 off its step 0, and this guide advances at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeNumberGuide : GuideObject
{
    public override string GroupKey => "challenge_letters_number";

    [SerializeField] private Text tips;

    public override bool TryTriggerSelf()
    {
        if (this.guideRecord.StepId == 0 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            this.MoveNext();
            return true;
        }

        // When the guide is not starting fresh, DoAction re-runs the current step's action and
        // false is returned.
        this.DoAction();
        return false;
    }

    protected override void DoAction()
    {
        base.DoAction();
        switch (guideRecord.StepId)
        {
            case 1:
                
                var cptContext = new CaptainSayingDialogContext(new CaptainSayingItem[]
                {
                    new CaptainSayingItem("Welcome to daily challenge mode.", true),
                    new CaptainSayingItem("You can input 3+ letters in this mode. Let's try it", false),
                }, () =>
                {
                    this.MoveNext();
                }, null);
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, cptContext, DialogShowOption.STACK);
                break;
            case 2:
                // ChallengeLetterGuide1 listens for this event and advances from its step 0 to its
                // first letter.
                Reg.EventDispatcher.DispatchEvent(AppEventType.TriggerChallengeHand);
                this.MoveNext();
                break;
            default:
                break;


        }
    }
}
