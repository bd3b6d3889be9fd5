// Stand-in for the mobile ads SDK's banner: it loads at once when asked (an empty ad unit id
// fails) and is shown or hidden as told. Nothing is drawn: showing and hiding are logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string mAdUnitId;
        private readonly AdSize mSize;
        private bool mDestroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            mAdUnitId = adUnitId;
            mSize = adSize;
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

        public void Show()
        {
            if (!mDestroyed) Debug.Log("[Banner] " + mSize + " shown");
        }

        public void Hide()
        {
            if (!mDestroyed) Debug.Log("[Banner] " + mSize + " hidden");
        }

        public void Destroy()
        {
            mDestroyed = true;
        }
    }
}
