/*
 * The game scene: a level loads and waits for the first shot, as a first-time player and in test
 * mode; the state machine the game runs on; and the level files it reads.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using FiniteStateMachine.StateMachine;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameSceneTests
    {
        [Fact]
        public void FirstPlayLoadsLevelOneAndWaitsForTheFirstShot()
        {
            string output = Play.Run(Play.NewDataDir(), "call TermsUse ClickButton 0", "call TermsUse ClickButton 1", "wait 8", "show");
            string show = output.Split("scene ")[1];
            Assert.StartsWith("Game", show);
            Assert.Equal(40, Regex.Matches(show, " #Bubble \\[").Count);
            Assert.Equal(3, Regex.Matches(show, "\\[Image,CircleCollider2D,BubbleRescue\\]").Count);
            Assert.Matches("CatapultBubblePosition .*\\n\\s+CatapultBubble #CatapultBubble .*<bubble_red>", show);
            Assert.Matches("ExtraBubblePosition .*\\n\\s+ExtraBubble #CatapultBubble .*<bubble_yellow>", show);
            Assert.Contains("Text_Count [Text] \"15\"", show);
            Assert.Contains("Text_Score [Text] \"0\"", show);
            Assert.Contains("Text_Rescue [Text] \"x03\"", show);
            // Ready opens level 1's tutorial.
            Assert.Contains("object_tutorial(Clone)", show);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TestModeLoadsTheTestLevelThroughTheScene()
        {
            Play.InGame(23, host =>
            {
                Assert.Equal(38, GameObject.FindGameObjectsWithTag("Bubble").Length);
                Assert.Equal(5, Object.FindObjectsOfType<BubbleInk>().Length);
                Assert.NotNull(Catapult.Instance.GetCatapultBubble());
                Assert.NotNull(Catapult.Instance.GetCatapultExtraBubble());
                string show = host.Show(null);
                Assert.Contains("Text_Count [Text] \"20\"", show);
                Assert.Contains("Text_Stage [Text] \"23\"", show);
                Assert.DoesNotContain("object_tutorial", show);
            });
        }

        public enum Step { One, Two, Three }

        public class Walker : MonoBehaviour
        {
            public readonly List<string> Calls = new List<string>();
            public StateMachine<Step> Fsm;

            private void Awake() { Fsm = StateMachine<Step>.Initialize(this, Step.One); }
            private void One_Enter() { Calls.Add("One_Enter"); }
            private void One_Update() { Calls.Add("One_Update"); Fsm.ChangeState(Step.Two); }
            private void One_Exit() { Calls.Add("One_Exit"); }
            private void Two_Enter() { Calls.Add("Two_Enter"); }
            private void Three_Update() { Calls.Add("Three_Update"); }
        }

        [Fact]
        public void StateMachineEntersExitsAndUpdatesStatesByMethodName()
        {
            GameObject go = new GameObject("Walker");
            Walker walker = go.AddComponent<Walker>();
            Assert.Equal(new[] { "One_Enter" }, walker.Calls);

            PlayerLoop.Frame();
            PlayerLoop.Frame();
            Assert.Equal(new[] { "One_Enter", "One_Update", "One_Exit", "Two_Enter" }, walker.Calls);

            walker.Fsm.ChangeState(Step.Three);
            PlayerLoop.Frame();
            Assert.Equal("Three_Update", walker.Calls[walker.Calls.Count - 1]);
            Assert.Equal(5, walker.Calls.Count);
            Object.DestroyImmediate(go);
        }

        [Fact]
        public void LevelFileGivesSizeMovesSkillsStartersAndCells()
        {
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

            Assert.True(LevelData.LoadLevel(1));
            Assert.Equal(15, LevelData.GetLimitCount());
            Assert.True(LevelData.LoadLevel(14, true));
            Assert.Equal(20, LevelData.GetLimitCount());
            Assert.False(LevelData.LoadLevel(9999, true));
        }
    }
}
