/*
 * Opens the chapter mission talk (ChapterTalkDialog) behind a blind transition: the dialog is
 * shown once the screen is covered, as ChapterTalkDialog closes behind one too. With
 * isNewMission false the talk starts from the finished last chapter's mission and moves on to the
 * current chapter's.
 */
public static class TransitionUtil
{
    public static void OpenNewMission(int levelOrder, bool isNewMission, ChapterInfo currentChapterInfo,
        ChapterInfo lastChapterInfo, MessageTracking from)
    {
        SceneNavigator.ShowTransation(delegate
        {
            ChapterTalkDialogContext context = new ChapterTalkDialogContext(isNewMission, currentChapterInfo, lastChapterInfo, from);
            DialogManager.ShowDialog(DialogType.ChapterTalkDialog, context, DialogShowOption.STACK);
        }, TransitionType.Blind);
    }
}
