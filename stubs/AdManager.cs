// Stand-in for the ad service: no ads are shown. An interstitial is only printed; a rewarded video is
// ready once cached and is used up when shown.
using System;
using UnityEngine;

public static class AdManager {
	private static bool isRewardedVideoReady;
	private static Action rewardVideoCompletion;

	public static void ShowInterstial ()
	{
		MonoBehaviour.print("Interstitial ad shows");
	}

	public static void CacheRewardedVideo ()
	{
		isRewardedVideoReady = true;
	}

	public static bool IsRewardedVideoAvailable ()
	{
		return isRewardedVideoReady;
	}

	public static bool ShowRewardedVideo ()
	{
		bool wasReady = isRewardedVideoReady;
		isRewardedVideoReady = false;
		return wasReady;
	}

	public static void RegisterRewardVideoCompletion (Action completion)
	{
		rewardVideoCompletion = completion;
	}

	public static void UnRegisterRewardVideoCompletion ()
	{
		rewardVideoCompletion = null;
	}
}
