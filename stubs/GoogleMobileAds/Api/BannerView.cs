// Stand-in for the mobile ads SDK's banner: it loads at once when asked (an empty ad unit id
// fails) and is shown or hidden as told. Nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string mAdUnitId;
        private bool mDestroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            mAdUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public void LoadAd(AdRequest request)
        {
            if (mDestroyed) return;
            if (string.IsNullOrEmpty(mAdUnitId))
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { }

        public void Hide() { }

        public void Destroy()
        {
            mDestroyed = true;
        }
    }
}
