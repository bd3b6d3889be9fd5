/*
 * Holds app-wide constants and one helper that reads a text asset from the Resources Data folder.
 * Every table class loads its CSV source through FileLoad.
 */
using UnityEngine;

namespace SOLVITIX {
	public class DataMgr {
		public const int		REVIEW_STAGE		=	15;
		public const string		MARKET_URL_FULL =	"\u200Bhttps://play.google.com/store/apps/details?id=com.example.puzzlegame";
		public const string		MARKET_URL		  =	"\u200Bmarket://details?id=com.example.puzzlegame";
		public const string		MORE_GAME_URL	  =	"\u200Bhttps://play.google.com/store/apps/dev?id=0000000000000000000";

		public const string		FLURRY_API_KEY		=	"YOUR_FLURRY_API_KEY";

		public const string		ADMOB_APPID			=	"YOUR_ADMOB_APP_ID";
		public const string		ADMOB_BANNER		=	"YOUR_ADMOB_BANNER_ID";
		public const string		ADMOB_INTERSTITIAL	=	"YOUR_ADMOB_INTERSTITIAL_ID";
		public const string		ADMOB_MIDDLE		=	"YOUR_ADMOB_MIDDLE_ID";

		public const string		VUNGLE_ID					=	"YOUR_VUNGLE_APP_ID";
		public const string		VUNGLE_INTERSTITIAL	=	"YOUR_VUNGLE_INTERSTITIAL_PLACEMENT";
		public const string		VUNGLE_REWARD_VIDEO	=	"YOUR_VUNGLE_REWARD_VIDEO_PLACEMENT";

		public const string		APPLOVIN_SDK_KEY	=	"YOUR_APPLOVIN_SDK_KEY";

		/// <summary>
		/// Returns the asset text, or an empty string when no asset exists at that path, so callers
		/// must cope with empty input. The asset is unloaded once its text is copied out, so each
		/// call loads it afresh.
		/// </summary>
		public static string FileLoad(string _filename) {
			string szJson	= string.Empty;
			TextAsset objJson	= (TextAsset)Resources.Load("Data/" + _filename, typeof(TextAsset));
			if(objJson != null) {
				szJson	= objJson.text;
				Resources.UnloadAsset(objJson);
			}

			return szJson;
		}
	};
}
