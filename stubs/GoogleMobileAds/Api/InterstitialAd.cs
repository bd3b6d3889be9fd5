// Stand-in for the mobile ads SDK's interstitial: it loads at once when asked (an empty ad unit
// id fails), and showing a loaded ad raises opening and then closed, as if the player closed it
// straight away. Nothing is drawn.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string mAdUnitId;
        private bool mLoaded;
        private bool mDestroyed;

        public InterstitialAd(string adUnitId)
        {
            mAdUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (mDestroyed) return;
            if (string.IsNullOrEmpty(mAdUnitId))
            {
                if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
                return;
            }
            mLoaded = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return mLoaded && !mDestroyed;
        }

        public void Show()
        {
            if (!IsLoaded()) return;
            mLoaded = false;
            UnityEngine.Debug.Log("[Ad] AdMob interstitial shown");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            mDestroyed = true;
        }
    }
}
