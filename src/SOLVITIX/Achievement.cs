/*
 * Tracks the progress of each kind of achievement, stores it as JSON under a PlayerPrefs key, and
 * reads each achievement's target and Play Games ID from the table. Progress changes only in
 * memory until Save is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class Achievement {
		private const string FILE_NAME	= "achievement_data.csv";
		private const string SAVE_KEY = "achievement_save.dat";

		public static Data SAVE_DATA = new Data();
		private static List<Book> mBooks = new List<Book>();

		[System.Serializable]
		public struct Data {
			public int[]		save_progress;
		};

		public struct Book {
			public int				Acv_ID;
			public eAcvType			Acv_Type;
			public int				Acv_Num;
			public string			Acv_GPGS;
		}

		public enum eAcvType : byte {
			TYPE_01			= 0,
			MAX				= 1,
		}

		public static int MAX_CNT {
			get {
				return GetBooks().Count;
			}
		}

		static Achievement() {
			SAVE_DATA.save_progress	= new int[(int)eAcvType.MAX];
			Load();
		}

		public static void Save() {
			PlayerPrefs.SetString(SAVE_KEY, SaveDataToString());
		}

		public static void Load() {
			string json = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
			if(string.IsNullOrEmpty(json)) {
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

		// IDs start at 1, so ID 1 reads row 0. An ID past the table gives a default Book.
		public static Book GetBook(int _id) {
			int nIndex	= _id - 1;

			List<Book> booklist = GetBooks();
			if(nIndex >= 0 && nIndex < booklist.Count) {
				return booklist[nIndex];
			}

			return (new Book());
		}

		// The progress of the achievement's kind.
		public static int GetProgress(int _id) {
			return SAVE_DATA.save_progress[(int)GetBook(_id).Acv_Type];
		}

		// Returns whether the progress changed; it never goes down.
		public static bool SetProgress(eAcvType _type, int _value) {
			if(_value <= SAVE_DATA.save_progress[(int)_type]) {
				return false;
			}
			SAVE_DATA.save_progress[(int)_type] = _value;
			return true;
		}
	};
}
