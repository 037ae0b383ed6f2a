/*
 * Asks the player whether they liked a level and records the answer. PreferDialogContext carries
 * the level number, which Initialize resolves to a LevelVO. Dislike also opens FeedbackDialog for
 * that level, and like shows a thank-you toast.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PreferDialogContext : DialogContext
{
    public int LevelOrder { get; private set; }

    public PreferDialogContext(int levelOrder, string from = null) : base(from)
    {
        LevelOrder = levelOrder;
    }
}

public class PreferDialog : DialogBase<PreferDialogContext>
{
    [SerializeField] private Button dislikeButton;
    [SerializeField] private Button likeButton;
    [SerializeField] private Button closeButton;

    private LevelVO levelVo;

    public override DialogType DialogType
    {
        get { return DialogType.PreferDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // Values above 20000 are looked up as level ids and others as level order. For example,
        // 20005 goes to GetLevelInfoById and 12 goes to GetLevelInfoByOrder.
        if (dialogContext.LevelOrder > 20000)
        {
            levelVo = GameData.GetLevelInfoById(dialogContext.LevelOrder);
        }
        else
        {
            levelVo = GameData.GetLevelInfoByOrder(dialogContext.LevelOrder);
        }

        dislikeButton.onClick.AddListener(OnDislikeClicked);
        likeButton.onClick.AddListener(OnLikeClicked);
        closeButton.onClick.AddListener(OnCloseClicked);
    }

    protected override void WillClose()
    {
        dislikeButton.onClick.RemoveAllListeners();
        likeButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();

        base.WillClose();
    }

    private void OnDislikeClicked()
    {
        int key = levelVo.Id;
        // Feedback is stored only for positive ids, but the dialog still closes and FeedbackDialog
        // still opens with the same key.
        if (key > 0)
        {
            FeedbackUtils.Dislike(key.ToString());
        }
        Close();
        // Shown stacked after this dialog's Close, tagged with the source "prefer".
        DialogManager.ShowDialog(DialogType.FeedbackDialog, new FeedbackDialogContext(key, "prefer"),
            DialogShowOption.STACK);
        UserBehaviorUtil.TrackUserBehavior("feedback", "dislike", true);
    }

    private void OnLikeClicked()
    {
        SoundHelper.Button();
        int key = levelVo.Id;
        // As with dislike, a non-positive id skips storage while the toast and tracking still
        // happen.
        if (key > 0)
        {
            FeedbackUtils.Like(key.ToString());
        }
        Close();
        Reg.PlatformAPI.ShowToast("Thank you for your feedback!");
        UserBehaviorUtil.TrackUserBehavior("feedback", "like", true);
    }

    private void OnCloseClicked()
    {
        SoundHelper.Button();
        Close();
        UserBehaviorUtil.TrackUserBehavior("feedback", "close", true);
    }
}
