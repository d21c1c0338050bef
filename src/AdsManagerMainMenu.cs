using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Made in the main menu and kept across scenes; loads the smart banner at the bottom.
/// </summary>
public class AdsManagerMainMenu : MonoBehaviour {

	public static AdsManagerMainMenu instance;
	public string Banner_Id;
	BannerView bannerView;

	void Awake () {
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void request_smart_banner () {
		if (bannerView != null) {
			bannerView.Destroy ();
		}
		bannerView = new BannerView (Banner_Id, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.LoadAd (new AdRequest.Builder ().Build ());
	}
}
