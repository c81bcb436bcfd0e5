// Stand-in for the ad SDK (SimpleADS): rewarded videos, interstitials and the banner; every ad is ready and completes at once.
using System;
using UnityEngine;

namespace SimpleADS
{
	public static class AdService
	{
		const string RemovedKey = "SimpleADS.AdsRemoved";

		// Test hooks: Available = false makes every ad unavailable; Playing = true pretends an ad is on screen.
		public static bool Available = true;
		public static bool Playing;

		public static bool BannerShowing { get; private set; }

		// Remembered across runs (PlayerPrefs): no banner and no interstitials once removed.
		public static bool AdsRemoved
		{
			get { return PlayerPrefs.GetInt(RemovedKey, 0) == 1; }
		}

		static AdService()
		{
			StandIn.OnReset += () =>
			{
				Available = true;
				Playing = false;
				BannerShowing = false;
			};
		}

		public static bool IsRewardedVideoReady()
		{
			return Available;
		}

		public static bool IsInterstitialReady()
		{
			return Available && !AdsRemoved;
		}

		// onClosed(true) when the ad was shown (watched to the end), onClosed(false) when none was ready.
		public static void ShowRewardedVideo(Action<bool> onClosed)
		{
			Show("rewarded video", IsRewardedVideoReady(), onClosed);
		}

		public static void ShowInterstitial(Action<bool> onClosed)
		{
			Show("interstitial", IsInterstitialReady(), onClosed);
		}

		static void Show(string kind, bool ready, Action<bool> onClosed)
		{
			Debug.Log("[Ads] " + kind + (ready ? " shown" : " not ready"));
			onClosed(ready);
		}

		public static void ShowBanner()
		{
			BannerShowing = !AdsRemoved;
		}

		public static void HideBanner()
		{
			BannerShowing = false;
		}

		public static void RemoveAds()
		{
			PlayerPrefs.SetInt(RemovedKey, 1);
			PlayerPrefs.Save();
			BannerShowing = false;
		}
	}
}
