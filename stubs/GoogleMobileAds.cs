// Stand-in for the mobile-ads plug-in (GoogleMobileAds.Api). There is no ad network here: a load
// never completes, so IsLoaded() stays false and no ad is ever shown.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        public InterstitialAd(string adUnitId) {
        }

        public void LoadAd(AdRequest request) {
        }

        public bool IsLoaded() {
            return false;
        }

        public void Show() {
        }

        public void Destroy() {
        }
    }
}
