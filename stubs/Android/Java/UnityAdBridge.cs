// Stand-in for the Java class com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge (the app's ad SDK bridge).
using AndroidStandIn;

namespace com.word.game.fun.puzzle.prison.escape.captain.adbridge
{
    /// <summary>
    /// Ads by view id (see AndroidStandIn.Ads for the callbacks), the in-house ad offers from the game
    /// server, and the game's log lines.
    /// </summary>
    public class UnityAdBridge
    {
        static string offers;
        static bool offersAsked;

        public static void loadAd(int viewId)
        {
            Ads.Load(viewId);
        }

        public static void showAd(int viewId)
        {
            Ads.Show(viewId);
        }

        public static bool isAdLoaded(int viewId)
        {
            return Ads.IsLoaded(viewId);
        }

        public static bool isAdLoadedWhenShow(int viewId)
        {
            return Ads.IsLoaded(viewId);
        }

        /// <summary>Placements are filled again after each ad, when the game asks for it.</summary>
        public static bool isLoadAdOnVideoClose(int viewId)
        {
            return Ads.IsPlacement(viewId);
        }

        /// <summary>
        /// The in-house ("transfer flow") offers as JSON {"offers":[...]}, asked of the game server
        /// once a run; null when the server gave none.
        /// </summary>
        public static string getTransferFlowAds()
        {
            if (!offersAsked)
            {
                offersAsked = true;
                ServerConnection.Answer answer = ServerConnection.Get("ads/transferflow");
                offers = answer.Ok ? answer.Text : null;
                Recorder.Record("ad", "getTransferFlowAds", answer.Ok ? "ok" : answer.Error);
            }
            return offers;
        }

        public static void logMsg(string msg)
        {
            Recorder.Record("log", msg);
        }

        internal static void ClearOffers()
        {
            offers = null;
            offersAsked = false;
        }
    }
}
