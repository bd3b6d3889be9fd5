/*
 * Loads the purchase table from CSV, sorts it by ORDER, and derives product-code and price lists
 * from it. All lookups share one lazily filled list, which the static constructor loads on first
 * use.
 */
using System.Collections.Generic;

namespace SOLVITIX {
	public class IAP {
    private const string FILE_NAME				= "iap_data.csv";
		private static List<Book> mBooks = new List<Book>();

    public struct	Book {
      public byte                             IAP_ID;
      public byte                             ORDER;
      public string                           BILLING_CODE_GOOGLE;
      public string                           BILLING_CODE_APPLE;
      public int                              IAP_PRICE;
      public string                           IAP_ITEM_TYPE;
      public int                              IAP_QTY;
      public int                              BONUS;
      public string                           TAG_ICON;
    };

    static IAP() {
      GetBooks();
    }

    /// <summary>
    /// Returns the quantity of the first row, in ORDER sequence, whose price is zero or less, or 0
    /// when no such row exists.
    /// </summary>
    public static int ADD_FREE_GOLD_CNT {
      get {
        List<Book> booklist = GetBooks();
        for(int i = 0 ; i < booklist.Count ; ++i) {
          if(booklist[i].IAP_PRICE <= 0) {
            return booklist[i].IAP_QTY;
          }
        }
        return 0;
      }
    }

    public static List<Book> GetBooks() {
			if(mBooks.Count <= 0) {
				string szSrc = DataMgr.FileLoad(FILE_NAME);
				mBooks = CSVReader.MakeList<Book>(szSrc, 1);
        // Sorts ascending by ORDER, so every method below and every caller of GetBooks sees rows
        // in that sequence. The list returned is the shared cache itself.
        mBooks.Sort((Book _a, Book _b) => {
          if(_a.ORDER < _b.ORDER) {
            return -1;
          } else {
            return 1;
          }
        });
			}

			return mBooks;
    }

    /// <summary>
    /// Searches by the IAP_ID field, not by position. When no row matches, it returns a default
    /// Book with every field zero or null.
    /// </summary>
    public static Book GetBook(int _id) {
      List<Book> booklist = GetBooks();
      for(int i = 0 ; i < booklist.Count ; ++i) {
        if(booklist[i].IAP_ID == _id) {
          return booklist[i];
        }
      }

      return (new Book());
    }

    public static string GetPID(Book _book) {
      return _book.BILLING_CODE_GOOGLE;
    }

    public static List<string> GetPIDs() {
      List<string> pidList      = new List<string>();
      List<Book> booklist       = GetBooks();
      for(int i = 0 ; i < booklist.Count ; ++i) {
        string szPID            = booklist[i].BILLING_CODE_GOOGLE;
        // Rows with an empty code or the code "0" are left out.
        if(!string.IsNullOrEmpty(szPID) && szPID != "0") {
          pidList.Add(szPID);
        }
      }

      return pidList;
    }

    public static List<int> GetPrices() {
      List<int> szPrices      = new List<int>();
      List<Book> booklist     = GetBooks();
      for(int i = 0 ; i < booklist.Count ; ++i) {
        int nPrice            = booklist[i].IAP_PRICE;
        // Only positive prices are kept. GetPrices and GetPIDs therefore line up index for index
        // only when exactly the non-positive-price rows carry an empty or "0" code.
        if(nPrice > 0) {
          szPrices.Add(nPrice);
        }
      }

      return szPrices;
    }
	};
}
