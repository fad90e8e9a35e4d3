/*
 * Internal contract for platform-specific client parts: it builds a platform configuration from
 * client settings, creates a token client with a reset flag, fetches player stats through a native
 * API client pointer, and sets popup gravity.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;
namespace GooglePlayGames.Native
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);

        void GetPlayerStats(System.IntPtr apiClientPtr,
            System.Action<CommonStatusCodes,
            PlayerStats> callback);

        void SetGravityForPopups(System.IntPtr apiClient,
            Gravity gravity);
    }
}
