/*
 * Loads a table of box gifts, each with a type, quantity and chance, and exposes them by
 * zero-based row index. The list is read on first use of the class and reused after that.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class ShellBoxData {
    private const string FILE_NAME	= "shellbox_data.csv";
		private static List<Book> mBooks = new List<Book>();

    public struct Book {
      public string			GIFT_TYPE;
      public int				GIFT_QTY;
			public int				GIFT_CHANCE;
    }

    public enum eType : byte {
      NONE				  = 0,
      GOLD					= 1,
      ITEM1					= 2,
      ITEM2					= 3,
      ITEM3					= 4,
      MAX           =	5,
    };

    static ShellBoxData() {
      GetBooks();
    }

    public static int MAX_CNT {
      get {
        int nCnt = GetBooks().Count;
        // This is the raw row count with no minimum, so valid indexes for the getters below run
        // from 0 to MAX_CNT - 1. An index outside that range makes the List indexer throw.
        return (nCnt);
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

    public static eType GetGiftType(int _nIndex) {
      Book book               = GetBooks()[_nIndex];
      if(book.GIFT_TYPE == "GOLD") {
        return eType.GOLD;
      } else if(book.GIFT_TYPE == "ITEM1") {
        return eType.ITEM1;
      } else if(book.GIFT_TYPE == "ITEM2") {
        return eType.ITEM2;
      } else if(book.GIFT_TYPE == "ITEM3") {
        return eType.ITEM3;
      }

      // A GIFT_TYPE not matched above falls back to GOLD.
      return eType.GOLD;
    }

    public static int GetGiftQty(int _nIndex) {
      return GetBooks()[_nIndex].GIFT_QTY;
    }

    public static int GetGiftChance(int _nIndex) {
      return GetBooks()[_nIndex].GIFT_CHANCE;
    }
	};
}
