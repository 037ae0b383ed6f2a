// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.analytics.AnalyticsHelper (the app's analytics SDK).
using AndroidStandIn;

namespace com.word.game.fun.puzzle.prison.escape.captain.analytics
{
    public class AnalyticsHelper
    {
        public static void sendEvents(string category, string action, string label)
        {
            Recorder.Record("analytics", category, action, label);
        }

        public static void sendRealTimeEvents(string category, string action, string label)
        {
            Recorder.Record("realtime", category, action, label);
        }
    }
}
