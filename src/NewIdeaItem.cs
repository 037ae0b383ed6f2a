/*
 * Opens the new-idea feedback dialog when its button is pressed, passing the current level and the
 * "shop" tag, and records the click with the platform API and the behaviour tracker.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我有一个新创意，建议添加关卡
/// </summary>
public class NewIdeaItem : MonoBehaviour
{
    public RectTransform MyTransform;

    [SerializeField]
    private Button feedbackButton;

    private void Start()
    {
        feedbackButton.onClick.AddListener(OnFeedbackClicked);
    }

    public void OnFeedbackClicked()
    {
        SoundHelper.Button();

        int level = GameData.CurrentLevel;

        // STACK is passed as the show option for this dialog.
        DialogManager.ShowDialog(DialogType.NewIdeaDialog,
            new NewIdeaDialogContext(level, "shop"),
            DialogShowOption.STACK);

        Reg.PlatformAPI.ReportEvent("game_page", "new_idea", level.ToString());

        UserBehaviorUtil.TrackUserBehavior("game", "newidea", true);
    }
}
