// Stand-in for the Google Mobile Ads service (GoogleMobileAds.Api), interstitials: a request loads the ad at once;
// showing it prints that it showed.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { loaded = request != null; }

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			if (!loaded) return;
			UnityEngine.Debug.Log("Interstitial ad showed: " + adUnitId);
			loaded = false;
		}

		public void Destroy() { loaded = false; }
	}
}
