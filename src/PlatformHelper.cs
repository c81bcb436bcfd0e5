using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using SimpleADS;

// Ad kinds for PlatformHelper.jhIsReady / jhShow.
public class eAdsType {
	public const int Interstitial = 1;
	public const int RewardVideo = 2;
}

public class AdType {
	public const int VIDEO = 2;
}

/// <summary>
/// The game's door to the platform: ads (SimpleADS), purchases (Purchaser) and analytics events.
/// </summary>
public class PlatformHelper : MonoBehaviour {
	private static PlatformHelper inst;

	// Build settings: the shipped build is not the EU one, has rebirth and is not the special version.
	public bool euVersion = false;
	public bool havaRebirth = true;
	public bool isSpecialVersion = false;

	public Purchaser purchaser;

	public static PlatformHelper getInst() {
		return inst;
	}

	void Awake () {
		inst = this;
		DontDestroyOnLoad(gameObject);
		purchaser = new Purchaser();
	}

	public bool isEU() {
		return euVersion;
	}

	public bool jhIsReady(int type) {
		if (type == eAdsType.Interstitial) {
			return AdService.IsInterstitialReady();
		}
		return AdService.IsRewardedVideoReady();
	}

	// callback runs once the ad has been shown to the end; nothing runs when no ad was ready.
	public void jhShow(int type, CommonWorkFlow.Callback callback) {
		System.Action<bool> closed = (shown) => {
			if (shown) {
				callback();
			}
		};
		if (type == eAdsType.Interstitial) {
			AdService.ShowInterstitial(closed);
		} else {
			AdService.ShowRewardedVideo(closed);
		}
	}

	public void showBanner(bool show) {
		if (show) {
			AdService.ShowBanner();
		} else {
			AdService.HideBanner();
		}
	}

	public void GADesignEvent(string eventName) {
		Analytics.CustomEvent(eventName, new Dictionary<string, object>());
	}

	public void GADesignEvent(string eventName, int value) {
		Analytics.CustomEvent(eventName, new Dictionary<string, object> { { "value", value } });
	}

	public void GABuffEvent(gameEventType type, int state) {
		Analytics.CustomEvent("Buff_" + type, new Dictionary<string, object> { { "state", state } });
	}

	public void GABuffDiamondEvent(gameEventType type, int state) {
		Analytics.CustomEvent("BuffDiamond_" + type, new Dictionary<string, object> { { "state", state } });
	}

	public void GARebirthEvent(int rebirthLv, int state) {
		Analytics.CustomEvent("Rebirth", new Dictionary<string, object> { { "rebirthLv", rebirthLv }, { "state", state } });
	}

	public void faceBookEvent(string json) {
		Analytics.CustomEvent("facebook", new Dictionary<string, object> { { "data", json } });
	}

	// state 1: the level is finished, 2: the level starts.
	public void umengLevel(int state, int level) {
		Analytics.CustomEvent("Level", new Dictionary<string, object> { { "state", state }, { "level", level } });
	}

	public void umengEventByName(string eventName) {
		Analytics.CustomEvent(eventName, new Dictionary<string, object>());
	}

	public void AGEverydayLoginEvent(int day, int level, int maxUnlockLine) {
		Analytics.CustomEvent("EverydayLogin", new Dictionary<string, object> { { "day", day }, { "level", level }, { "maxUnlockLine", maxUnlockLine } });
	}

	// Called on pause and quit, before the archive is saved: closes the analytics session.
	public void applicationQuit() {
		Analytics.CustomEvent("applicationQuit", new Dictionary<string, object>());
	}
}
