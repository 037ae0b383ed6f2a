/*
 * Reports in-app-purchase prompt events through PlatformAPI.ReportRealTimeEvent. The iap_float
 * category covers a floating entry's show and click. The iap_guide category covers a guide
 * dialog's show, close, purchase and purchase success.
 */
using System;
using static Reg;

public static class IapEvent
{
    
    public static void LogFloatShow()
    {
        PlatformAPI.ReportRealTimeEvent("iap_float", "show", GetLabel());
    }

    public static void LogFloatClick()
    {
        PlatformAPI.ReportRealTimeEvent("iap_float", "click", GetLabel());
    }

    public static void LogGuideDialogShow()
    {
        PlatformAPI.ReportRealTimeEvent("iap_guide", "show", GetLabel());
    }

    public static void LogGuideDialogClose()
    {
        PlatformAPI.ReportRealTimeEvent("iap_guide", "close", GetLabel());
    }

    public static void LogGuidePurchase()
    {
        PlatformAPI.ReportRealTimeEvent("iap_guide", "purchase", GetLabel());
    }

    public static void LogGuidePurchaseSuccesss()
    {
        PlatformAPI.ReportRealTimeEvent("iap_guide", "purchase_success", GetLabel());
    }

    /// <summary>
    /// All six log methods take their label from here, so a change here changes every reported
    /// event.
    /// </summary>
    private static String GetLabel()
    {
        return "";
    }

}
