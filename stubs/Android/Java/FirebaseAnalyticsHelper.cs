// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.analytics.FirebaseAnalyticsHelper (Firebase Analytics).
using AndroidStandIn;

namespace com.word.game.fun.puzzle.prison.escape.captain.analytics
{
    public class FirebaseAnalyticsHelper
    {
        public static void sendEvent(string eventName, string paramsJson)
        {
            Recorder.Record("firebase", eventName, paramsJson);
        }
    }
}
