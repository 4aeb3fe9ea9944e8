/*
 * Wraps one AdMob interstitial: LoadInterAd starts a request and sets isRequesting, which either
 * load event clears; IsInterAdAvailable then tells whether ShowIntertial has an ad to show.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace ElleVia
{
    /// <summary>
    /// The ADMOB interstitial. Failed requests are counted in the requestedFailCount pref, which
    /// InterAdManager reads.
    /// </summary>
    public class AdmobInterAdLoader : BaseInterAdLoader
    {
        public string interAdUnitId;
        private InterstitialAd interstitial;

        public override void Init()
        {
            // Runs from the base Awake, so ItMe(AdNetwork.ADMOB) matches from then on.
            adNetwork = AdNetwork.ADMOB;
        }

        public override void LoadInterAd()
        {
            isRequesting = true;
            // Each load makes a new ad object, so an earlier loaded but unshown ad is dropped.
            interstitial = new InterstitialAd(interAdUnitId);
            interstitial.OnAdLoaded += HandleAdLoaded;
            interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
            interstitial.LoadAd(new AdRequest.Builder().Build());
        }

        void HandleAdLoaded(object sender, EventArgs args)
        {
            isRequesting = false;
        }

        void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            isRequesting = false;
            // The count survives restarts and is only raised here: two failures leave 2.
            PlayerPrefs.SetInt("requestedFailCount", PlayerPrefs.GetInt("requestedFailCount", 0) + 1);
            BPDebug.LogMessage("Admob interstitial failed: " + args.Message);
        }

        public override bool IsInterAdAvailable()
        {
            return interstitial != null && interstitial.IsLoaded();
        }

        public override void ShowIntertial()
        {
            interstitial.Show();
        }
    }
}
