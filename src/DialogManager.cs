/*
 * Keeps a static stack of open dialogs and routes each new dialog by a DialogShowOption: hide the
 * current top, replace it, leave it in place, or drop the new dialog. Dialogs come from
 * CacheManager or Resources, are initialized, then pushed. The manager subscribes to each dialog's
 * opened, closed and replaced callbacks, and those callbacks pop entries from dialogQueue and
 * restore the new top. topIndex counts pushed dialogs and picks the current one, so it must stay
 * in step with dialogQueue. Escape handling and other code ask this class whether a dialog is
 * showing or can consume the key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class DialogManager
{
    #region Variables

    private static readonly List<DialogBase> dialogQueue = new List<DialogBase>();

    private static Toast toastObject;
    /// <summary>
    /// One-based position of the current dialog, where 0 means none. It rises only when a dialog is
    /// newly added and falls when one is closed or replaced.
    /// </summary>
    private static int topIndex = 0;

    #endregion

    #region Methods

    public static void ShowDialog(DialogType dialogType, DialogContext context, DialogShowOption option = DialogShowOption.STACK)
    {
        // The cache is checked first by the enum name, with the Resources path Dialogs/<type> as
        // the fallback. If both miss, nothing is shown.
        DialogBase dialogPrefab = MonoSingleton<CacheManager>.Instance.GetDialogPrefab(dialogType.ToString());
        if (null == dialogPrefab)
        {
            dialogPrefab = Resources.Load<DialogBase>(string.Format("Dialogs/{0}", dialogType));
        }
        if (dialogPrefab != null)
        {
            DialogBase dialog = GameObject.Instantiate(dialogPrefab);
            dialog.Initialize(context);
            ShowDialog(dialog, option);
        }
    }

    public static void ShowToast(string toast, System.Action dismissCallback = null)
    {
        // Only one toast instance is kept: while the reference is set, its text and callback are
        // updated in place instead of stacking another.
        if (toastObject != null)
        {
            toastObject.UpdateToast(toast, dismissCallback);
        }
        else
        {
            Toast toaster = Resources.Load<Toast>(string.Format("Dialogs/{0}", "Toast"));
            if (toaster != null)
            {
                toastObject = GameObject.Instantiate(toaster);
                toastObject.Initialize(null);
                toastObject.UpdateToast(toast, dismissCallback);
                // TOAST leaves the current dialog untouched, so the toast sits above it.
                ShowDialog(toastObject, DialogShowOption.TOAST);
            }
        }
    }

    private static void ShowDialog(DialogBase dialog, DialogShowOption option = DialogShowOption.STACK)
    {
        if (null == dialog)
        {
            return;
        }

        DialogBase currentDialog = GetCurrentDialog();
        if (null != currentDialog)
        {
            // With no current dialog every option falls through to a plain push.
            // DONT_SHOW_IF_OTHERS_SHOWING and unknown options close the new dialog before it is
            // subscribed, so the manager's closed handler is not called for it.
            switch (option)
            {
                case DialogShowOption.TOAST: 
                     break;
                case DialogShowOption.STACK:
                    currentDialog.OnHide();
                    break;
                case DialogShowOption.REPLACE_CURRENT:
                    // OnReplace raises the replaced callback synchronously, which removes the old
                    // dialog and decrements topIndex before the new one is added.
                    currentDialog.OnReplace();
                    break;
                case DialogShowOption.DONT_SHOW_IF_OTHERS_SHOWING:
                    dialog.OnClose();
                    return;
                default:
                    dialog.OnClose();
                    return;
            }
        }

        int index = dialogQueue.FindIndex(delegate (DialogBase x)
        {
            return x == dialog;
        });

        // A dialog already in the queue is moved to the end and restored rather than reopened, and
        // topIndex is left unchanged.
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            dialogQueue.Add(dialog);
            dialog.OnRestore();
            return;
        }

        // The callbacks are subscribed before OnOpen because OnOpen raises the opened callback at
        // once, which dispatches DialogOpened.
        ++topIndex;
        dialog.OnOneDialogOpenedCallback += OnOneDialogOpened;
        dialog.OnOneDialogClosedCallback += OnOneDialogClosed;
        dialog.OnOneDialogReplacedCallback += OnOneDialogReplaced;
        dialogQueue.Add(dialog);
        dialog.OnOpen();
    }

    //Return whether Escape key event can be handled by the dialog
    public static bool TryToCloseDialog()
    {
        // This uses the last list entry rather than topIndex. It returns true whenever that dialog
        // claims Escape, even if Closable refuses, so the caller does not also go back.
        if (dialogQueue.Count > 0)
        {
            DialogBase dialog = dialogQueue.Last();
            if (null != dialog && dialog.ShouldCloseOnEscape())
            {
                if (dialog.Closable())
                {
                    dialog.OnEscapeClose();
                }
                return true;
            }
        }
        return false;
    }

    public static void Clear()
    {
        // Dispose drops each dialog's callbacks, so the closed handler does not run for them and
        // no DialogCleared event is sent from here.
        if (dialogQueue.Count > 0)
        {
            foreach (DialogBase dialog in dialogQueue)
            {
                if (null != dialog)
                {
                    dialog.Dispose();
                }
            }
            dialogQueue.Clear();
            topIndex = 0;
        }
    }

    public static bool IsDialogShowing()
    {
        return dialogQueue.Count > 0;
    }

    public static bool IsDialogShowing(DialogType dialogType)
    {
        return dialogQueue.Exists(delegate (DialogBase x)
        {
            return x.DialogType == dialogType;
        });
    }

    private static DialogBase GetCurrentDialog()
    {
        // Example: with three queued dialogs and topIndex 3 this returns the third; topIndex 0, or
        // a value above the count, gives null.
        if (topIndex <= 0 || topIndex > dialogQueue.Count)
        {
            return null;
        }
        return dialogQueue[topIndex - 1];
    }

    private static void OnOneDialogOpened(DialogBase dialog)
    {
        Reg.EventDispatcher.DispatchEvent(AppEventType.DialogOpened, dialog.DialogType);
    }

    private static void OnOneDialogClosed(DialogBase dialog)
    {
        // Example: with queue [A, B] and topIndex 2, closing B leaves [A] and topIndex 1, and
        // A.OnRestore is called. DialogCleared is sent whenever the queue ends up empty, even if
        // the dialog was not found.
        int index = dialogQueue.FindIndex(delegate (DialogBase x)
        {
            return x == dialog;
        });

        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            --topIndex;

            DialogBase currentDialog = GetCurrentDialog();
            if (null != currentDialog)
            {
                currentDialog.OnRestore();
            }
        }

        if (dialogQueue.Count == 0)
        {
            Reg.EventDispatcher.DispatchEvent(AppEventType.DialogCleared);
        }

    }

    private static void OnOneDialogReplaced(DialogBase dialog)
    {
        int index = dialogQueue.FindIndex(delegate (DialogBase x)
        {
            return x == dialog;
        });

        // Unlike a close, no dialog is restored here, because the replacing dialog is pushed right
        // after.
        if (index >= 0)
        {
            dialogQueue.RemoveAt(index);
            --topIndex;
        }
    }

    public static bool ShowLandRewardDialog()
    {
        // The last shown date defaults to DateTime.MinValue when never stored; this method reads
        // that key but never writes it. A span of 0 or less shows nothing. Otherwise GetLandCount
        // decides the count, and the dialog opens only for a positive count.
        DateTime currentDateTime = DateTime.Now;
        DateTime lastDateTime = CPlayerPrefs.GetDateTime("landing_show_date_time", DateTime.MinValue);
        var span = GameData.TimeSpace(currentDateTime, lastDateTime);
        if (span <= 0) {
            return false;
        }else
        {
            var landCount = GameData.GetLandCount(currentDateTime, lastDateTime);
            if (landCount > 0)
            {
                LandingRewardDialogContext context = new LandingRewardDialogContext(currentDateTime, landCount, null);
                ShowDialog(DialogType.LandingRewardDialog, context);
                return true;
            }
            return false;
        }
    }

    public static void ShowLevelListDialog(Story currentStory,string inlet)
    {
        ChapterInfo chapterInfo = GameData.GetChapterByLevel(GameData.CurrentLevel);
        var id = chapterInfo.id;
    }
    #endregion
}
