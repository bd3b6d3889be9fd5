/*
 * Loads the skill table once and resolves skill names and descriptions through TextData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX {
	public class Skill {
    private const string FILE_NAME	= "skill_data.csv";

		private static List<Book> mBooks = new List<Book>();

    public struct Book {
      public byte				ID;
      public int				NAME_TXT_ID;
      public int				DESC_TXT_ID;
			public int				NEED_GOLD;
    }

    static Skill() {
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
      // Lookup is by row position, not by the ID field, so id 3 reads the third row. Past the end,
      // the default Book has text IDs of 0, which TextData.GetText turns into an empty string.
      int nIndex	= _id - 1;

      List<Book> booklist = GetBooks();
      if(nIndex < booklist.Count) {
        return booklist[nIndex];
      }

      return (new Book());
    }

    public static string GetName(int _id) {
      return TextData.GetText(GetBook(_id).NAME_TXT_ID);
    }

    public static string GetDescription(int _id) {
      return TextData.GetText(GetBook(_id).DESC_TXT_ID);
    }
	};
}
