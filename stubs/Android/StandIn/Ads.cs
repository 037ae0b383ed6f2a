// Stand-in for the Android ad SDK behind UnityAdBridge: placements that load a frame after loadAd and play at once.
using System.Collections.Generic;

namespace AndroidStandIn
{
    /// <summary>
    /// Ad placements by view id. Rewarded videos: 1, 3, 4, 5, 6, 7, 100, 101; interstitial: 2. The
    /// SDK fills every placement at app start; after an ad is shown its placement is empty until
    /// loadAd fills it again a frame later (OnAdLoaded). showAd on a filled placement reports, a
    /// frame later, OnVideoShown and OnAdRewarded (rewarded videos only), then on the next frame
    /// OnAdClosed and OnVideoClosed; on an empty one, OnAdFailure. All go to the AndroidAdBridge
    /// object. GAME_AD_FILL=0 makes the SDK fill nothing (every load fails).
    /// </summary>
    public static class Ads
    {
        public const string BridgeObject = "AndroidAdBridge";
        public const string FillVariable = "GAME_AD_FILL";

        static readonly HashSet<int> Rewarded = new HashSet<int> { 1, 3, 4, 5, 6, 7, 100, 101 };
        static readonly HashSet<int> Interstitial = new HashSet<int> { 2 };

        static HashSet<int> loaded;

        /// <summary>Shown ads by view id, in order.</summary>
        public static readonly List<int> Shown = new List<int>();

        static bool Fills
        {
            get { return Launch.Setting(FillVariable) != "0"; }
        }

        static HashSet<int> Loaded
        {
            get
            {
                if (loaded == null)
                {
                    loaded = new HashSet<int>();
                    if (Fills)
                    {
                        loaded.UnionWith(Rewarded);
                        loaded.UnionWith(Interstitial);
                    }
                }
                return loaded;
            }
        }

        public static bool IsPlacement(int viewId)
        {
            return Rewarded.Contains(viewId) || Interstitial.Contains(viewId);
        }

        public static bool IsLoaded(int viewId)
        {
            return Loaded.Contains(viewId);
        }

        public static void Load(int viewId)
        {
            Recorder.Record("ad", "load", viewId);
            string id = viewId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!IsPlacement(viewId) || !Fills)
            {
                Frames.SendMessage(BridgeObject, "OnAdFailure", id);
                return;
            }
            Frames.Post(() =>
            {
                Loaded.Add(viewId);
                com.unity3d.player.UnityPlayer.UnitySendMessage(BridgeObject, "OnAdLoaded", id);
            });
        }

        public static void Show(int viewId)
        {
            string id = viewId.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (!Loaded.Remove(viewId))
            {
                Recorder.Record("ad", "show_failed", viewId);
                Frames.SendMessage(BridgeObject, "OnAdFailure", id);
                return;
            }
            Recorder.Record("ad", "show", viewId);
            Shown.Add(viewId);
            if (Rewarded.Contains(viewId))
            {
                Frames.SendMessage(BridgeObject, "OnVideoShown", "");
                Frames.SendMessage(BridgeObject, "OnAdRewarded", id);
                Frames.SendMessage(BridgeObject, "OnAdClosed", id, 2);
                Frames.SendMessage(BridgeObject, "OnVideoClosed", "", 2);
            }
            else
            {
                Frames.SendMessage(BridgeObject, "OnAdClosed", id, 2);
            }
        }

        public static void Clear()
        {
            loaded = null;
            Shown.Clear();
        }
    }
}
