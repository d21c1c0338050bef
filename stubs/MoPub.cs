// Stand-in for the MoPub ads SDK: there is no ad network, so showAd logs what it is asked to show;
// the host raises the rewarded-video-closed event as the SDK would.
using System;
using UnityEngine;

public static class MoPubAds
{
    public const string _interstitialOnSelectionId = "interstitial_on_selection";
    public const string _interstitialOnGpEndId = "interstitial_on_gameplay_end";

    public static void showAd(string adUnitId)
    {
        Debug.Log("MoPub: show ad " + adUnitId);
    }
}

public class MoPubManager
{
    public static event Action<string> OnRewardedVideoClosedEvent;

    /// <summary>What the SDK calls when the player closes a rewarded video.</summary>
    public static void EmitRewardedVideoClosedEvent(string adUnitId)
    {
        if (OnRewardedVideoClosedEvent != null)
            OnRewardedVideoClosedEvent(adUnitId);
    }
}
