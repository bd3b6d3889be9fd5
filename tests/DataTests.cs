/*
 * The rules the start path rests on: tables read by their header names, a missing table, and the
 * saves of User, Item and Stage kept in PlayerPrefs.
 */
using SOLVITIX;
using Xunit;

namespace Tests
{
    public class DataTests
    {
        /// <summary>
        /// Fields are matched to header cells by name, so the columns may come in any order, and a
        /// header with no field of its name, UNKNOWN here, is expected to be passed over.
        /// </summary>
        public struct Row
        {
            public int ID;
            public string NAME;
            public bool ON;
        }

        [Fact]
        public void TableIsReadByItsHeaderNames()
        {
            // Only two rows are expected, so the line of lowercase names is not read as data. The
            // quoted cell keeps its comma and each doubled quote becomes one, and the blank ID
            // reads as 0.
            string text = "NAME,UNKNOWN,ID,ON\nname,?,id,on\n\"a, \"\"b\"\"\",x,7,1\nc,,,0\n";
            var rows = CSVReader.MakeList<Row>(text, 1);
            Assert.Equal(2, rows.Count);
            Assert.Equal("a, \"b\"", rows[0].NAME);
            Assert.Equal(7, rows[0].ID);
            Assert.True(rows[0].ON);
            Assert.Equal(0, rows[1].ID);
            Assert.False(rows[1].ON);
        }

        [Fact]
        public void MissingTableGivesNoRows()
        {
            // A missing table reads as an empty string, that string gives no rows, and book 250 is
            // expected to come back with a zero IAP_QTY.
            Assert.Equal(string.Empty, DataMgr.FileLoad("no_such_table.csv"));
            Assert.Empty(CSVReader.MakeList<Row>(string.Empty, 1));
            Assert.Equal(0, IAP.GetBook(250).IAP_QTY);
        }

        [Fact]
        public void SavesOfUserItemAndStageComeBackFromPlayerPrefs()
        {
            Play.InProcess(Play.NewDataDir(), () =>
            {
                User.GOLD = 1234;
                User.Save();
                Item.SetCnt(Item.eItem.ITEM2, 3);
                Item.Save();
                // Stage 2 gets 900 and then the lower 500, and 900 is what Load must bring back,
                // after the in-memory values below are wiped.
                Stage.SAVE_DATA.save_score = new int[500];
                Stage.SetScore(2, 900);
                Stage.SetScore(2, 500);
                Stage.Save();

                User.GOLD = 0;
                Item.SAVE_DATA.save_cnt = new int[3];
                Stage.SAVE_DATA.save_score = new int[500];
                User.Load();
                Item.Load();
                Stage.Load();

                Assert.Equal(1234, User.GOLD);
                Assert.Equal(3, Item.GetCnt(Item.eItem.ITEM2));
                Assert.Equal(900, Stage.GetScore(2));
            });
        }
    }
}
