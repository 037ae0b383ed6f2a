/*
 * Defines a membership purchase dialog whose context carries a caller tag and a callback.
 * Initialize subscribes to payment-success events and Dispose removes that subscription with
 * matching arguments, so the two must stay paired. The pay button builds a PayableUnit for the
 * membership SKU and stores it in a field.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VIPDialogContext : DialogContext
{
    public Action Callback { get; private set; }
    public string From { get; private set; }

    public VIPDialogContext(string from, Action callback)
        : base((MessageTracking)null)
    {
        Callback = callback;
        From = from;
    }
}

public class VIPDialog : DialogBase<VIPDialogContext>
{
    const string SKU_VIP = "vip_membership";

    private PayableUnit payableUnit;

    public override DialogType DialogType
    {
        get { return DialogType.VIPDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);

        // The handler is passed by name as a string, so renaming OnPaymentSucceed means updating
        // this line and the Dispose line to match.
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this, false);
    }

    public override void Dispose()
    {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.PaymentSucceed, "OnPaymentSucceed", this, false);
    }

    public void OnPayClicked()
    {
        // Each click replaces any unit stored by an earlier click.
        payableUnit = PayableUnit.Create(SKU_VIP, 6.99f, 500, true, "", "", 0, 0, 0, 0);
    }

    public void OnCloseClicked()
    {
        Close();
    }

    public void OnPrivacyClicked()
    {
        Application.OpenURL("http://www.puzzle-studio.example/privacy.html");
    }

    public void OnRestoreClicked()
    {
        SoundHelper.Button();
    }

    private void OnPaymentSucceed(AppEvent<PayableUnit, string> evt)
    {
    }

}
