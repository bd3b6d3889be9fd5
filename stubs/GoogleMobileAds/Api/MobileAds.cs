// Stand-in for the mobile ads SDK's common API types: SDK start-up, the ad request and its
// builder, banner sizes and positions, and the event arguments the ads raise.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Nothing to start here: ads load without it.
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize("Banner");
        public static readonly AdSize MediumRectangle = new AdSize("MediumRectangle");

        private readonly string mName;

        private AdSize(string name) { mName = name; }

        public override string ToString() { return mName; }
    }

    public enum AdPosition
    {
        Bottom,
        Center
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }
}
