/*
 * Walks the player through day 1, level 1 of the daily challenge by spelling two words letter by
 * letter. Steps 1–3 highlight C, A and T, and steps 6–8 highlight G, E and M, each time making
 * only that letter box clickable. Steps 4 and 9 highlight the submit button, and steps 5 and 10
 * show captain dialogs that advance when dismissed. Progress is driven by events:
 * TriggerChallengeHand starts the guide from step 0, MoveNextGuideLetter advances after each
 * letter, ClickSubmit moves past the submit steps, and TriggerChallengeGreen moves past step 10.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ChallengeLetterGuide1 : GuideObject
{
    public override string GroupKey => "challenge_letter_guide1";
    [SerializeField] private Button submitButton;
    [SerializeField] private WordPreviewer _wordpreview;
    [SerializeField] private OperatingZone _operatingZone;

    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerChallengeHand, "OnTriggerChallengeHand", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.ClickSubmit, "OnClickSubmitBomb", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerChallengeYellow, "OnTriggerOperationYellow", this, false);
        Reg.EventDispatcher.AddEventListener(AppEventType.TriggerChallengeGreen, "OnTriggerOperationGreen", this, false);
    }


    void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerChallengeHand, "OnTriggerChallengeHand", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.ClickSubmit, "OnClickSubmitBomb", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerChallengeYellow, "OnTriggerOperationYellow", this, false);
        Reg.EventDispatcher.RemoveEventListener(AppEventType.TriggerChallengeGreen, "OnTriggerOperationGreen", this, false);
        base.StopAllCoroutines();
        base.OnDestroy();
    }

    private void OnTriggerChallengeHand(AppEvent evt)
    {
        // Only a hand trigger at step 0 starts the guide; triggers at other steps are ignored.
        if (guideRecord.StepId == 0) MoveNext();
    }

    private void OnTriggerOperationYellow(AppEvent evt)
    {
        // At step 5 this only blocks input for 0.8 seconds without advancing; step 5 advances when
        // its captain dialog closes.
        if (guideRecord.StepId == 5 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            BlockLayer.Instance.Show();
            Timer.Schedule(0.8f, () =>
            {
                BlockLayer.Instance.Hide();
            }, this);
        }
    }

    private void OnTriggerOperationGreen(AppEvent evt)
    {
        // At step 10 the green trigger blocks input and advances once the 0.8 second delay ends.
        if (guideRecord.StepId == 10 && ChallengeGameData.CurrentLevel == 1 && ChallengeGameData.CurrentDay == 1)
        {
            BlockLayer.Instance.Show();
            Timer.Schedule(0.8f, () =>
            {
                BlockLayer.Instance.Hide();
                this.MoveNext();
            }, this);
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one checks no step, so any MoveNextGuideLetter event during
    /// day 1, level 1 advances the guide.
    /// </summary>
    private void MoveToNextGuideLetter(AppEvent evt)
    {
        if (ChallengeGameData.CurrentDay == 1 && ChallengeGameData.CurrentLevel == 1)
        {
            this.MoveNext();
        }
    }

    private void OnClickSubmitBomb(AppEvent evt)
    {
        // Steps 4 and 9 are the two submit highlights, and submitting at either moves on.
        if (guideRecord.StepId == 4)
        {
            this.MoveNext();
        }

        if (guideRecord.StepId == 9)
        {
            this.MoveNext();
            // After the second submit, the restrictions set at steps 1 and 6 are lifted: backspace
            // is re-enabled and every letter box becomes clickable again.
            _wordpreview.SetEnableBackSpace(true);
            foreach (LetterBox letterBox in _operatingZone.letterBoxes)
            {
                letterBox.SetClickable(true);
            }
        }
    }

    protected override void DoAction()
    {
        base.DoAction();
        ChallengeGameData.GetLevelInfoByOrder(1, 1);

        switch (guideRecord.StepId)
        {
            case 1:
                // Input is blocked for 0.8 seconds as the step begins, while the highlight setup
                // below runs at once.
                BlockLayer.Instance.Show();
                Timer.Schedule(0.8f, () =>
                {
                    BlockLayer.Instance.Hide();
                }, this);
                _wordpreview.SetEnableBackSpace(false);
                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    // Only a box holding C is highlighted and made clickable; every other box,
                    // including A and T, stays locked until its own step.
                    if (letterBox.LetterInfo.Letter.Equals('C'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject});
                        Show(letterBox.transform.position, "Tap the first letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }

                }
                break;
            case 2:
                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    if (letterBox.LetterInfo.Letter.Equals('A'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject });
                        Show(letterBox.transform.position, "Tap the second letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }
                }
                break;
            case 3:
                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    if (letterBox.LetterInfo.Letter.Equals('T'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject });
                        Show(letterBox.transform.position, "Tap the third letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }
                }
                break;
            case 4:
                BlockLayer.Instance.Show();
                // The submit highlight is placed after 0.1 seconds, with input blocked until then.
                Timer.Schedule(0.1f, () =>
                {
                    BlockLayer.Instance.Hide();
                    this.SetElements(new GameObject[] { submitButton.gameObject });
                    this.Show(submitButton.transform.position, 4);
                }, this);
                break;
            case 5:
                var cptContext1 = new CaptainSayingDialogContext(new CaptainSayingItem[]
                {
                    new CaptainSayingItem("Great! Letters in mystery words <color=#FFE31F>A T</color>", true),
                    new CaptainSayingItem("Letters NOT in mystery word, blow-up!", false),
                }, () =>
                {
                    this.MoveNext();
                }, null);
                DialogManager.ShowDialog(DialogType.CaptainSayingDialog, cptContext1, DialogShowOption.STACK);
                break;
            case 6:
                Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
                BlockLayer.Instance.Show();
                Timer.Schedule(0.8f, () =>
                {
                    BlockLayer.Instance.Hide();
                }, this);
                // Backspace has stayed disabled since step 1; setting it again keeps the second
                // word locked in the same way.
                _wordpreview.SetEnableBackSpace(false);

                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    // Same pattern as steps 1–3: only G is clickable here, then E at step 7 and M
                    // at step 8.
                    if (letterBox.LetterInfo.Letter.Equals('G'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject });
                        Show(letterBox.transform.position, "Tap the first letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }

                }
                break;
            case 7:
                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    if (letterBox.LetterInfo.Letter.Equals('E'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject });
                        Show(letterBox.transform.position, "Tap the second letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }
                }

                break;
            case 8:
                foreach (LetterBox letterBox in _operatingZone.letterBoxes)
                {
                    if (letterBox.LetterInfo.Letter.Equals('M'))
                    {
                        SetElements(new GameObject[] { letterBox.gameObject });
                        Show(letterBox.transform.position, "Tap the third letter", 2.5f);
                        letterBox.SetClickable(true);
                    }
                    else
                    {
                        letterBox.SetClickable(false);
                    }
                }
                break;
            case 9:
                // Unlike step 4, the submit highlight here is shown immediately, with no delay or
                // input block.
                this.SetElements(new GameObject[] { submitButton.gameObject });
                this.Show(submitButton.transform.position, 4);
                break;
            case 10:
                var cptContext = new CaptainSayingDialogContext(new CaptainSayingItem[]
                {
                    new CaptainSayingItem("Great, you found all letters in mystery word <color=#3DEFFF>ATEM</color>", true),
                    new CaptainSayingItem("Resort them to make mystery words", false),
                }, () =>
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
