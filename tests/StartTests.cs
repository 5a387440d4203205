using Xunit;

namespace DalteFen.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameStartsOnTheFirstSplash()
        {
            Game game = Driver.NewGame();

            game.RunOneFrame();

            Assert.Equal("SplashScreen", Driver.Heading);
            Assert.Contains("image: data/images/SplashGG.png", Driver.Lines);
        }
    }
}
