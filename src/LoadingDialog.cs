/*
 * A blocking loading overlay tracked by one static instance. StartLoading shows it only when no
 * instance exists, Awake records it, and EndLoading closes it immediately and clears the
 * reference. Closable returns false, and the open action is empty.
 */
using DG.Tweening;
using UnityEngine;

public class LoadingDialog : DialogBase
{
    public static void StartLoading()
    {
        if (null == instance)
        {
            DialogManager.ShowDialog(DialogType.LoadingDialog, null, DialogShowOption.STACK);
        }
    }

    public static void EndLoading()
    {
        if (null != instance)
        {
            instance.CloseImmediate();
            instance = null;
        }
    }

    private static LoadingDialog instance;

    public override DialogType DialogType { get { return DialogType.LoadingDialog; } }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    protected override void DoOpenAction()
    {

    }

    public override bool Closable()
    {
        return false;
    }
}
