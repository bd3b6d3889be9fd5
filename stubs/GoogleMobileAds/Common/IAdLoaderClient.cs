/*
 * Describes an ad loader whose LoadAd returns nothing; the outcome arrives later through either
 * the failure event or the custom-template-loaded event.
 */
using System;

using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        // Occurs when the ad loader fails to load an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when a custom native template ad has been loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads a native ad.
        void LoadAd(AdRequest request);
    }
}
