/*
 * The game scene: a test level loads and waits for the first shot; and the level files it reads.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameSceneTests
    {
        [Fact]
        public void TestModeLoadsTheTestLevelThroughTheScene()
        {
            Play.InGame(23, host =>
            {
                // Test level 23 as loaded: 38 bubbles, 5 ink objects, and both catapult bubbles
                // already set.
                Assert.Equal(38, GameObject.FindGameObjectsWithTag("Bubble").Length);
                Assert.Equal(5, Object.FindObjectsOfType<BubbleInk>().Length);
                Assert.NotNull(Catapult.Instance.GetCatapultBubble());
                Assert.NotNull(Catapult.Instance.GetCatapultExtraBubble());
                // Show(null) dumps the whole scene as lines of name, bracketed components and
                // quoted text. The counter reads 20, the stage label reads 23, and no tutorial
                // object exists.
                string show = host.Show(null);
                Assert.Contains("Text_Count [Text] \"20\"", show);
                Assert.Contains("Text_Stage [Text] \"23\"", show);
                Assert.DoesNotContain("object_tutorial", show);
            });
        }

        [Fact]
        public void LevelFileGivesSizeMovesSkillsStartersAndCells()
        {
            // SIZE 2 gives two rows of 11 numbers, 22 cells. The slash lists follow SkillColor
            // order, so Blue takes the fourth gage value, 9, and STARTER gives the first two
            // bubbles.
            LevelData.ProcessLevelDataFromString("BG 2\nSIZE 2\nCOUNT 12\nSKILLS 1/0/0/1\nGAGE 5/0/0/9\nSTARTER 3/-1\n"
                + " 0  1 11 21 25 30 31 34 35 36 39\n50 60 70 80 90 -1 -1 -1 -1 -1 -1\n");
            Assert.Equal(2, LevelData.GetMaxRow());
            Assert.Equal(12, LevelData.GetLimitCount());
            Assert.True(LevelData.GetSkill(SkillManager.SkillColor.Red));
            Assert.False(LevelData.GetSkill(SkillManager.SkillColor.Yellow));
            Assert.Equal(9, LevelData.GetSkillGage(SkillManager.SkillColor.Blue));
            Assert.Equal(3, LevelData.GetBubbleFirst());
            Assert.Equal(-1, LevelData.GetBubbleSecond());
            int[] map = LevelData.GetMapData();
            Assert.Equal(22, map.Length);
            Assert.Equal(39, map[10]);
            Assert.Equal(90, map[15]);
            Assert.Equal(-1, map[21]);

            // LoadLevel reads the game's own level files: level 1 has a limit of 15, level 14 with
            // the second argument true has 20, and 9999 gives false.
            Assert.True(LevelData.LoadLevel(1));
            Assert.Equal(15, LevelData.GetLimitCount());
            Assert.True(LevelData.LoadLevel(14, true));
            Assert.Equal(20, LevelData.GetLimitCount());
            Assert.False(LevelData.LoadLevel(9999, true));
        }
    }
}
