/*
 * Tutorial for the blow-up mechanic under group key blow_up. The first TriggerBlowUp event while
 * the guide is at step 0 marks the clues-area guide done, blocks input for 0.8 seconds, then
 * advances to step 1. At step 1, DoAction shows the captain's explanation and advances again when
 * the dialog is dismissed.
 */
using System.Collections.Generic;
using UnityEngine;


public class BlowUpGuide : GuideObject
{
    private string currentColorAnswer = null;
    private string colorGuide;
    public override string GroupKey => "blow_up";
    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerBlowUp, "OnTriggerBlowUp", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerBlowUp, "OnTriggerBlowUp", this, false);
        StopAllCoroutines();
        base.OnDestroy();

    }

    private void OnTriggerBlowUp(AppEvent evt)
    {
        // Assigned on every trigger, before the step check, so it is already set when step 1 reads
        // it.
        this.colorGuide = "And some letters in mystery word: <color=#3DEFFF>AT</color>";
        if (guideRecord.StepId == 0)
        {
            UserStrategy.DoneCluesAreaGuide();
            BlockLayer.Instance.Show();
            // The input block lasts 0.8 seconds; the step changes only when the timer fires.
            Timer.Schedule(0.8f, () =>
            {
                BlockLayer.Instance.Hide();
                this.MoveNext();
            }, this);
        }
    }

    protected override void DoAction()
    {
        base.DoAction();
        int stepId = guideRecord.StepId;
        switch (stepId)
        {
            case 1:



                List<CaptainSayingItem> items = new List<CaptainSayingItem>();
                items.Add(new CaptainSayingItem("Great! You find unuseful letter, blow-up!", false));

                // The extra line appears only for players in variant B of the GamePlay test;
                // everyone else sees a single line.
                if (TestStrategy.TryEnter(MultiTesting.GamePlay) && TestingMode.B == TestStrategy.GetTestingMode(MultiTesting.GamePlay))
                {
                    items.Add(new CaptainSayingItem(this.colorGuide, false));
                }

                var cptContext = new CaptainSayingDialogContext(items.ToArray(), () => 
                {
                    this.MoveNext();
                }, null);
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, cptContext, DialogShowOption.STACK);

                break;
            default:
                break;

        }
    }
    
}
