/*
 * Lobby that offers three challenge modes, each unlocked when GameData.MaxPassedLevel reaches its
 * own threshold. JudgeChallengeUnlock wires a click handler to each unlocked button and, for each
 * locked one, disables the button and shows an overlay with the required level. Clicks play a
 * sound, report an event, navigate and close. WillClose strips every listener that Initialize
 * added.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeEntranceDialog : DialogBase
{
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button challengeButton_1;
    [SerializeField]
    private Button challengeButton_2;
    [SerializeField]
    private Button challengeButton_3;
    [SerializeField]
    private GameObject lockBg_1;
    [SerializeField]
    private GameObject lockBg_2;
    [SerializeField]
    private GameObject lockBg_3;
    [SerializeField]
    private Text lockText_1;
    [SerializeField]
    private Text lockText_2;
    [SerializeField]
    private Text lockText_3;
    
    /// <summary>
    /// Thresholds compared against MaxPassedLevel; with MaxPassedLevel 25, only the first challenge
    /// unlocks (10 ≤ 25, but 3000 and 30 are above 25).
    /// </summary>
    private int unlockChallengeOneLevel = 10;
    private int unlockChallengeTwoLevel = 3000;
    private int unlockChallengeThreeLevel = 30;
    /// <summary>
    /// Set after a challenge click. A later click on the same button, if one gets through, makes
    /// that button non-interactable.
    /// </summary>
    private bool isSceneOpened;
    
    public override DialogType DialogType
    {
        get { return DialogType.ChallengeEntranceDialog; }
    }
    
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        JudgeChallengeUnlock();

        // Challenge buttons get listeners inside JudgeChallengeUnlock, and only when unlocked; the
        // close button always gets one.
        closeButton.onClick.AddListener(OnCloseClicked);
        // 打开挑战赛lobby界面，后台记录一次
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "show", "");
    }

    /// <summary>
    /// All four button listeners are removed, because Initialize adds them again each time the
    /// dialog opens.
    /// </summary>
    protected override void WillClose()
    {
        base.WillClose();
        challengeButton_1.onClick.RemoveAllListeners();
        challengeButton_2.onClick.RemoveAllListeners();
        challengeButton_3.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Each of the three blocks has the same shape: when unlocked, attach the handler and hide the
    /// lock overlay; otherwise set interactable to false, show the overlay and write the threshold
    /// into its text.
    /// </summary>
    private void JudgeChallengeUnlock()
    {
        if (GameData.MaxPassedLevel >= unlockChallengeOneLevel)
        {
            challengeButton_1.onClick.AddListener(OnChallengeOneClicked);
            lockBg_1.SetActive(false);
        }
        else
        {
            challengeButton_1.interactable = false;
            lockBg_1.SetActive(true);
            lockText_1.text = string.Format("Complete level {0} to unlock", unlockChallengeOneLevel);
        }

        if (GameData.MaxPassedLevel >= unlockChallengeTwoLevel)
        {
            challengeButton_2.onClick.AddListener(OnChallengeTwoClicked);
            lockBg_2.SetActive(false);
        }
        else
        {
            challengeButton_2.interactable = false;
            lockBg_2.SetActive(true);
            lockText_2.text = string.Format("Complete level {0} to unlock", unlockChallengeTwoLevel);
        }

        if (GameData.MaxPassedLevel >= unlockChallengeThreeLevel)
        {
            challengeButton_3.onClick.AddListener(OnChallengeThreeClicked);
            lockBg_3.SetActive(false);
        }
        else
        {
            challengeButton_3.interactable = false;
            lockBg_3.SetActive(true);
            lockText_3.text = string.Format("Complete level {0} to unlock", unlockChallengeThreeLevel);
        }
    }

    private void OnCloseClicked()
    {
        SoundHelper.Button();
        OnClose();
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "close", "");
    }

    private void OnChallengeOneClicked()
    {
        // UI操作音效
        SoundHelper.Button();
        if (isSceneOpened)
        {
            challengeButton_1.interactable = false;
        }
        SceneNavigator.GoSideStory(TransitionType.Blind);
        
        Reg.PlatformAPI.ReportEvent("play_mode_dialog", "sidestory", "");
        isSceneOpened = true;
        Close();
    }

    private void OnChallengeTwoClicked()
    {
    }

    private void OnChallengeThreeClicked()
    {
        // UI操作音效
        SoundHelper.Button();
        if (isSceneOpened)
        {
            challengeButton_3.interactable = false;
        }
        // 倒计时结限制
        if (ChallengeGameData.ContinueToPlay())
        {
            SceneNavigator.GoChallenge(TransitionType.Blind);
            Reg.PlatformAPI.ReportEvent("play_mode_dialog", "daily", "1");
        }
        // 倒计时结束无限制
        else
        {
            DialogManager.ShowDialog(DialogType.ChallengeRewardDialog,
                                     new DialogContext("Home"),
                                     DialogShowOption.STACK);
            Reg.PlatformAPI.ReportEvent("play_mode_dialog", "daily", "0");
        }

        isSceneOpened = true;
        Close();
    }
}
