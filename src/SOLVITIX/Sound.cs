/*
 * Maps sound IDs from a CSV table to asset paths, and drives music and effects through SndMgr
 * according to the user's music and effect settings. CURR_BGM and CURR_BGM_NAME record the track
 * last started by PlayBgm, so the parameterless StopBgm can stop it before the next one starts.
 * Play and IsPlaying calls hand SndMgr the full path, while pause, resume and stop calls hand it
 * only the final path segment.
 */
using System.Collections.Generic;

namespace SOLVITIX {
	public class Sound {
    private const string FILE_NAME	= "sound_data.csv";

    private static Dictionary<eType, Book> mBooks = new Dictionary<eType, Book>();

    public struct Book {
      public byte				SOUND_ID;
      public string				PATH;
    }

    public enum eType : byte {
      NONE					    =	0,
			BG_STAGE_SELECT   =	1,
			BG_CHAPTER1       =	2,
			BG_CHAPTER2       =	3,
			BG_CHAPTER3       =	4,
			BG_MISSION_SUCCESS      =	5,
			BG_MISSION_FAILED       =	6,
			BG_RESULT_SUCCESS       =	7,
			BG_RESULT_FAILED        =	8,
			FX_BUBBLE_FIRE          =	101,
			FX_BUBBLE_CHANGE        =	102,
			FX_BUBBLE_HIT           =	103,
			FX_BUBBLE_MATCH         =	104,
			FX_BUBBLE_EXPLODE       =	105,
			FX_BUBBLE_SALUTE        =	106,
			FX_RED_SKILL            =	107,
			FX_YELLOW_SKILL         =	108,
			FX_GREEN_SKILL          =	109,
			FX_BLUE_SKILL           =	110,
			FX_WHALESHARK           =	111,
			FX_USE_ITEM             =	112,
			FX_SKILL_LOAD           =	113,
			FX_ACTIVATE_SKILL       =	114,
			FX_SWALLOW              =	115,
			FX_OCTOPUS_INK          =	116,
			FX_STAR_BUBBLE          =	117,
			FX_PLUS_BUBBLE          =	118,
			FX_MINUS_BUBBLE         =	119,
			FX_READYGO              =	120,
			FX_BABYSHARK            =	121,
			FX_CLICK                =	122,
			FX_FIRECRACKER          =	123,
			MAX                     =  124,
    };

    public static eType CURR_BGM { get; private set; }
    public static string CURR_BGM_NAME { get; private set; }

		static Sound() {
      GetBooks();
    }

    private static Dictionary<eType, Book> GetBooks() {
      if(mBooks.Count <= 0) {
        string szSrc              = DataMgr.FileLoad(FILE_NAME);
        List<Book> booklist       = CSVReader.MakeList<Book>(szSrc, 1);
        for(int i = 0; i < booklist.Count; ++i) {
          Book book               = booklist[i];
          // Each SOUND_ID becomes the enum key by a direct cast. A repeated ID makes
          // Dictionary.Add throw.
          mBooks.Add((eType)book.SOUND_ID, book);
        }
      }

      return mBooks;
    }

    public static string GetPath(eType _type) {
      Dictionary<eType, Book> books	= GetBooks();
      if(books.ContainsKey(_type)) {
        return books[_type].PATH;
      }

      // Types without a row, including NONE, yield an empty path.
      return string.Empty;
    }

    public static void PlayBgm(eType _type, bool _loop = true) {
      StopBgm();
      // The track is recorded even when music is switched off, so a later ResumeBgm or StopBgm
      // still knows which track is current.
      CURR_BGM        = _type;
      CURR_BGM_NAME   = GetPath(_type);
      if(User.SAVE_DATA.is_bgm) {
        Singleton<SndMgr>.Instance.PlayBgm(CURR_BGM_NAME, 1f, _loop);
      }
    }

    public static void PauseBgm(eType _type) {
      if(_type == eType.NONE) {
        return;
      }

      string path					= GetPath(_type);

			// Keeps only the text after the last slash, so "Sound/Bgm/stage1" becomes "stage1". A
			// path with no slash is used whole.
			int nIndex							                  = path.LastIndexOf("/");
			if(nIndex >= 0) {
				path						                      = path.Substring(nIndex + 1);
			}
      Singleton<SndMgr>.Instance.PauseBgm(path);
    }

    public static void ResumeBgm(eType _type) {
      if(_type == eType.NONE) {
        return;
      }

      if(User.SAVE_DATA.is_bgm) {
				string path					                    = GetPath(_type);
				int nIndex							                = path.LastIndexOf("/");
				if(nIndex >= 0) {
					path					                        = path.Substring(nIndex + 1);
				}

        // When SndMgr returns false, the track is started over through PlayBgm, which also makes
        // it the current track.
        if(!Singleton<SndMgr>.Instance.ResumeBgm(path)) {
          PlayBgm(_type);
        }
      }
    }

    public static void StopBgm() {
      if(CURR_BGM != eType.NONE) {
        StopBgm(CURR_BGM);
      }
    }

    public static void StopBgm(eType _type) {
      if(_type == eType.NONE) {
        return;
      }

      string path					                      = GetPath(_type);

			int nIndex							                  = path.LastIndexOf("/");
			if(nIndex >= 0) {
				path						                      = path.Substring(nIndex + 1);
			}
      Singleton<SndMgr>.Instance.StopBgm(path);

      // The current-track record is cleared only when the stopped track is the current one, so
      // stopping another track leaves the record in place.
      if(CURR_BGM == _type) {
        CURR_BGM      = eType.NONE;
        CURR_BGM_NAME = string.Empty;
      }
    }

    public static bool IsPlayingBgm(eType _type) {
      if(_type == eType.NONE) {
        return false;
      }
      return Singleton<SndMgr>.Instance.IsPlayingBgm(GetPath(_type));
    }

    public static void PlayEff(eType _type, bool _loop = false) {
      if(_type == eType.NONE) {
        return;
      }

      // Effects play only when the user's effect setting is on, and they do not loop by default.
      if(User.SAVE_DATA.is_fx) {
        Singleton<SndMgr>.Instance.PlayEff(GetPath(_type), _loop);
      }
    }
    
    public static void StopEff(eType _type) {
      if(_type == eType.NONE) {
        return;
      }

      string path					                      = GetPath(_type);

			int nIndex							                  = path.LastIndexOf("/");
			if(nIndex >= 0) {
				path						                      = path.Substring(nIndex + 1);
			}
      Singleton<SndMgr>.Instance.StopEff(path);
    }
	};
}
