/*
 * Keeps at most one interstitial. Each request destroys any earlier ad before loading a new one,
 * and a show only happens once the current ad reports loaded; otherwise it just logs.
 */
using UnityEngine;
using GoogleMobileAds.Api;

// Google Mobile Ads interstitials, beside Game in the scene.
public class GoogleMobileAdsScript : MonoBehaviour
{
	private const string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	private InterstitialAd interstitial;

	public void RequestInterstitial() {
		if (interstitial != null) {
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd(INTERSTITIAL_ID);
		interstitial.LoadAd(new AdRequest.Builder().Build());
	}

	public void ShowInterstitial() {
		if (interstitial != null && interstitial.IsLoaded()) {
			interstitial.Show();
		}
		else {
			Debug.Log("Interstitial not ready");
		}
	}
}
