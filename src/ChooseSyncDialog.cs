/*
 * A yes/no dialog. Both buttons close it, and yes then asks the SynchronizeScr singleton to fetch
 * server data. Listeners are added after the base Initialize and cleared before the base Dispose.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpringAction))]
public class ChooseSyncDialog : DialogBase<DialogContext>
{
    [SerializeField]
    private Button NoButton;
    [SerializeField]
    private Button yesButton;

    DialogType _dialogType;

    public override DialogType DialogType { get { return DialogType.ChooseSyncDialog;}}

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        AddButtonEvent();
    }

    public override void Dispose ()
    {
        RemoveButtonEvent ();
        base.Dispose ();
    }

    void AddButtonEvent ()
    {
        NoButton.onClick.AddListener (OnCloseClick);
        yesButton.onClick.AddListener (OnYesClick);
    }

    void RemoveButtonEvent ()
    {
        NoButton.onClick.RemoveAllListeners ();
        yesButton.onClick.RemoveAllListeners ();
    }

    private void OnCloseClick()
    {
        Close();
    }
    
    void OnYesClick ()
    {
        // The dialog is closed before the fetch starts, so the server request begins only once
        // this dialog has been asked to close.
        Close();
        MonoSingleton<SynchronizeScr>.Instance.GetServerData();
    }
    
}
