// Stand-in for the Android side as a whole: the reset that tests use between runs.
namespace AndroidStandIn
{
    public static class StandIn
    {
        /// <summary>
        /// Back to a fresh app start: recorded calls, pending callbacks, ad placements, purchases
        /// (and the test-only paid switch) cleared; the stored device state is read again.
        /// </summary>
        public static void Reset()
        {
            Recorder.Clear();
            Frames.Clear();
            Ads.Clear();
            Billing.Clear();
            DeviceState.Unload();
            com.word.game.fun.puzzle.prison.escape.captain.adbridge.UnityAdBridge.ClearOffers();
        }
    }
}
