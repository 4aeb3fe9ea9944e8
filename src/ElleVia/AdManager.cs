/*
 * Keeps one ad controller alive across scene loads and routes the game's ad calls to it. Init
 * should run first: until then the end-game interval is 4 and the banner stays off, so
 * ShowBannerAd returns at once. ShowEndgameAd counts ends of game in GameContext.intertitalCount
 * and asks InterAdManager for an interstitial only on multiples of the interval.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace ElleVia
{
    /// <summary>
    /// Sets up the interstitial and video managers and the banner, and shows an interstitial at
    /// every interval-th end of game.
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        public const string BANNER_AD_UNIT_ID = "banner";

        private static AdManager instance;

        /// <summary>
        /// Used until Init replaces it; zero would make the modulo in ShowEndgameAd throw
        /// DivideByZeroException.
        /// </summary>
        private int endgameAdInterval = 4;
        private bool isBannerEnable;
        private BannerView banner;

        public static AdManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("[AdManager]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AdManager>();
                }
                return instance;
            }
        }

        public static bool IsNetworkAvailable
        {
            get { return BPNetworkUtils.IsNetworkAvailable; }
        }

        public void Init(int endgameAdInterval, bool enableInterAd, bool enableVideoAd, bool enableBanner)
        {
            this.endgameAdInterval = endgameAdInterval;
            isBannerEnable = enableBanner;
            if (enableInterAd)
            {
                InterAdManager.Instance.Init(true);
            }
            if (enableVideoAd)
            {
                VideoAdManager.Instance.Init(true);
            }
        }

        public void ShowEndgameAd()
        {
            GameContext.Instance.intertitalCount++;
            // With interval 4, counts 4, 8 and 12 show an ad; 1 to 3 and 5 to 7 do not.
            if (GameContext.Instance.intertitalCount % endgameAdInterval == 0)
            {
                InterAdManager.Instance.ShowInterAd(null);
            }
        }

        public void ShowBannerAd()
        {
            if (!isBannerEnable)
            {
                return;
            }
            // The banner is made and loaded once; later calls only show it again.
            if (banner == null)
            {
                banner = new BannerView(BANNER_AD_UNIT_ID, AdSize.SmartBanner, AdPosition.Bottom);
                banner.LoadAd(new AdRequest.Builder().Build());
            }
            banner.Show();
        }
    }
}
