/*
 * Declares Stats, whose loadPlayerStats takes a GoogleApiClient and a bool and returns a
 * PendingResult for the player-stats load.
 */
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats
	{
		global::Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
	}
}
