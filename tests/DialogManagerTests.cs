using UnityEngine;
using Xunit;

// DialogManager's stack, driven at Home as the game drives it; Escape goes through Home's own key handling.
public class DialogManagerTests
{
    static GameRun AtHome()
    {
        var run = new GameRun();
        run.Do("wait 10");
        Assert.NotNull(Object.FindObjectOfType<HomeController>());
        // A later launch may greet with its own dialogs (sign-in reward): start from none.
        DialogManager.Clear();
        run.Do("wait 1");
        Assert.False(DialogManager.IsDialogShowing());
        return run;
    }

    static void Show(DialogType type, DialogShowOption option) =>
        DialogManager.ShowDialog(type, new DialogContext("test"), option);

    [Fact]
    public void StackedDialogsCloseOneEscapeAtATimeFromTheTop()
    {
        using (var run = AtHome())
        {
            Show(DialogType.PaymentFailedDialog, DialogShowOption.STACK);
            Show(DialogType.QuitGameDialog, DialogShowOption.STACK);
            run.Do("wait 1");
            PaymentFailedDialog below = Object.FindObjectOfType<PaymentFailedDialog>();

            run.Do("key escape", "wait 1");
            Assert.True(Object.FindObjectOfType<QuitGameDialog>() == null);
            Assert.True(below != null && DialogManager.IsDialogShowing(DialogType.PaymentFailedDialog));

            run.Do("key escape", "wait 1");
            Assert.True(below == null);
            Assert.False(DialogManager.IsDialogShowing());

            // Nothing left to close: Escape goes back, which on Home asks whether to quit.
            run.Do("key escape");
            Assert.True(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));
        }
    }

    // The pause dialog takes Escape without closing: it stays the top dialog, and the settings it
    // hides come back only when it really closes.
    [Fact]
    public void EscapeThatTheTopDialogIgnoresKeepsTheOneBelowHidden()
    {
        using (var run = AtHome())
        {
            Show(DialogType.SettingsDialog, DialogShowOption.STACK);
            Show(DialogType.PauseDialog, DialogShowOption.STACK);
            run.Do("wait 1", "key escape", "wait 1");
            Assert.True(DialogManager.IsDialogShowing(DialogType.PauseDialog));
            Assert.DoesNotContain("SettingsDialog(Clone)", run.Screen());

            run.Do("click PauseDialog(Clone)/closeButton", "wait 1");
            Assert.False(DialogManager.IsDialogShowing(DialogType.PauseDialog));
            Assert.Contains("SettingsDialog(Clone)/closeButton", run.Screen());
        }
    }

    [Fact]
    public void ReplaceCurrentTakesTheTopDialogsPlace()
    {
        using (var run = AtHome())
        {
            Show(DialogType.PaymentFailedDialog, DialogShowOption.STACK);
            PaymentFailedDialog replaced = Object.FindObjectOfType<PaymentFailedDialog>();
            Show(DialogType.QuitGameDialog, DialogShowOption.REPLACE_CURRENT);
            run.Do("wait 1");
            Assert.True(replaced == null);
            Assert.False(DialogManager.IsDialogShowing(DialogType.PaymentFailedDialog));
            Assert.True(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));

            run.Do("key escape", "wait 1");
            Assert.False(DialogManager.IsDialogShowing());
        }
    }

    [Fact]
    public void DontShowIfOthersShowingDropsTheNewDialogOnlyWhenOneIsShowing()
    {
        using (var run = AtHome())
        {
            Show(DialogType.PaymentFailedDialog, DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING);
            Assert.True(DialogManager.IsDialogShowing(DialogType.PaymentFailedDialog));

            Show(DialogType.QuitGameDialog, DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING);
            run.Do("wait 1");
            Assert.False(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));
            Assert.True(Object.FindObjectOfType<QuitGameDialog>() == null);

            run.Do("key escape", "wait 1");
            Assert.False(DialogManager.IsDialogShowing());
        }
    }

    [Fact]
    public void EscapeLeavesATopDialogThatDoesNotAllowIt()
    {
        using (var run = AtHome())
        {
            // Not closable: Escape is taken by the dialog and changes nothing.
            LoadingDialog.StartLoading();
            run.Do("key escape", "wait 1");
            Assert.True(DialogManager.IsDialogShowing(DialogType.LoadingDialog));
            Assert.False(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));
            LoadingDialog.EndLoading();
            Assert.False(DialogManager.IsDialogShowing());

            // Not closed on Escape: the key goes on to the scene, and Home stacks its quit dialog.
            Show(DialogType.CrossChallengeWinDialog, DialogShowOption.STACK);
            run.Do("key escape", "wait 1");
            Assert.True(DialogManager.IsDialogShowing(DialogType.CrossChallengeWinDialog));
            Assert.True(DialogManager.IsDialogShowing(DialogType.QuitGameDialog));
        }
    }
}
