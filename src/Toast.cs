/*
 * Shows a short message that closes itself after 1.5 seconds and then runs an optional callback
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Toast : DialogBase
{

    [SerializeField]
    private Text toastText;
    private System.Action dismissCallback;
    const float DefaultAutoDismissDuration = 1.5f;

    private Coroutine coroutine;

    public override DialogType DialogType
    {
        get
        {
            return DialogType.Toast;
        }
    }

    public void UpdateToast(string toast, System.Action callback = null)
    {
        toastText.text = toast;
        dismissCallback = callback;
        // Calling again before the toast closes replaces the text and the callback and restarts
        // the full 1.5-second wait.
        StartAutoDismiss(DefaultAutoDismissDuration);
    }

    private void StartAutoDismiss(float dismissTime)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        coroutine = StartCoroutine(AutoDismiss(dismissTime));
    }

    IEnumerator AutoDismiss(float dismissTime)
    {
        // WaitForSeconds runs on scaled time, so a time scale of zero holds the toast open.
        yield return new WaitForSeconds(dismissTime);
        coroutine = null;

        Close();
    }

    protected override void DoOpenAction()
    {
        SoundHelper.Illegal();
        base.DoOpenAction();
    }

    protected override void DoCloseAction()
    {
        base.DoCloseAction();
        // The callback is cleared before it runs, so it fires at most once even if closing happens
        // again.
        var cb = dismissCallback;
        dismissCallback = null;
        if (cb != null)
        {
            cb();
        }

    }

}
