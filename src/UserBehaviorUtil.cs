/*
 * Records what the player does on a page (page, action and a label) as an analytics event. It is
 * sent only while the platform has the user-behaviour log switched on, or Reg.isRecordUserBehavior
 * is set. The bool form labels the event with the current main-story level name when asked to,
 * and otherwise leaves the label empty, as does the two-argument form.
 */
public static class UserBehaviorUtil
{
    public static void TrackUserBehavior(string page, string action)
    {
        TrackUserBehavior(page, action, string.Empty);
    }

    public static void TrackUserBehavior(string page, string action, bool withLevel)
    {
        TrackUserBehavior(page, action, withLevel ? GameData.GetLevelName(GameData.CurrentLevel) : string.Empty);
    }

    public static void TrackUserBehavior(string page, string action, string label)
    {
        if (!Reg.isRecordUserBehavior && !Reg.PlatformAPI.IsUserBehaviorLogEnable())
        {
            return;
        }
        Reg.PlatformAPI.ReportEvent(page, action, label);
    }
}
