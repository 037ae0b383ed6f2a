/*
 * Shows a short clue message from its context and closes itself 1.5 seconds later through a
 * coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ClueDialogContext : DialogContext {
    public string Message{ get; private set; }
    public ClueDialogContext(string message) : base((MessageTracking)null) {
        Message = message;
    }
}

/// <summary>
/// Clue message dialog that closes itself after a short delay
/// </summary>
public class Clue : DialogBase<ClueDialogContext> {
    public override DialogType DialogType { get { return DialogType.Clue; } }
    
    [SerializeField] private Text clueText;

    private const float DefaultAutoDismissDuration = 1.5f;
    
    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        clueText.text = dialogContext.Message;
        // The coroutine is started on this component, so it stops if the component is disabled
        // before the delay ends.
        StartCoroutine(AutoDismiss(DefaultAutoDismissDuration));
    }
    
    IEnumerator AutoDismiss(float dismissTime) {
        yield return new WaitForSeconds(dismissTime);
        Close();
    }
}
