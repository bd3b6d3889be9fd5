/*
 * Loads the tutorial table once and finds the tutorial entry tied to a given stage and move.
 */
using System.Collections.Generic;

namespace SOLVITIX {
	public class Tutorial {
    private const string FILE_NAME		=	"tutorial_data.csv";

    private static List<Book> mBooks = new List<Book>();

    public struct Book {
      public byte                     TUTORIAL_ID;
      public int                      STAGE_NUM;
      public int                      MOVE_NUM;
      public int                      XML_ID;
    }

    static Tutorial() {
      GetBooks();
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

    /// <summary>
    /// Only forces the table to load, which the static constructor already does on first use of the
    /// class.
    /// </summary>
    public static void Init() {
      GetBooks();
    }

    public static int GetTutorialXMLID(int _nStageNum, int _nMoveNum) {
      List<Book> booklist = GetBooks();
      // Searches linearly for the first row matching both stage and move, and returns 0 when none
      // matches.
      for(int i = 0 ; i < booklist.Count ; ++i) {
        if(booklist[i].STAGE_NUM == _nStageNum) {
          if(booklist[i].MOVE_NUM == _nMoveNum) {
            return booklist[i].XML_ID;
          }
        }
      }

      return 0;
    }
	};
}
