/*
 * The start path: terms agreement, then the title's two routes: level 1 or the menu.
 */
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a fresh data directory and drives the game with Play.Run command
    /// scripts. Splitting the output on "scene " leaves index 0 for any text before the first show,
    /// and each later index holds one show's dump, beginning with its scene name. Both tests read
    /// their route from what the data directory holds.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartAgreesToTheTermsAndGoesThroughLoadingToTheGame()
        {
            string dir = Play.NewDataDir();
            // Clicking button 0 still leaves TermsUse showing; only button 1 leads to Title, and
            // eight seconds later to Game.
            string first = Play.Run(dir, "show", "call TermsUse ClickButton 0", "show", "call TermsUse ClickButton 1", "show", "wait 8", "show");
            string[] shows = first.Split("scene ");
            Assert.StartsWith("TermsUse", shows[1]);
            Assert.Contains("Terms of Use", shows[1]);
            Assert.StartsWith("TermsUse", shows[2]);
            Assert.StartsWith("Title", shows[3]);
            Assert.StartsWith("Game", shows[4]);
            // Level 1 waits for the first shot, its tutorial open.
            Assert.Equal(40, Regex.Matches(shows[4], " #Bubble \\[").Count);
            Assert.Equal(3, Regex.Matches(shows[4], "\\[Image,CircleCollider2D,BubbleRescue\\]").Count);
            Assert.Matches("CatapultBubblePosition .*\\n\\s+CatapultBubble #CatapultBubble .*<bubble_red>", shows[4]);
            Assert.Matches("ExtraBubblePosition .*\\n\\s+ExtraBubble #CatapultBubble .*<bubble_yellow>", shows[4]);
            Assert.Contains("Text_Count [Text] \"15\"", shows[4]);
            Assert.Contains("Text_Rescue [Text] \"x03\"", shows[4]);
            Assert.Contains("object_tutorial(Clone)", shows[4]);
            Assert.DoesNotContain("Exception", first);

            // A second run on the same directory opens at Title, so the agreement was stored
            // there.
            Assert.StartsWith("scene Title", Play.Run(dir, "show"));
        }

        [Fact]
        public void ReturningPlayerGoesToTheMenu()
        {
            string dir = Play.NewDataDir();
            Play.Run(dir, "call TermsUse ClickButton 0", "call TermsUse ClickButton 1");
            Play.InProcess(dir, () =>
            {
                // A saved stage 1 score of 1500 sends the title to Menu instead of Game.
                SOLVITIX.Stage.SetScore(1, 1500);
                SOLVITIX.Stage.Save();
            });
            // At three seconds the title is still up, and 1.5 seconds later the menu has replaced
            // it.
            string output = Play.Run(dir, "wait 3", "show", "wait 1.5", "show");
            string[] shows = output.Split("scene ");
            Assert.StartsWith("Title", shows[1]);
            Assert.StartsWith("Menu", shows[2]);
        }
    }
}
