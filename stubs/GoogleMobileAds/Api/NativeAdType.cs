/*
 * CustomTemplate, value 0, is the only member and the default.
 */
namespace GoogleMobileAds.Api
{
    // The native ad formats an ad loader can request.
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
