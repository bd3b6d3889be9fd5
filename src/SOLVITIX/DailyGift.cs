/*
 * Loads the daily gift table from a CSV resource and picks today's gift by using the current
 * weekday as a row index. GetBooks fills the shared list lazily. The static constructor calls it,
 * so the table is read on first use of the class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class DailyGift {
    private const string FILE_NAME	= "dailygift_data.csv";
		private static List<Book> mBooks = new List<Book>();

    public struct Book {
      public byte				DAY;
      public string			GIFT_TYPE;
      public int				GIFT_QTY;
    }

    public enum eType : byte {
      NONE				  = 0,
      GOLD					= 1,
      ITEM1					= 2,
      ITEM2					= 3,
      ITEM3					= 4,
      MAX           =	5,
    };

    static DailyGift() {
      GetBooks();
    }

    public static int MAX_CNT {
      get {
        int nCnt = GetBooks().Count;
        // Never less than 7, even when the table is shorter: 5 rows gives 7, and 9 rows gives 9.
        return (nCnt >= 7) ? nCnt : 7;
      }
    }

		private static List<Book> GetBooks() {
			if(mBooks.Count <= 0) {
				string szSrc = DataMgr.FileLoad(FILE_NAME);
				mBooks = CSVReader.MakeList<Book>(szSrc, 1);
			}

			return mBooks;
		}

    private static Book GetBook(int _day) {
      int nIndex	= _day - 1;

      List<Book> booklist = GetBooks();
      if(nIndex < booklist.Count) {
        return booklist[nIndex];
      }

      return (new Book());
    }

    public static eType GetToday(ref int _cnt) {
      int nDayofWeek          = (int)System.DateTime.Today.DayOfWeek;
      // DayOfWeek counts from Sunday as 0, so on a Wednesday this reads row 3, the fourth row. The
      // table therefore needs a row for each of the seven days.
      Book book               = GetBooks()[nDayofWeek];
      _cnt                    = book.GIFT_QTY;
      if(book.GIFT_TYPE == "GOLD") {
        return eType.GOLD;
      } else if(book.GIFT_TYPE == "ITEM1") {
        return eType.ITEM1;
      } else if(book.GIFT_TYPE == "ITEM2") {
        return eType.ITEM2;
      } else if(book.GIFT_TYPE == "ITEM3") {
        return eType.ITEM3;
      }

      // Any GIFT_TYPE not matched above, including an empty one, falls back to GOLD, while _cnt
      // still takes the row's quantity.
      return eType.GOLD;
    }

    public static string GetIcon(eType _type) {
			return "gold";
    }

    public static string GetName(eType _type) {
			return "gold";
    }
	};
}
