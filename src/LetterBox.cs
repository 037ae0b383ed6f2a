/*
 * Controls one letter tile on the board: its sprite, size, background state sprites, click
 * handling and bomb-style removal animation. Initialize must run before SetSize, since it records
 * the original size and letter scale that SetSize scales from; it also enables clicks and hooks
 * the button. SetLetter stores the LetterInfo and calls UpdateUI, which picks background sprites
 * from the letter's color state and takes a separate path in challenge mode. Clicks and swap
 * requests are not handled here but dispatched as events through Reg.EventDispatcher.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LetterBox : MonoBehaviour
{
    public LetterInfo LetterInfo { get; protected set; }
    public UnityEngine.UI.Image LetterImage { get; protected set; }
    public UnityEngine.UI.Image GuideImage { get; protected set; }
    public LetterBgKinds BgKinds { get; protected set; }
    public RectTransform myRectTransform;
    public CanvasGroup CanvasGroup;

    [SerializeField] protected UnityEngine.UI.Image bgImage;
    [SerializeField] protected UnityEngine.UI.Image letterImage;

    [SerializeField] protected Image BombFlag;
    [SerializeField] protected Image guideImage;
    [SerializeField] protected Image rotate3DSide;
    [SerializeField] protected Image rotate3DBg;
    [SerializeField] protected Button clickButton;

    [SerializeField] protected LetterBgSpritesKinds[] letterBgSpritesKinds;
    [SerializeField] protected Sprite BombSprite;

    /// <summary>
    /// Indexed by color state: 0 default, 1 gray, 2 blue, 3 yellow, as read by UpdateUI and
    /// UpdateUIChallenge.
    /// </summary>
    public ButtonStateSprites[] stateBgSprites;

    [SerializeField] protected Sprite[] rotate3DSides;

    [SerializeField] protected ParticleSystem particle;
    [SerializeField] private BombExplosion bombExplosion;
    [SerializeField] private Animator rotateAnim;

    private bool clickable;
    /// <summary>
    /// SetSize divides by these, so Initialize must have run first.
    /// </summary>
    private Vector2 originalSize = new Vector2(0, 0);
    private Vector3 letterOriginalScale = new Vector3(0, 0, 0);
    private bool challengeMode;
    private Vector3 initPos = Vector3.zero;
    public bool IsShowingGuide
    {
        get;
        private set;
    }

    public int Index
    {
        get;
        private set;
    }

    private float moveDuration = 0.1f;

    public void Initialize(bool challengeMode)
    {
        this.challengeMode = challengeMode;
        originalSize = myRectTransform.sizeDelta;
        letterOriginalScale = letterImage.rectTransform.localScale;
        SetClickable(true);
        clickButton.onClick.AddListener(OnClicked);
    }

    public void Dispose()
    {
        SetClickable(false);
    }

    public void SetSize(Vector2 size)
    {
        myRectTransform.sizeDelta = size;
        // Letter scale follows the size ratio per axis: halving the width from 100 to 50 halves
        // the x scale, while z stays unchanged.
        letterImage.rectTransform.localScale = new Vector3(letterOriginalScale.x * size.x / originalSize.x,
            letterOriginalScale.y * size.y / originalSize.y,
            letterOriginalScale.z);
    }

    public void SetLetterColor(string htmlColor)
    {
        UnityUtil.SetColor(letterImage, htmlColor);
    }

    public void SetLetterAlpha(float alpha)
    {
        UnityUtil.SetAlpha(letterImage, alpha);
    }

    public void SetLetter(LetterInfo info)
    {
        LetterInfo = info;

        // A '*' letter shows the bomb sprite instead of an alphabet glyph.
        if (info.Letter.ToString().Equals("*"))
        {
            letterImage.sprite = BombSprite;
        }
        else
        {
            letterImage.sprite = Alphabet.Instance.GetLetterSprite(LetterInfo.Letter);
        }

        LetterImage = letterImage;

        UpdateUI();
    }

    public void SetGuideState(bool isShowingGuide)
    {
        IsShowingGuide = isShowingGuide;
    }

    public void SetIndex(int index)
    {
        Index = index;
    }

    public void OnClicked()
    {
        if (clickable)
        {
            // A tile showing the bomb flag explodes on click instead of reporting a letter click.
            if (BombFlag.gameObject.activeSelf)
            {
                BombAnim();
                FirebaseAnalyticsUtil.recordUserBehavior("Play_bomb_word");
            }
            else
            {
                OnCellClicked();
            }
        }
    }

    private void OnCellClicked()
    {
        var level = GameData.CurrentLevel;
        Reg.EventDispatcher.DispatchEvent(AppEventType.ClickLetter, LetterInfo);

        // Guide progress event: 0 for the challenge guide or the operation-zone guide, 1 for the
        // how-to-play guide; at most one fires, checked in this order.
        if (challengeMode && ChallengeGameData.ShouldShowGuide())
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 0);
        }
        else if (UserStrategy.IsGuideInOperationZone(level))
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 0);
        }
        else if (UserStrategy.IsGuideInHowPlay(level))
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.MoveNextGuideLetter, 1);
        }
    }

    private void OnCellDragged(int slot)
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.DragLetter, LetterInfo, slot);
    }

    public void RequestSwap(LetterBox to)
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.SwapLetters, LetterInfo, to.LetterInfo);
    }

    public void UpdateUIChallenge()
    {
        // In challenge mode a gray letter takes the gray background, grows to 1.1, then shrinks to
        // zero, with the explosion at 0.3 s.
        if (LetterInfo.state == ColorState.GRAY)
        {
            ChangeButtonState(stateBgSprites[1]);

            var sequence = DOTween.Sequence();
            sequence.Append(myRectTransform.DOScale(1.1f, 0.1f));
            sequence.Append(myRectTransform.DOScale(0f, 0.5f));
            sequence.InsertCallback(0.3f, () =>
            {
                bombExplosion.gameObject.SetActive(true);
                bombExplosion.PlayExplosionParticle();
            });
        }
        else if (LetterInfo.state == ColorState.BLUE)
        {
            ChangeButtonState(stateBgSprites[2]);
        }
        else if (LetterInfo.state == ColorState.YELLOW)
        {
            ChangeButtonState(stateBgSprites[3]);
        }
        else
        {
            ChangeButtonState(stateBgSprites[0]);
        }
    }

    public void UpdateUI(bool isClickBomb = false)
    {
        if (challengeMode)
        {
            UpdateUIChallenge();
        }
        else
        {
            // Outside challenge mode a gray letter always gets the gray background and is blown
            // away; isClickBomb also shows the bomb flag first.
            if (isClickBomb)
            {
                if (LetterInfo.state == ColorState.GRAY)
                {
                    ChangeButtonState(stateBgSprites[1]);
                    ShowBombFlag();
                    BombAnim();
                }
                else
                {
                    ChangeButtonState(stateBgSprites[0]);
                }
            }
            else
            {
                if (LetterInfo.state == ColorState.GRAY)
                {
                    ChangeButtonState(stateBgSprites[1]);
                    BombAnim();
                }
                else
                {
                    ChangeButtonState(stateBgSprites[0]);
                }
            }
        }

        // Under test variant B in normal mode, blue and yellow letters share the blue normal
        // sprite, overriding only the background set above, not the button's sprite states.
        if (TestStrategy.TryEnter(MultiTesting.GamePlay) &&
            TestingMode.B == TestStrategy.GetTestingMode(MultiTesting.GamePlay) && !challengeMode)
        {
            if (LetterInfo.state == ColorState.BLUE || LetterInfo.state == ColorState.YELLOW)
            {
                bgImage.sprite = stateBgSprites[2].NormalSprite;
            }
        }
    }

    /// <summary>
    /// Scales to 1.1 over 0.1 s, then to zero over 0.5 s; waifTime counts from the sequence start,
    /// so the default 0.3 s fires during the shrink. Under test variant D the explosion also
    /// broadcasts ParentClickCallBack to children.
    /// </summary>
    public void BombAnim(float waifTime = 0.3f)
    {
        var sequence = DOTween.Sequence();
        sequence.Append(myRectTransform.DOScale(1.1f, 0.1f));
        sequence.Append(myRectTransform.DOScale(0f, 0.5f));
        sequence.InsertCallback(waifTime, () =>
        {
            bombExplosion.gameObject.SetActive(true);
            bombExplosion.PlayExplosionParticle();
            if (TestStrategy.TryEnter(MultiTesting.GamePlay) &&
                TestingMode.D == TestStrategy.GetTestingMode(MultiTesting.GamePlay))
            {
                SendMessageToChild("ParentClickCallBack", true);
            }
        });
    }

    private void ShowBombFlag()
    {
        if (null != BombFlag)
        {
            BombFlag.gameObject.SetActive(true);
        }
    }

    public void BombLettersWithBombFlag()
    {
        // Only tiles not yet scaled to zero animate, so removed tiles are skipped.
        if (myRectTransform.localScale.x > 0)
        {
            BombAnim();
        }
    }

    public bool ShouldBombWhenClear()
    {
        // True only while the tile is at exactly full scale; tiles mid-animation return false.
        return myRectTransform.localScale.x == 1;
    }

    public void SetUseless()
    {
        // BgKinds indexes letterBgSpritesKinds; gray letters take the second state sprites and
        // side sprite, everything else the first.
        var kind = BgKinds;

        if (LetterInfo.state == ColorState.GRAY)
        {
            ChangeButtonState(letterBgSpritesKinds[(int)kind].stateBgSprites[1]);
            rotate3DSide.sprite = rotate3DSides[1];
        }
        else
        {
            ChangeButtonState(letterBgSpritesKinds[(int)kind].stateBgSprites[0]);
            rotate3DSide.sprite = rotate3DSides[0];
        }
    }

    public void Hide()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Display()
    {
        if (gameObject != null)
        {
            gameObject.SetActive(true);
        }
    }

    private void ChangeButtonState(ButtonStateSprites sprites)
    {
        if (null == bgImage)
        {
            return;
        }

        bgImage.sprite = sprites.NormalSprite;
        // Copies the highlighted, pressed and disabled sprites so the Button swaps among this
        // state's sprites.
        var spriteState = new SpriteState();
        spriteState.highlightedSprite = sprites.HighlightedSprite;
        spriteState.pressedSprite = sprites.PressedSprite;
        spriteState.disabledSprite = sprites.DisabledSprite;
        clickButton.spriteState = spriteState;
    }

    public void SetClickable(bool enable)
    {
        clickable = enable;
    }

    public void CloseButtonClicked()
    {
        if (null == clickButton)
        {
            return;
        }

        // Disables the button and greys letter and background; OpenButtonClicked restores
        // interaction and a white tint.
        clickButton.interactable = false;
        Color color;
        var hexStr = "#C8C8C8";
        ColorUtility.TryParseHtmlString(hexStr, out color);
        letterImage.color = color;
        bgImage.color = color;
    }

    public void OpenButtonClicked()
    {
        clickButton.interactable = true;
        letterImage.color = Color.white;
        bgImage.color = Color.white;
    }

    public void TransInit(Vector2 anchoredPosition, RectTransform parent)
    {
        myRectTransform.anchoredPosition = anchoredPosition;
        myRectTransform.SetParent(parent, false);
        // With worldPositionStays false, the anchored position set first is kept relative to the
        // new parent; initPos is the resulting world position.
        initPos = myRectTransform.position;
    }

    public void PlayRotateAnim()
    {
        // The animator is enabled only for the rotation; OnRotateAnimComplete turns it off again.
        rotateAnim.enabled = true;
        rotateAnim.Play("LetterRotate");
    }

    public void OnRotateAnimComplete()
    {
        rotateAnim.enabled = false;
    }

    public void SendMessageToChild(string methodName, object value)
    {
        // BroadcastMessage calls the named method on this GameObject and all its children, such as
        // LetterBoxMark.ParentClickCallBack.
        BroadcastMessage(methodName, value);
    }
}
