/*
 * Draws one letter of a word grid as a Text label on a clickable button, with the same public
 * surface as the sprite-based cell. SetLetter stores the LetterInfo, removes any open tip and
 * redraws the background from the colour state. It then writes the letter character into the
 * label. Clicks go through the Button's onClick. ShowTip creates at most one LetterCellTip under
 * the cell, and SetLetter and Dispose remove it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class LetterTextCell : MonoBehaviour, ILetterCell
{
    [SerializeField]
    protected RectTransform myTransform;
    public RectTransform MyTransform
    {
        get { return myTransform; }
    }
    public LetterInfo LetterInfo { get; protected set; }

    public int LetterIndex { set; get; }

    [SerializeField]
    protected Button clickButton;
    [SerializeField]
    protected Image bgImage;
    [SerializeField]
    protected Text letterText;
    [SerializeField]
    protected ButtonStateSprites[] stateBgSprites;
    [SerializeField]
    protected LetterCellTip tipPrefab;
    private LetterCellTip tip;

    private void Awake()
    {
        clickButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only the cell rect changes; the text is not rescaled here.
    /// </summary>
    public void SetSize(Vector2 size)
    {
        MyTransform.sizeDelta = size;
    }

    public void SetClickable(bool clickable)
    {
        clickButton.interactable = clickable;
    }

    public void RegisterListener(UnityAction action)
    {
        clickButton.onClick.AddListener(action);
    }

    public void UnregisterListener(UnityAction action)
    {
        clickButton.onClick.RemoveListener(action);
    }

    public void SetLetterColor(string htmlColor)
    {
        Color color;
        // A string that does not parse as an HTML colour leaves the text colour unchanged.
        if (ColorUtility.TryParseHtmlString(htmlColor, out color))
        {
            letterText.color = color;
        }
    }

    /// <summary>
    /// A null info shows the empty background and hides the label without clearing its old text.
    /// </summary>
    public void SetLetter(LetterInfo info, bool isReset = false)
    {
        LetterInfo = info;

        if(null != tip)
        {
            tip.Dispose();
            tip = null;
        }

        UpdateBackground();

        if (LetterInfo != null)
        {
            letterText.text = LetterInfo.Letter.ToString();

            letterText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// stateBgSprites needs at least three entries here: 0 for empty, GRAY and None, 1 for BLUE and
    /// 2 for YELLOW.
    /// </summary>
    private void UpdateBackground()
    {
        if (LetterInfo == null)
        {
            letterText.gameObject.SetActive(false);
            bgImage.gameObject.SetActive(true);

            ChangeButtonState(stateBgSprites[0]);

            return;
        }

        // Runs only when a letter is present, passing alpha 1 for the background before the state
        // switch.
        UnityUtil.SetAlpha(bgImage, 1);

        switch (LetterInfo.state)
        {
            case ColorState.GRAY:
                letterText.gameObject.SetActive(true);
                bgImage.gameObject.SetActive(true);

                ChangeButtonState(stateBgSprites[0]);
                break;
            case ColorState.BLUE:
                letterText.gameObject.SetActive(true);
                bgImage.gameObject.SetActive(true);

                ChangeButtonState(stateBgSprites[1]);
                break;
            case ColorState.YELLOW:
                letterText.gameObject.SetActive(true);
                bgImage.gameObject.SetActive(true);

                ChangeButtonState(stateBgSprites[2]);
                break;
            // HINT hides the background and leaves its sprites as they were from the previous
            // state.
            case ColorState.HINT:
                letterText.gameObject.SetActive(true);
                bgImage.gameObject.SetActive(false);
                break;
            case ColorState.None:
                letterText.gameObject.SetActive(false);
                bgImage.gameObject.SetActive(true);

                ChangeButtonState(stateBgSprites[0]);
                break;
        }
    }

    private void ChangeButtonState(ButtonStateSprites sprites)
    {
        bgImage.sprite = sprites.NormalSprite;

        // Copying all four sprites keeps the Button's hover, pressed and disabled looks in step
        // with the normal sprite just set.
        clickButton.spriteState = new SpriteState
        {
            highlightedSprite = sprites.HighlightedSprite,
            pressedSprite = sprites.PressedSprite,
            disabledSprite = sprites.DisabledSprite
        };
    }

    public void ShowTip()
    {
        if (null == tip)
        {
            tip = Instantiate(tipPrefab);
            tip.MyTransform.SetParent(MyTransform, false);
            // Offsets the tip by its own height plus half the cell height, minus 50; with a tip 80
            // high and a cell 100 high, y = 80 + 50 − 50 = 80.
            tip.MyTransform.anchoredPosition = new Vector2(0f, tip.MyTransform.sizeDelta.y + 0.5f * MyTransform.sizeDelta.y - 50);

            tip.SetState(LetterInfo.state);
        }
    }

    public void Dispose()
    {
        // Listeners are removed and the tip is disposed before the cell destroys itself.
        clickButton.onClick.RemoveAllListeners();
        if (null != tip)
        {
            tip.Dispose();
            tip = null;
        }
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

}
