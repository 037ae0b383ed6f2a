// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.config.RemoteConfigHelper (Firebase Remote Config).
using AndroidStandIn;

namespace com.word.game.fun.puzzle.prison.escape.captain.config
{
    public class RemoteConfigHelper
    {
        public static bool isKeyEnable(string key)
        {
            return RemoteConfig.Flag(key);
        }

        public static int getValueByKey(string key)
        {
            return RemoteConfig.Value(key);
        }
    }
}
