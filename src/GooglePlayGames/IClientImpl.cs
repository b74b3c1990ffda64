/*
 * Declares internal per-platform hooks that build a platform configuration from client settings,
 * create a token client given a reset flag, and fetch player stats through a native API client
 * pointer with a status-code callback.
 */
using GooglePlayGames.Native.PInvoke;
using GooglePlayGames.BasicApi;
using System;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);
		
		void GetPlayerStats(IntPtr apiClientPtr,
			Action<CommonStatusCodes, PlayerStats> callback);
    }
}
