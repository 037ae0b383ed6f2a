/*
 * Runs the first-level guide group "guide_1". When level 1 starts with no saved progress, it turns
 * off backspace in the word previewer and begins step 1. Each MoveNextGuideLetter event then
 * advances one step. Steps 1 to 3 each mask the letter box that holds the matching answer letter,
 * show a tip and leave only that box clickable.
 */
using UnityEngine;
using DG.Tweening;

public class LevelOneGuide : GuideObject
{
    [SerializeField]
    private WordPreviewer _wordpreview;
    [SerializeField]
    private OperatingZone _operatingZone;

    public override string GroupKey
    {
        get
        {
            return "guide_1";
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The handler is given by name, so this string and the one in OnDestroy must match
        // MoveToNextGuideLetter.
        Reg.EventDispatcher.AddEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
    }

    protected override void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.MoveNextGuideLetter, "MoveToNextGuideLetter", this, false);
        base.OnDestroy();
    }

    /// <summary>
    /// Starts the guide only on level 1 with StepId exactly 0. Otherwise DoAction runs again, which
    /// redraws the saved step 1 to 3 or closes the dialog for any other step, and false is
    /// returned.
    /// </summary>
    public override bool TryTriggerSelf()
    {
        if (1 == GameData.CurrentLevel && guideRecord.StepId == 0)
        {
            _wordpreview.SetEnableBackSpace(false);
            MoveNext();
            return true;
        }
        else
        {
            DoAction();
            return false;
        }        
    }

    /// <summary>
    /// The event is ignored outside level 1; MoveNext itself does nothing once the group is
    /// completed.
    /// </summary>
    private void MoveToNextGuideLetter(AppEvent evt)
    {
        if (1 == GameData.CurrentLevel)
        {
            MoveNext();
        }        
    }

    /// <summary>
    /// base.DoAction first closes the previous step's dialog. The step id chooses the answer
    /// letter: step 1 uses Answer[0], step 2 uses Answer[1] and step 3 uses Answer[2]. Step 0 and
    /// steps past 3 show nothing.
    /// </summary>
    protected override void DoAction()
    {
        base.DoAction();
        int stepId = guideRecord.StepId;
        switch (stepId)
        {
            case 1:
                {
                    LevelVO level = GameData.GetLevelInfoByOrder(1);
                    // Every box is checked. If two boxes hold the matching letter, both become
                    // clickable and both open a dialog, but SetElements keeps only the later one.
                    foreach (var letter in _operatingZone.letterBoxes)
                    {
                        if (letter.LetterInfo.Letter.Equals(level.Answer[0]))
                        {
                            SetElements(letter.gameObject);
                            Show(letter.transform.position, "Tap the answer.", 2.5f, null);
                            letter.SetClickable(true);
                        }
                        else
                        {
                            // Disabling the other boxes leaves the guided letter as the only one
                            // the player can tap.
                            letter.SetClickable(false);
                        }
                    }
                }                
                break;
            case 2:
                {
                    // Same as step 1, but for the answer's second letter.
                    LevelVO level = GameData.GetLevelInfoByOrder(1);
                    foreach (var letter in _operatingZone.letterBoxes)
                    {
                        if (letter.LetterInfo.Letter.Equals(level.Answer[1]))
                        {
                            SetElements(letter.gameObject);
                            Show(letter.transform.position, "Tap the answer.", 2.5f, null);
                            letter.SetClickable(true);
                        }
                        else
                        {
                            letter.SetClickable(false);
                        }
                    }
                }                
                break;
            case 3:
                {
                    // Same again for the third letter; the MoveNext that reaches the group's end
                    // step chains to the next guide group.
                    LevelVO level = GameData.GetLevelInfoByOrder(1);
                    foreach (var letter in _operatingZone.letterBoxes)
                    {
                        if (letter.LetterInfo.Letter.Equals(level.Answer[2]))
                        {
                            SetElements(letter.gameObject);
                            Show(letter.transform.position, "Tap the answer.", 2.5f, null);
                            letter.SetClickable(true);
                        }
                        else
                        {
                            letter.SetClickable(false);
                        }
                    }                    
                }                
                break;            
            default:
                break;
        }
    }
}
