/*
 * Singleton that runs one purchase at a time. GotoPayment remembers the PayableUnit and asks the
 * platform to buy its SKU behind a loading dialog; PaymentSuccess and PaymentFailure match the
 * returned SKU against that remembered unit. A PaymentRetry event repeats the buy for the same
 * unit, which works because failure leaves currentPayableUnit set while success clears it.
 */
using System;
using UnityEngine;

public class PaymentController : MonoSingleton<PaymentController>
{
    /// <summary>
    /// Unit of the purchase in flight. GotoPayment sets it, a matching success clears it, and a
    /// failure keeps it so a retry can reuse it.
    /// </summary>
    private PayableUnit currentPayableUnit;

    protected override void Awake()
    {
        base.Awake();
        Reg.EventDispatcher.AddEventListener(AppEventType.PaymentRetry, "OnPaymentRetry", this);
    }

    public void GotoPayment(PayableUnit payableUnit)
    {
        currentPayableUnit = payableUnit;
        DoPaymentAction();
    }

    private void DoPaymentAction()
    {
        Reg.PlatformAPI.BuyCoin(currentPayableUnit.Sku);
        LoadingDialog.StartLoading();
    }

    private void PaymentSuccess(string msg)
    {
        LoadingDialog.EndLoading();
        // An ad-removal SKU that is not the pending purchase, or arrives with nothing pending,
        // only turns on the ad-free flag and stops, so no credits or hints are granted.
        if (string.Equals(msg, "no_ads") || string.Equals(msg, "remove_ads"))
        {
            if (currentPayableUnit == null || !currentPayableUnit.Sku.Equals(msg))
            {
                Reg.IsNOAdFree = true;
                Reg.PlatformAPI.PrintLog("PaymentSuccess no_ads 111 msg:" + msg + " currentPayableUnit:" + (currentPayableUnit != null ? currentPayableUnit.Sku : "null"));
                return;
            }
        }
        // The SKU match ignores case, e.g. "Coins_100" matches a pending "coins_100". The pending
        // unit is cleared before granting, so a repeated success message for it grants nothing.
        if (currentPayableUnit != null && string.Equals(msg, currentPayableUnit.Sku, StringComparison.CurrentCultureIgnoreCase))
        {
            PayableUnit payableUnit = currentPayableUnit;
            currentPayableUnit = null;
            // Credits go to diamonds and Hints to free bombs; a zero on either skips that grant.
            if (payableUnit.Credits > 0)
            {
                AddDiamondsDialog.AddDiamonds(payableUnit.Credits);
            }
            if (payableUnit.Hints > 0)
            {
                CurrencyManager.AddFreeBomb(payableUnit.Hints);
                Reg.EventDispatcher.DispatchEvent(AppEventType.BombCountChange);
            }
            Reg.EventDispatcher.DispatchEvent(AppEventType.PaymentSucceed, payableUnit, msg);

            IapStrategy.SetPurchased();
            if (!string.IsNullOrEmpty(payableUnit.Sku))
            {
                IapStrategy.RecordPurchasedSKU(payableUnit.Sku, payableUnit.Price);
            }

            Reg.PlatformAPI.ReportEvent("pay", "success", msg);
        }
    }

    private void PaymentFailure(string msg)
    {
        LoadingDialog.EndLoading();
        Reg.PlatformAPI.PrintLog("PaymentFailure msg:" + msg + " currentPayableUnit:" + (currentPayableUnit != null ? currentPayableUnit.Sku : "null"));
        // Only a failure for the pending SKU is reported and shown to the player;
        // currentPayableUnit stays set for OnPaymentRetry.
        if (currentPayableUnit != null && string.Equals(msg, currentPayableUnit.Sku, StringComparison.CurrentCultureIgnoreCase))
        {
            PayableUnit payableUnit = currentPayableUnit;
            Reg.PlatformAPI.ReportEvent("pay", "fail", msg);
            Reg.EventDispatcher.DispatchEvent(AppEventType.PaymentFailed, payableUnit, msg);
            DialogManager.ShowDialog(DialogType.PaymentFailedDialog, new DialogContext("payment"), DialogShowOption.STACK);
            Reg.PlatformAPI.PrintLog("PaymentFailure 111 msg:" + msg + " currentPayableUnit:" + (payableUnit != null ? payableUnit.Sku : "null"));
        }
    }

    /// <summary>
    /// Buys currentPayableUnit's SKU again, so it depends on a unit still being pending.
    /// </summary>
    private void OnPaymentRetry(AppEvent data)
    {
        DoPaymentAction();
    }
}
