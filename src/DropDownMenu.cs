/*
 * Runs a slide-down settings menu with sound, music and home buttons. Initialize records the
 * hidden anchored position and wires up the buttons, so it must run before Appear or Disappear,
 * and Dispose removes those handlers. Appear and Disappear share one tweener: each kills any
 * running slide before starting its own. Each either animates or jumps straight to its end state.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DropDownMenu : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private ToggleButton soundEffectButton;

    [SerializeField]
    private ToggleButton musicButton;

    [SerializeField]
    private Button homeButton;

    Vector2 initPosition;

    private Sequence tweener;

    public void Initialize()
    {
        // The position at setup counts as the hidden one, and Disappear returns the menu to it.
        initPosition = MyTransform.anchoredPosition;

        soundEffectButton.Reset(GameOptions.Instance.IsBtnSoundOn);
        musicButton.Reset(GameOptions.Instance.IsBgMusicOn);
        
        homeButton.onClick.AddListener(OnHomeClicked);
        soundEffectButton.RegisterAction(OnAudioClicked);
        musicButton.RegisterAction(OnMusicClicked);
    }

    public void Dispose()
    {
        // RemoveAllListeners also drops any other handlers that were added to the home button.
        homeButton.onClick.RemoveAllListeners();
        soundEffectButton.UnregisterAction(OnAudioClicked);
        musicButton.UnregisterAction(OnMusicClicked);
    }

    void OnDestroy()
    {
        tweener.Kill();
        tweener = null;
    }

    public void Appear(bool animated = true)
    {
        tweener.Kill();
        tweener = null;

        if (animated)
        {
            tweener = DOTween.Sequence();
            tweener.Append(canvasGroup.DOFade(1, 0.1f));
            // Join runs the 0.2 s slide to y 0 alongside the 0.1 s fade, so the menu is fully
            // opaque halfway through the move.
            tweener.Join(MyTransform.DOAnchorPosY(0, 0.2f));
        }
        else
        {
            canvasGroup.alpha = 1;
            MyTransform.anchoredPosition = new Vector2(MyTransform.anchoredPosition.x, 0);
        }
    }

    public void Disappear(bool animated = true)
    {
        tweener.Kill();
        tweener = null;

        if (animated)
        {
            tweener = DOTween.Sequence();
            tweener.Append(canvasGroup.DOFade(0, 0.1f));
            tweener.Join(MyTransform.DOAnchorPos(initPosition, 0.2f));
        }
        else
        {
            canvasGroup.alpha = 0;
            MyTransform.anchoredPosition = initPosition;
        }
    }

    private void OnHomeClicked()
    {
        SoundHelper.Button();
        SceneNavigator.GoHome(false, TransitionType.Blind);
    }

    private void OnAudioClicked()
    {
        // The button's look and the stored option are flipped together, so they stay matched as
        // long as Initialize set them equal.
        soundEffectButton.Toggle();
        GameOptions.Instance.IsBtnSoundOn = !GameOptions.Instance.IsBtnSoundOn;
        SoundHelper.Button();
    }

    private void OnMusicClicked()
    {
        musicButton.Toggle();
        GameOptions.Instance.IsBgMusicOn = !GameOptions.Instance.IsBgMusicOn;
        // Background music follows the newly flipped option value.
        if (GameOptions.Instance.IsBgMusicOn)
            SoundHelper.StartMergeBackground();
        else
            SoundHelper.StopBackgound();

        SoundHelper.Button();
    }
}
