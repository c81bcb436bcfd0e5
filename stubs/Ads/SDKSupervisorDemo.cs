// Stand-in for the ad SDK's supervisor (SDKSupervisorDemo): the game's view of the ad service in SimpleADS.
using SimpleADS;

public class SDKSupervisorDemo
{
	public static SDKSupervisorDemo _ins = new SDKSupervisorDemo();

	public bool ADSPlaying
	{
		get { return AdService.Playing; }
	}

	public bool HasVideoADS
	{
		get { return AdService.IsRewardedVideoReady(); }
	}

	public void RemoveADS()
	{
		AdService.RemoveAds();
	}
}
