/*
 * Keeps the player's best score per stage as JSON under a PlayerPrefs key, and reads per-stage
 * background, music and star thresholds from a CSV table. Stage numbers are 1-based: stage n uses
 * score slot n - 1 and table row n - 1. Stars and the current stage are worked out from scores,
 * not saved. Score changes persist only when Save is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class Stage {
    private const string FILE_NAME	= "stage_data.csv";
    private const string SAVE_KEY = "stage_save.dat";
		
		public static	Data SAVE_DATA = new Data();
		private static List<Book> mBooks = new List<Book>();

		[System.Serializable]
		public struct Data {
			public int[]		save_score;
		};

		public struct Book {
			public int				IDX;
			public int				STAGE_ID;
			public int				BG_ID;
			public int				BGM_ID;
			public int				STAR1_SCORE;
			public int				STAR2_SCORE;
			public int				STAR3_SCORE;
      public byte				REWARD;
    }

    static Stage() {
			// At least 500 slots. A loaded save replaces this array with its own.
			SAVE_DATA.save_score	= new int[MAX_CNT];
      Load();
    }

    public static int MAX_CNT {
      get {
        int nCnt = GetBooks().Count;
        return (nCnt >= 500) ? nCnt : 500;
      }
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

    public static Book GetBook(int _id) {
      int nIndex	= _id - 1;

      List<Book> booklist = GetBooks();
      if(nIndex < booklist.Count) {
        return booklist[nIndex];
      }

      return (new Book());
    }

    public static int GetScore(int _stage) {
      return SAVE_DATA.save_score[_stage - 1];
    }

    public static void SetScore(int _stage, int _score) {
      int nBefore	                      = SAVE_DATA.save_score[_stage - 1];
			// Keeps the best result only: with 1200 stored, a score of 900 leaves 1200.
			if(_score > nBefore) {
				SAVE_DATA.save_score[_stage - 1]  = _score;
			}
    }

    public static int GetStar(int _stage) {
      return GetStarByScore(_stage, GetScore(_stage));
    }

    public static int GetStarByScore(int _stage, int _score) {
      // A score of 0 or less always gives 0 stars. Thresholds are tested from three stars down, so
      // with thresholds of 1000, 2000 and 3000 a score of 2500 gives 2. A stage past the table
      // gets a default Book with every threshold at 0, so any positive score gives 3.
      if(_score > 0) {
        Book book		            = GetBook(_stage);
        if(_score >= book.STAR3_SCORE) {
          return 3;
        }
        if(_score >= book.STAR2_SCORE) {
          return 2;
        }
        if(_score >= book.STAR1_SCORE) {
          return 1;
        }
      }

      return 0;
    }

    public static int GetCurrStage() {
      // Returns the first stage without a positive score: with stages 1 to 4 scored, it returns 5.
      // When every slot is scored, it returns MAX_CNT.
      for(int i = 0 ; i < MAX_CNT ; ++i) {
        if(GetScore(i + 1) <= 0) {
          return (i + 1);
        }
      }

      return MAX_CNT;
    }

    public static int GetStageIndex(int _nIndex) {      
      return GetBook(_nIndex).STAGE_ID;
    }

    public static int GetStageBG(int _nIndex) {
      int nIndex          = _nIndex;
      // Only stages 1 to MAX_CNT are looked up; any other value returns 0.
      if(nIndex <= 0 || nIndex > MAX_CNT) {
        return 0;
      }

      return GetBook(nIndex).BG_ID;
    }

    public static int GetStageBGM(int _nIndex) {
      int nIndex          = _nIndex;
      if(nIndex <= 0 || nIndex > MAX_CNT) {
        return 0;
      }

      return GetBook(nIndex).BGM_ID;
    }

    public static int GetStageStarScore(int _nIndex, int _nStar) {
      int nIndex          = _nIndex;
      // _nStar is 0-based: 0 gives STAR1_SCORE, 1 gives STAR2_SCORE, and any other value gives
      // STAR3_SCORE. A stage out of range returns _nStar itself.
      if(nIndex <= 0 || nIndex > MAX_CNT) {
        return _nStar;
      }

      Book book		        = GetBook(nIndex);
			if(_nStar == 0) {
        return book.STAR1_SCORE;
			} else if(_nStar == 1) {
        return book.STAR2_SCORE;
			}

			return book.STAR3_SCORE;
    }
	};
}
