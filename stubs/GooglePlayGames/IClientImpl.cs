/*
 * Declares platform-specific hooks: building a platform configuration and a token client, fetching
 * player stats from a native API client pointer into a callback, and setting popup gravity.
 */
namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(
            System.IntPtr apiClientPtr,
            System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, PlayerStats> callback);

        void SetGravityForPopups(System.IntPtr apiClient, Gravity gravity);
    }
}
