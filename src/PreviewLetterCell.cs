/*
 * Shows one letter slot in a preview row by wrapping a LetterImageCell, passing its letter, index,
 * clickability and listener calls through. SetLetter hands the letter to the inner cell, then
 * Check redraws the slot. An empty slot shows the background and hides the cursor and letter. A
 * hint letter does the same but shows the letter and plays the frame particle unless it is a
 * reset. Any other state hides the background. SetExp attaches an explanation message, and the
 * explain button charges diamonds before showing it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class PreviewLetterCell : MonoBehaviour, ILetterCell
{
	public RectTransform myTransform;
	[SerializeField]
	protected LetterImageCell letterCell;

	[SerializeField]
	protected Image bgImage;
	[SerializeField]
	protected ParticleSystem particle;

	[SerializeField]
    ParticleSystem frameParticle;

    [SerializeField]
    Button explainBtn;

    [SerializeField]
    Image explainImg;

    [SerializeField]
    Sprite expFrame1;

    public Cursor Cursor;

    /// <summary>
    /// Set by Initialize; nothing shown here reads it.
    /// </summary>
    bool challengeMode;

    public RectTransform MyTransform { get { return myTransform; } }

    public LetterInfo LetterInfo { get { return letterCell.LetterInfo; } }

    public int LetterIndex
    {
        get
        {
            return letterCell.LetterIndex;
        }

        set
        {
            letterCell.LetterIndex = value;
        }
    }

    /// <summary>
    /// Message shown by the explain button; SetExp stores it even when it is empty.
    /// </summary>
    string exp;
    void Awake()
    {
        explainBtn.onClick.AddListener(ClickSetExpBtn);
    }

    public void Initialize(bool challengeMode)
    {
        this.challengeMode = challengeMode;
    }

    void OnDestroy()
    {
        explainBtn.onClick.RemoveAllListeners();
    }

    public void SetSize(Vector2 size)
    {
        // Height is read before the resize so the cursor can be scaled by the ratio of new to old
        // height; for example, from 100 to 150 a cursor at y 20 moves to 30.
        float height = myTransform.sizeDelta.y;
        MyTransform.sizeDelta = size;
        letterCell.SetSize(size);
        var cursorT = Cursor.GetComponent<RectTransform>();
        cursorT.anchoredPosition = new Vector2(cursorT.anchoredPosition.x, cursorT.anchoredPosition.y * size.y / height);
    }

    public void SetClickable(bool clickable)
    {
        if (null != letterCell)
        {
            letterCell.SetClickable(clickable);
        }
    }

    public void SetLetterColor(string htmlColor)
    {
        letterCell.SetLetterColor(htmlColor);
    }

    public void SetLetter(LetterInfo info, bool isReset = false)
    {
        // The inner cell always gets true here, whatever isReset is; isReset only decides below
        // whether the frame particle plays.
        letterCell.SetLetter(info, true);
        Check(isReset);
    }

    private void Check(bool isReset = false)
    {
        // Without both references there is nothing to redraw, and Dispose clears letterCell.
        if (null == letterCell || null == bgImage)
            return;

        if (LetterInfo == null)
        {
            UseIt(false);
            bgImage.enabled = true;
            Cursor.SetAlpha(0);
            letterCell.gameObject.SetActive(false);
        }
        else
        {
            if (null != letterCell)
            {
         
                // A zero-duration tween snaps the letter back to full scale before it is shown.
                letterCell.transform.DOScale(1,0);

            }
			
            switch (LetterInfo.state)
            {
                case ColorState.HINT:
                    UseIt(false);
                    bgImage.enabled = true;
                    Cursor.SetAlpha(0);
                    SetLetterColor("#FFFFFF");
                    // A reset redraw shows the hint without replaying the frame effect.
                    if (isReset == false)
                    {
                        frameParticle.gameObject.SetActive(true);
                        frameParticle.Play();
                    }

                    letterCell.gameObject.SetActive(true);
                    break;

                default:
                    // The cursor's alpha is left as it was in this branch.
                    UseIt(true);
                    bgImage.enabled = false;
                    SetLetterColor("#FFFFFF");
                    letterCell.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// True hides the background image and false shows it.
    /// </summary>
    public void UseIt(bool value)
    {
        if (null != bgImage)
        {
            bgImage.enabled = !value;
        }
    }

    public void RegisterListener(UnityAction action)
    {
        letterCell.RegisterListener(action);
    }

    public void UnregisterListener(UnityAction action)
    {
        letterCell.UnregisterListener(action);
    }

    public void ShowTip()
    {
       
    }

    public void SetExp(string message, bool showImage = false)
    {
        exp = message;
        // Null or empty hides the button and returns before the background sprite is changed.
        if (string.IsNullOrEmpty(message))
        {
            explainBtn.gameObject.SetActive(false);
            return;
        }
        explainBtn.gameObject.SetActive(true);
        bgImage.sprite = expFrame1;
        explainImg.gameObject.SetActive(showImage);
    }

    public void ClickSetExpBtn()
    {        
        // The first paid view costs 20 diamonds and sets a shared flag, so later clicks on any
        // cell show the message for free. Without 20 diamonds the shop dialog opens instead and
        // the flag stays unset.
        if (!Reg.expConsumedDiamon)
        {
            if (CurrencyManager.DiamondCount >= 20)
            {
                CurrencyManager.SubDiamond(20);
                ExpTips.Instance.ShowMessage(exp);
                Reg.expConsumedDiamon = true;
            }
            else
            {
                var context = new DialogContext("exp");
                DialogManager.ShowDialog(DialogType.ShopDialog, context, DialogShowOption.STACK);
            }
        }
        else
        {
            ExpTips.Instance.ShowMessage(exp);
        }

        // Both tracking calls run on every branch, including when the shop opens.
        Reg.PlatformAPI.ReportEvent("game", "click_exp", "");
        UserBehaviorUtil.TrackUserBehavior("game", "click_exp");
    }

    public void Dispose()
    {
        // Runs first, while letterCell is still set, so the inner cell can turn clicks off before
        // it is released.
        SetClickable(false);
        if (null != letterCell)
        {
            letterCell.Dispose();
            letterCell = null;
        }
        if (null != Cursor)
        {
            Cursor.Dispose();
            Cursor = null;
        }
        // Destroying the object also triggers OnDestroy, which removes the explain button's
        // listeners.
        Destroy(gameObject);
    }
}
