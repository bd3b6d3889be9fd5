/*
 * Loads localized strings from one CSV table that holds a column per language, and serves them by
 * text ID. The first GetText call fills the list using the user's saved language. Calling Load
 * again switches language, since it rebuilds the list from scratch. GetIDX and GetSystemLanguage
 * convert between Unity's SystemLanguage and the column numbering used here.
 */
using System.Collections.Generic;

namespace SOLVITIX {
	public class TextData {
		private const string FILE_NAME	=	"text_data.csv";

		private const int LANGUAGE_ID	= 16;
		public const int LANGUAGE_CNT	= 14;

		// Text IDs of the messages that the code shows by name.
		public enum eDefaultText {
			NETWORK_ERROR = 63,
		}

    private static List<string>	mTexts	= new List<string>();

    //------------------------------------------------------------------------
    // 	언어에 따른 텍스트 데이터 가져오기
    //------------------------------------------------------------------------
		public static string GetText(int _id) {
      if(mTexts.Count <= 0) {
        Load(User.SAVE_DATA.language);
      }

      // ID 0 and IDs past the end return an empty string, so default Books elsewhere, whose text
      // IDs are 0, show no text.
      if(_id > 0 && _id < mTexts.Count) {
				return mTexts[_id].Replace("\\n", "\n");
      }
			return string.Empty;
		}

		//------------------------------------------------------------------------
		// UnityEngine.SystemLanguage enum형 값을 language idx값으로 바꿔서 반환
		//------------------------------------------------------------------------
		public static int GetIDX(UnityEngine.SystemLanguage _lang) {
			switch(_lang) {
			case UnityEngine.SystemLanguage.Korean :
				return 0;
			case UnityEngine.SystemLanguage.English :
				return 1;
			case UnityEngine.SystemLanguage.Japanese :
				return 2;
			case UnityEngine.SystemLanguage.French :
				return 3;
			case UnityEngine.SystemLanguage.Russian :
				return 4;
			case UnityEngine.SystemLanguage.Portuguese :
				return 5;
			case UnityEngine.SystemLanguage.German :
				return 6;
			case UnityEngine.SystemLanguage.Spanish :
				return 7;
			case UnityEngine.SystemLanguage.Thai :
				return 8;
			case UnityEngine.SystemLanguage.Italian :
				return 9;
			case UnityEngine.SystemLanguage.Indonesian :
				return 10;
			case UnityEngine.SystemLanguage.Vietnamese :
				return 11;
			case UnityEngine.SystemLanguage.ChineseSimplified :
			case UnityEngine.SystemLanguage.Chinese :
				return 12;
			case UnityEngine.SystemLanguage.ChineseTraditional :
				return 13;
			}

			// Languages not listed fall back to English's index, 1.
			return 1;
		}

		//------------------------------------------------------------------------
		// Settings에서 간주하는 language idx값을 UnityEngine.SystemLanguage enum형으로 바꿔서 반환
		//------------------------------------------------------------------------
		public static UnityEngine.SystemLanguage GetSystemLanguage(int _idx) {
			switch(_idx) {
			case 0 :
				return UnityEngine.SystemLanguage.Korean;
			case 1 :
				return UnityEngine.SystemLanguage.English;
			case 2 :
				return UnityEngine.SystemLanguage.Japanese;
			case 3 :
				return UnityEngine.SystemLanguage.French;
			case 4 :
				return UnityEngine.SystemLanguage.Russian;
			case 5 :
				return UnityEngine.SystemLanguage.Portuguese;
			case 6 :
				return UnityEngine.SystemLanguage.German;
			case 7 :
				return UnityEngine.SystemLanguage.Spanish;
			case 8 :
				return UnityEngine.SystemLanguage.Thai;
			case 9 :
				return UnityEngine.SystemLanguage.Italian;
			case 10 :
				return UnityEngine.SystemLanguage.Indonesian;
			case 11 :
				return UnityEngine.SystemLanguage.Vietnamese;
			case 12 :
				// GetIDX maps both Chinese and ChineseSimplified to 12, so Chinese comes back from
				// a round trip as ChineseSimplified.
				return UnityEngine.SystemLanguage.ChineseSimplified;
			case 13 :
				return UnityEngine.SystemLanguage.ChineseTraditional;
			}

			return UnityEngine.SystemLanguage.English;
		}

    //------------------------------------------------------------------------
    // 	텍스트 로드
    //------------------------------------------------------------------------
    public static void Load(UnityEngine.SystemLanguage _lang) {
			string szSrc		= DataMgr.FileLoad(FILE_NAME);
			Load(szSrc, _lang);
    }

    //------------------------------------------------------------------------
    // 	텍스트 로드
    //------------------------------------------------------------------------
    private static void Load(string _src, UnityEngine.SystemLanguage _lang) {
			// Column 0 is skipped, so each language sits one column to the right of its index:
			// English, index 1, reads column 2. Every row must have at least that many fields.
			int idx			= (1 + GetIDX(_lang));

      mTexts.Clear();
      // Slot 0 stays empty so that list positions match text IDs, which start at 1.
      mTexts.Add(string.Empty);

      //------------------- LINE
      string[] lineSplit	= System.Text.RegularExpressions.Regex.Split(_src, CSVReader.LINE_SPLIT_RE);
      // The first two lines are skipped, so text ID 1 comes from the third line of the file.
      for(var i = 2 ; i < lineSplit.Length ; ++i) {
        string[] szSplit	= System.Text.RegularExpressions.Regex.Split(lineSplit[i], CSVReader.SPLIT_RE);
				string szText	= szSplit[idx];
        // The order matters. Backslash-n sequences become newlines before the remaining
        // backslashes are stripped; done the other way round, they would turn into a plain n.
        // Doubled quotes are then reduced to single ones.
        szText							= szText.TrimStart(CSVReader.TRIM_CHARS).TrimEnd(CSVReader.TRIM_CHARS).Replace("\\n", "\n").Replace("\\", string.Empty).Replace("\"\"", "\"");
        mTexts.Add(szText);
      }
    }
	};
}
