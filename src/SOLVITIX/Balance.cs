/*
 * Loads the game balance table once and serves each value by its type name. The TYPE column holds
 * the eType name and the VALUE column its number; a type with no row gives 0.
 */
using System.Collections.Generic;

namespace SOLVITIX {
	public class Balance {
		private const string FILE_NAME	= "balance_data.csv";

		/// <summary>
		/// Filled from the table on the first GetVaule call, so an empty dictionary means not
		/// loaded yet. If the table gives no rows it stays empty, and the file is read again on
		/// every call.
		/// </summary>
		private static Dictionary<eType, float> mValues = new Dictionary<eType, float>();

		/// <summary>
		/// One table row; CSVReader fills TYPE by parsing the cell as an eType name, ignoring case,
		/// and VALUE as an invariant-culture number.
		/// </summary>
		public struct Book {
			public eType			TYPE;
			public float			VALUE;
		}

		public enum eType {
			BUBBLE_SHOT_SPD,
			BUBBLE_COLL_RADIUS,
			BUBBLE_SCORE,
			BUBBLE_DROP_SCORE,
			SETTLING_BONUS,
			COMBO_BONUS,
			SKILL_BONUS,
			WHALE_BONUS,
			SKILL_GAUGE_NUM,
			LAUNCHER_SAME_BB,
			GUIDE_LINE_L,
			GUILD_LINE_NEW,
			TOUCH_RECEPTION,
			START_SCROLL_SPEED,
			BUBBLE_COUNT_DANGER,
			BUBBLE_COLOR_POINT_X,
			BUBBLE_COLOR_POINT_Y,
			SQUID_INK_RANGE,
			SQUID_INK_NUM,
			STARFISH_BREED_NUM,
			STARFISH_BREED_TURN,
			SKILL_RANGE_BOMB,
			SKILL_RANGE_MARLIN,
			SKILL_RANGE_MARLIN2,
			SKILL_REFLECT_10010,
			SKILL_REFLECT_11010,
			SKILL_REFLECT_10110,
			SKILL_REFLECT_10011,
			SKILL_REFLECT_11110,
			SKILL_REFLECT_11011,
			SKILL_REFLECT_10111,
			SKILL_REFLECT_E_10010,
			SKILL_REFLECT_E_11010,
			SKILL_REFLECT_E_10110,
			SKILL_REFLECT_E_10011,
			SKILL_REFLECT_E_11110,
			SKILL_REFLECT_E_11011,
			SKILL_REFLECT_E_10111,
			JELLYFISH_PROBABILITY,
			JELLYFISH_ADD_BUBBLE,
			JELLYFISH_MIN_BUBBLE,
			JELLYFISH_MOVE_SPEED,
			SHELLBOX_NUM,
			START_GOLD,
			CONTINUE_NEED_GOLD,
			CONTINUE_NEED_GOLD1,
			CONTINUE_NEED_GOLD2,
			CONTINUE_NEED_GOLD3,
			CONTINUE_NEED_GOLD4,
			CONTINUE_TURN_QTY,
		};

		public static float GetVaule(eType _type) {
			if(mValues.Count <= 0) {
				string szSrc = DataMgr.FileLoad(FILE_NAME);
				// Skip 1 passes over the description line that follows the header.
				List<Book> booklist = CSVReader.MakeList<Book>(szSrc, 1);
				for(int i = 0 ; i < booklist.Count ; ++i) {
					// The indexer overwrites, so if two rows share a TYPE the later row's VALUE is
					// kept.
					mValues[booklist[i].TYPE] = booklist[i].VALUE;
				}
			}

			float value;
			// A type with no row gives 0, e.g. GetVaule(eType.SHELLBOX_NUM) returns 0f when the
			// table lacks that row.
			return mValues.TryGetValue(_type, out value) ? value : 0f;
		}
	};
}
