// Stand-in for the AdMob ad network (GoogleMobileAds.Api): an interstitial loads at once when the
// network is reachable, unless the host has requests fail, and shows when loaded; a banner shows.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; internal set; }
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			if (AdMobHost.FailRequests || !Host.NetworkReachable)
			{
				if (OnAdFailedToLoad != null)
				{
					OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				}
				return;
			}
			loaded = true;
			if (OnAdLoaded != null)
			{
				OnAdLoaded(this, EventArgs.Empty);
			}
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (loaded)
			{
				loaded = false;
				AdMobHost.Shown.Add(adUnitId);
			}
		}
	}

	public enum AdSize
	{
		Banner,
		SmartBanner
	}

	public enum AdPosition
	{
		Top,
		Bottom
	}

	public class BannerView
	{
		readonly string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
			AdMobHost.Shown.Add(adUnitId);
		}
	}

	/// <summary>Not AdMob API: what the host sets and reads of the ads the game shows.</summary>
	public static class AdMobHost
	{
		public static bool FailRequests;
		public static readonly List<string> Shown = new List<string>();

		static AdMobHost()
		{
			Host.Resetting += () =>
			{
				FailRequests = false;
				Shown.Clear();
			};
		}
	}
}
