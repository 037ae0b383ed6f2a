/*
 * Runs the game-prelude tutorial as a four-line typed dialogue. When the guide record reaches step
 * 1, Init shows the dialog and starts the first line, and each continue tap types the next one.
 * The shared index counts the lines already started. ShowDialog uses it to pick the sprite and
 * typing speed, then increments it, so ShowButton and its helpers see the number of the line now
 * on screen. Each line hides the buttons by fading the canvas group to zero, and they fade back in
 * when typing completes or the full-screen button is tapped. After the fourth line the play button
 * replaces the continue button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PreludeGuide : GuideObject
{
    #region 祭言部分
    /// <summary>
    /// Tapping this calls ShowButton, so the player can reveal the button before the typing tween
    /// finishes; ShowButtonText hides it once the last line's button is shown.
    /// </summary>
    [SerializeField] Button fullScreenBtn;
    [SerializeField] Button playButton;
    [SerializeField] Image playImage;
    [SerializeField] Button challengeButton;
    [SerializeField] Button crossChallengeButton;
    [SerializeField] Button continueButton;
    [SerializeField] Image continueImage;

    [SerializeField] Image dialogImage;
    [SerializeField] Text dialogText;
    [SerializeField] CanvasGroup canvasGroup;
    [SerializeField] Image manHead;
    [SerializeField] Animator ani;

    [SerializeField] Sprite button_Blue;
    [SerializeField] Sprite button_Orange;
    [SerializeField] Sprite[] button_Sprites;

    [SerializeField] Sprite smile_face;
    [SerializeField] Sprite helpless_face;

    public override string GroupKey
    {
        get
        {
            return "game_prelude";
        }
    }
    /// <summary>
    /// Number of dialogue lines started so far, from 0 up to 4; it only grows.
    /// </summary>
    int index;
    /// <summary>
    /// Holds the typing sequence for the current line; it is killed before each new line so an
    /// unfinished line cannot call ShowButton later.
    /// </summary>
    Sequence _sequence;
    protected override void DoAction()
    {
        base.DoAction();
        switch (guideRecord.StepId)
        {
            // Only step 1 has work to do; the other steps take no action.
            case 1: Init();break;
            case 2:break;
            default: break;
        }
    }
    void Init() 
    {
        fullScreenBtn.gameObject.SetActive(true);
        fullScreenBtn.onClick.AddListener(ShowButton);
        dialogImage.gameObject.SetActive(true);
        ChangeButtonState(false);
        continueButton.onClick.AddListener(PlayButtonClick);
        PlayButtonClick();
        MoveNext();
        playImage.sprite = button_Sprites[button_Sprites.Length - 1];
        manHead.gameObject.SetActive(true);
        ani.enabled = false;
        // Keeps the buttons invisible until the first line finishes typing or the screen is
        // tapped.
        canvasGroup.alpha = 0;
    }
    void PlayButtonClick() 
    {
        // Reads index before ShowDialog increments it, so case 0 is the first line; once index
        // reaches 4 a click changes nothing.
        switch (index)
        {
            case 0: ShowDialog("Life in the prison is so hard and boring, right?"); manHead.sprite = helpless_face;break;
            case 1: ShowDialog("I must break out from here, would you give me a hand?"); manHead.sprite = smile_face;break;
            case 2: ShowDialog("There will be a word puzzle everyday."); manHead.sprite = smile_face; break;
            case 3: ShowDialog("Finding the answer word will lead me out."); manHead.sprite = smile_face; break;
            default:break;
        }
    }
    void ShowDialog(string line) 
    {
        // Clicks stay blocked while the line types; ShowButton turns them back on.
        ChangeButtonEvent(false);
        DOTween.To(()=>canvasGroup.alpha,x=>canvasGroup.alpha=x,0,0.3f);
        if (_sequence!=null)
        {
            _sequence.Kill();
        }
        // Each case sets the play image to this line's sprite, clears the text and types the line
        // character by character, taking 2 seconds for the first two lines and 1.5 seconds for the
        // last two.
        switch (index)
        {
            case 0:
                playImage.sprite = button_Sprites[0];
                dialogText.text = "";
                _sequence = DOTween.Sequence();
                _sequence.Append(dialogText.DOText(line,2).OnComplete(
                        () =>
                        {
                            ShowButton();
                        }));
                break;
            case 1:
                playImage.sprite = button_Sprites[1];
                dialogText.text = "";
                _sequence = DOTween.Sequence();
                _sequence.Append(dialogText.DOText(line, 2).OnComplete(
                        () =>
                        {
                            ShowButton();
                        }));
                break;
            case 2:
                playImage.sprite = button_Sprites[2];
                dialogText.text = "";
                _sequence = DOTween.Sequence();
                _sequence.Append(dialogText.DOText(line, 1.5f).OnComplete(
                        () =>
                        {
                            ShowButton();
                        }));
                break;
            case 3:
                playImage.sprite = button_Sprites[3];
                dialogText.text = "";
                _sequence = DOTween.Sequence();
                // The last line is typed with rich text turned off.
                _sequence.Append(dialogText.DOText(line, 1.5f,false).OnComplete(
                        () =>
                        {
                            ShowButton();
                        }));
                // With its listeners removed after the fourth line, the continue button no longer
                // advances the dialogue; the play button takes over in ShowButtonText.
                continueButton.onClick.RemoveAllListeners();
                break;
            case 4:
                break;
            default:
                break;
        }
        // Example: the first call enters with index 0 and leaves it at 1, so the button shown
        // afterwards takes case 1 in ShowButtonText.
        index++;
    }
    void ChangeButtonState(bool play = false) 
    {
        if (play)
        {
            playButton.image.sprite = button_Orange;
            SetTargetActive(playButton.gameObject, true);
            SetTargetActive(continueButton.gameObject, false);
            SetTargetActive(challengeButton.gameObject, false);
            SetTargetActive(crossChallengeButton.gameObject, false);
        }
        else
        {
            playButton.image.sprite = button_Blue;
            SetTargetActive(playButton.gameObject, false);
            SetTargetActive(continueButton.gameObject, true);
            SetTargetActive(challengeButton.gameObject, false);
            SetTargetActive(crossChallengeButton.gameObject, false);
        }
    }
    void SetTargetActive(GameObject target,bool isActive) 
    {
        if (target.gameObject.activeSelf!= isActive)
        {
            target.gameObject.SetActive(isActive);
        }      
    }
    void ShowButton() 
    {
        ChangeButtonEvent(true);
        ShowButtonText();
        DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1, 0.3f);
    }
    void ShowButtonText() 
    {
        // Here index is the line count after ShowDialog's increment. Cases 1 to 3 resize the
        // continue button for that line's sprite; case 4 hides the full-screen button and swaps in
        // the play button.
        switch (index)
        {
            case 1:
                ChangeContinueState(new Vector2(540, 180));
                break;
            case 2:
                ChangeContinueState(new Vector2(800, 180));
                break;
            case 3:
                ChangeContinueState(new Vector2(650, 180));
                break;
            case 4:
                fullScreenBtn.gameObject.SetActive(false);
                ChangeButtonState(true);
                ChangePlayState(new Vector2(600,180));
                break;
            default:
                break;
        }
    }
    void ChangeContinueState(Vector2 buttonSize) 
    {
        continueButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        // Example: after the second line index is 2, so the continue image takes
        // button_Sprites[1], and SetNativeSize then sizes the image to that sprite.
        continueImage.sprite = button_Sprites[index-1];
        continueImage.SetNativeSize();
    }
    void ChangePlayState(Vector2 buttonSize) 
    {
        // Puts the play button where the continue button was, so the swap after the last line
        // keeps the button in the same spot.
        playButton.transform.position = continueButton.transform.position;
        playButton.GetComponent<RectTransform>().sizeDelta = buttonSize;
        playImage.sprite = button_Sprites[index-1];
        playImage.SetNativeSize();
    }
    void ChangeButtonEvent(bool canClick) 
    {
        // Toggles both the Button component and the raycast target, so while disabled the continue
        // button neither reacts to clicks nor catches them.
        if (canClick)
        {
            continueButton.GetComponent<Button>().enabled = true;
            continueButton.image.raycastTarget = true;
        }
        else 
        {
            continueButton.GetComponent<Button>().enabled = false;
            continueButton.image.raycastTarget = false;
        }
    }
    #endregion
}
