/*
 * Sends the player's feedback on a level to the platform as real-time "feedback" events, so a
 * message is not held back with the batched analytics. Like and dislike carry the level; the
 * written feedback and new ideas carry a JSON label with the level and the player's text (and the
 * ticked reasons or the email address).
 */
using SimpleJSON;

public static class FeedbackUtils
{
    public static void Like(string level)
    {
        Reg.PlatformAPI.ReportRealTimeEvent(PageEventName.EVENT_FEEDBACK, PageEventName.EVENT_LIKE, level);
    }

    public static void Dislike(string level)
    {
        Reg.PlatformAPI.ReportRealTimeEvent(PageEventName.EVENT_FEEDBACK, PageEventName.EVENT_DISLIKE, level);
    }

    public static void Feedback(string level, string reasons, string message)
    {
        JSONObject label = new JSONObject();
        label.Add("level", level);
        label.Add("reasons", reasons);
        label.Add("message", message);
        Reg.PlatformAPI.ReportRealTimeEvent(PageEventName.EVENT_FEEDBACK, "message", label.ToString());
    }

    public static void NewIdeaFeedbackj(string level, string email, string message)
    {
        JSONObject label = new JSONObject();
        label.Add("level", level);
        label.Add("email", email);
        label.Add("message", message);
        Reg.PlatformAPI.ReportRealTimeEvent(PageEventName.EVENT_FEEDBACK, PageEventName.EVENT_NEW_IDEA, label.ToString());
    }
}
