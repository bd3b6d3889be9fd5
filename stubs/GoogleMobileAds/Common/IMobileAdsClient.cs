/*
 * Describes the SDK-wide ads client: initialization by app ID plus app-wide volume and mute
 * settings.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        // Initializes the ads SDK with the given app id.
        void Initialize(string appId);

        // Sets the application volume.
        void SetApplicationVolume(float volume);

        // Sets whether the application is muted.
        void SetApplicationMuted(bool muted);
    }
}
