/*
 * Singleton that sends gift codes to the platform for verification and turns the platform's JSON
 * reply into a GiftCodeResponse, broadcast as GiftCodeCompleted. Codes arrive from GiftCodeDialog
 * through TryVerifyGiftCode or from app links. On Awake it handles the launch command once, then
 * subscribes to ApplicationStart.InterAppAction for later commands, and it unsubscribes on
 * destroy. A loading dialog is shown when a request is accepted and ended in both the reply
 * handler and the error handler. The reply handler also grants diamonds, reports analytics and
 * shows failure messages as toasts.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GiftCodeManager : MonoSingleton<GiftCodeManager>
{
    /// <summary>
    /// Guards against subscribing to InterAppAction twice and against unsubscribing when not
    /// subscribed.
    /// </summary>
    private bool isMonitoring;
    protected override void Awake()
    {
        base.Awake();
        this.StartMonitoring();
    }

    protected override void OnDestroy()
    {
        this.StopMonitoring();
        base.OnDestroy();
    }

    public bool TryVerifyGiftCode(string giftcode)
    {
        bool result = Reg.PlatformAPI.TryVerifyGiftCode(giftcode);
        // Loading starts only when the platform accepts the request. On a false return the caller
        // reports the failure, as GiftCodeDialog does with its network toast.
        if (result)
        {
            LoadingDialog.StartLoading();
        }
        return result;
    }

    public void StartMonitoring() {
        if (isMonitoring)
        {
            return;
        }
        isMonitoring = true;
        // Handles the command the app was opened with before subscribing, so a code in the launch
        // command is processed as well as codes from later inter-app actions.
        this.HandleOpenCommand(MonoSingleton<ApplicationStart>.Instance.OpenCommand, MonoSingleton<ApplicationStart>.Instance.OpenParameters);
        MonoSingleton<ApplicationStart>.Instance.InterAppAction += this.HandleOpenCommand;
    }

    public void StopMonitoring() {
        if (!isMonitoring)
        {
            return;
        }
        isMonitoring = false;
        MonoSingleton<ApplicationStart>.Instance.InterAppAction -= this.HandleOpenCommand;
    }

    private void HandleOpenCommand(string command, Dictionary<string, string> parameters)
    {
        if (command != "giftcode")
        {
            return;
        }
        // Commands without a code parameter are ignored; for example, giftcode with null
        // parameters does nothing.
        if (parameters == null || !parameters.ContainsKey("code"))
        {
            return;
        }
        string code = parameters["code"];
        this.TryVerifyGiftCode(code);
    }

    private void OnGiftCodeVerificationCallback(string value)
    {
        LoadingDialog.EndLoading();
        GiftCodeResponse res = new GiftCodeResponse();

        try {
            SimpleJSON.JSONNode result = SimpleJSON.JSON.Parse(value);
            // Reply code 0 is success. Codes 101, 201, 301, 302 and 303 map to failure statuses
            // that carry the server's msg, with 201 and 303 both treated as Invalid. Any other
            // code becomes Unknown.
            switch (result["code"].AsInt) {
                case 0:
                    res.status = GiftCodeResponse.Status.Ok;
                    // A missing diamond field counts as zero, so a success without it grants
                    // nothing but still reports success.
                    if (result["data"]["params"]["diamond"] != null) {
                        res.diamond = result["data"]["params"]["diamond"].AsInt;
                    } else {
                        res.diamond = 0;
                    }
                    break;
                case 101:
                    res.status = GiftCodeResponse.Status.NoCode;
                    res.message = result["msg"].Value;
                    break;
                case 201:
                    res.status = GiftCodeResponse.Status.Invalid;
                    res.message = result["msg"].Value;
                    break;
                case 301:
                    res.status = GiftCodeResponse.Status.Failed;
                    res.message = result["msg"].Value;
                    break;
                case 302:
                    res.status = GiftCodeResponse.Status.Expired;
                    res.message = result["msg"].Value;
                    break;
                case 303:
                    res.status = GiftCodeResponse.Status.Invalid;
                    res.message = result["msg"].Value;
                    break;
                default:
                    res.status = GiftCodeResponse.Status.Unknown;
                    res.message = result["msg"].Value;
                    break;
            }
        } catch(Exception) {
            // Any parse or access exception becomes an Unknown status with a generic message,
            // which is then shown as a toast below.
            res.status = GiftCodeResponse.Status.Unknown;
            res.message = "Unknown error.";
        }

        if (res.status == GiftCodeResponse.Status.Ok) {
            Reg.PlatformAPI.ReportEvent("gift_code", "success", "");
            // Diamonds are added only for a positive amount. For example, diamond 50 reports a
            // balance change of "50" and calls AddDiamonds with 50.
            if (res.diamond > 0) {
                Reg.PlatformAPI.ReportEvent("balance_change", "gift_code", res.diamond.ToString());
                AddDiamondsDialog.AddDiamonds(res.diamond, null);
            }
        } else {
            Reg.PlatformAPI.ReportEvent("gift_code", "fail", "");
            if (!string.IsNullOrEmpty(res.message)) {
                Reg.PlatformAPI.ShowToast(res.message);
            }
        }
        // Dispatched for every outcome so listeners such as GiftCodeDialog can re-enable input or
        // close.
        Reg.EventDispatcher.DispatchEvent<GiftCodeResponse>(AppEventType.GiftCodeCompleted, res);
    }

    /// <summary>
    /// The error path reports no analytics, but it still ends loading and dispatches an Unknown
    /// result so any waiting UI recovers.
    /// </summary>
    private void OnGiftCodeVerificationError(string value)
    {
        LoadingDialog.EndLoading();
        GiftCodeResponse res = new GiftCodeResponse()
        {
            status = GiftCodeResponse.Status.Unknown,
            message = "Network error.",
        };
        Reg.PlatformAPI.ShowToast(res.message);
        Reg.EventDispatcher.DispatchEvent<GiftCodeResponse>(AppEventType.GiftCodeCompleted, res);
    }
}
