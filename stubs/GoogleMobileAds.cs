// Stand-in for the Google Mobile Ads SDK: there is no ad network, so a banner logs what it loads.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Bottom }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.position = position;
        }

        public void LoadAd(AdRequest request) { Debug.Log("GoogleMobileAds: banner " + adUnitId + " loaded at " + position); }
        public void Destroy() { Debug.Log("GoogleMobileAds: banner " + adUnitId + " destroyed"); }
    }
}
