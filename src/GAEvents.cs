/*
 * Names of analytics events recorded through FirebaseAnalyticsUtil.recordUserBehavior.
 */
public static class GAEvents
{
    public const string Luckyspin_spinagain = "Luckyspin_spinagain";
    public const string Luckyspin_ok = "Luckyspin_ok";
    public const string Luckyspin_close = "Luckyspin_close";
}
