/*
 * Tracks how many of each item the player owns, stores the counts as JSON under a PlayerPrefs key,
 * and reads item names and descriptions through TextData. The static constructor sizes the count
 * array from the table, then calls Load. Load either writes that zeroed array as the first save or
 * replaces it with the stored one. Counts change only in memory until Save is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class Item {
    private const string FILE_NAME	= "item_data.csv";
    private const string SAVE_KEY = "item_save.dat";
		
		public static Data SAVE_DATA = new Data();
		private static List<Book> mBooks = new List<Book>();

		[System.Serializable]
		public struct Data {
			public int[]		save_cnt;
		};

		public struct Book {
      public byte				ITEM_ID;
      public int				NAME_TXT_ID;
      public int				DESC_TXT_ID;
      public int				IAP_ID;
    }

    public enum eItem : byte {
      NONE				= 0,
      ITEM1				=	1,
			ITEM2				=	2,
			ITEM3				=	3,
      MAX         =	4,
    }

    public static int MAX_CNT {
      get {
        int nCnt = GetBooks().Count;
        return (nCnt >= 3) ? nCnt : 3;
      }
	  }

    static Item() {
			// At least 3 slots. The array keeps this length only when nothing is stored, because a
			// loaded save brings its own array.
			SAVE_DATA.save_cnt	= new int[MAX_CNT];
      Load();
    }

    public static void Save() {
      PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
    }

    public static void Load() {
      string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
      if(string.IsNullOrEmpty(json)) {
        // On first run, storing the default data means later Loads take the JSON path.
        Save();
      } else {
        SAVE_DATA = JsonUtility.FromJson<Data>(json);
      }
    }

    public static string SaveDataToString() {
      return JsonUtility.ToJson(SAVE_DATA);
    }

    public static void StringToSaveData(string _json) {
      if(!string.IsNullOrEmpty(_json)) {
        SAVE_DATA = JsonUtility.FromJson<Data>(_json);
        Save();
      }
    }

    private static List<Book> GetBooks() {
      if(mBooks.Count <= 0) {
        string szSrc = DataMgr.FileLoad(FILE_NAME);
        mBooks = CSVReader.MakeList<Book>(szSrc, 1);
      }

      return mBooks;
    }

    public static Book GetBook(eItem _eitem) {
      // Item enum values start at 1, so ITEM1 reads row 0. NONE and positions past the table
      // return a default Book, whose text IDs of 0 make GetName and GetDescription return an empty string.
      int nIndex	= (byte)_eitem - 1;

      List<Book> booklist = GetBooks();
      if(nIndex >= 0 && nIndex < booklist.Count) {
        return booklist[nIndex];
      }

      return (new Book());
    }

    public static string GetName(eItem _eitem) {
      return TextData.GetText(GetBook(_eitem).NAME_TXT_ID);
    }

    public static string GetDescription(eItem _eitem) {
      return TextData.GetText(GetBook(_eitem).DESC_TXT_ID);
    }

    public static int GetCnt(eItem _eitem) {
			int nIndex	=	(byte)_eitem;
      return SAVE_DATA.save_cnt[nIndex - 1];
    }

    public static void SetCnt(eItem _eitem, int _cnt) {
			int nIndex	=	(byte)_eitem;
      // Negative results clamp to 0: a count of 2 given AddCnt of -5 stores 0, not -3.
      SAVE_DATA.save_cnt[nIndex - 1]	= (_cnt < 0) ? 0 : _cnt;
    }

    public static void AddCnt(eItem _eitem, int _add) {
      SetCnt(_eitem, GetCnt(_eitem) + _add);
    }
	};
}
