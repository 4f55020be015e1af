// Stand-in for the Heyzap ad SDK: a plain ad service with no network. Start makes an interstitial
// available; Fetch makes a rewarded video available; Show tells the listener the states of a shown ad.
namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
            HZInterstitialAd.available = true;
            HZIncentivizedAd.available = false;
        }

        public static void SetGdprConsent(bool consent) { }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        internal static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static bool IsAvailable() => available;

        public static void Show()
        {
            listener?.Invoke("show", null);
            listener?.Invoke("hide", null);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        internal static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;

        public static bool IsAvailable() => available;

        public static void Fetch()
        {
            available = true;
            listener?.Invoke("available", null);
        }

        /// <summary>A watched video is spent: no longer available until fetched.</summary>
        public static void Show()
        {
            available = false;
            listener?.Invoke("show", null);
            listener?.Invoke("incentivized_result_complete", null);
            listener?.Invoke("hide", null);
        }
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) { }
    }

    public class HZBannerShowOptions
    {
        public string Position;
    }
}
