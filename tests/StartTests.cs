/*
 * The start path: terms agreement, then the title's two routes.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartAgreesToTheTermsAndGoesThroughLoadingToTheGame()
        {
            string dir = Play.NewDataDir();
            string first = Play.Run(dir, "show", "call TermsUse ClickButton 0", "show", "call TermsUse ClickButton 1", "show", "wait 6", "show");
            string[] shows = first.Split("scene ");
            Assert.StartsWith("TermsUse", shows[1]);
            Assert.Contains("Terms of Use", shows[1]);
            Assert.StartsWith("TermsUse", shows[2]);
            Assert.StartsWith("Title", shows[3]);
            Assert.StartsWith("Game", shows[4]);

            Assert.StartsWith("scene Title", Play.Run(dir, "show"));
        }

        [Fact]
        public void ReturningPlayerGoesToTheMenu()
        {
            string dir = Play.NewDataDir();
            Play.Run(dir, "call TermsUse ClickButton 0", "call TermsUse ClickButton 1");
            Play.InProcess(dir, () =>
            {
                SOLVITIX.Stage.SetScore(1, 1500);
                SOLVITIX.Stage.Save();
            });
            string output = Play.Run(dir, "wait 3", "show", "wait 1.5", "show");
            string[] shows = output.Split("scene ");
            Assert.StartsWith("Title", shows[1]);
            Assert.StartsWith("Menu", shows[2]);
        }
    }
}
