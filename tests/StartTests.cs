/*
 * Tests that drive the game without a window through the Driver helper, running frames and reading
 * each screen's heading and rendered lines as text. They follow the start flow: the splash
 * screens, the blinking title, signing in with Start, loading the save into the main menu, moving
 * through the menu and its sub-screens, exiting, and the crash screen. Every test builds its own
 * game with Driver.NewGame or Driver.StartToMainMenu. A save only takes effect if Driver.WriteSave
 * runs before StartToMainMenu(game). Input is queued with InputDevice.Press and then frames are
 * run, or sent through the Press helper on a game.
 */
using System;
using System.Linq;
using GarageGames.Torque.GameUtil;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace DalteFen.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Gets the label of the focused button, whose line is marked with "&gt; " after "button:
        /// ". For example, "button: &gt; Credits" gives "Credits". Single throws if no button or
        /// more than one button is marked, so every call also checks that exactly one button has
        /// focus.
        /// </summary>
        static string Focused()
        {
            return Driver.Lines.Single(l => l.StartsWith("button: > ")).Substring("button: > ".Length);
        }

        [Fact]
        public void TheGameStartsOnTheFirstSplash()
        {
            Game game = Driver.NewGame();

            // One frame is enough to show the first splash.
            game.RunOneFrame();

            Assert.Equal("SplashScreen", Driver.Heading);
            Assert.Contains("image: data/images/SplashGG.png", Driver.Lines);
        }

        [Fact]
        public void TheSplashesLeadToTheBlinkingTitleWithTheMenuTheme()
        {
            Game game = Driver.NewGame();

            // Each splash lasts Driver.SplashFrames frames, so one span moves to the second splash
            // and a second span reaches the title.
            game.Frames(Driver.SplashFrames);
            Assert.Equal("GuiSplashScreen", Driver.Heading);
            Assert.Contains("image: data/images/splash.png", Driver.Lines);

            game.Frames(Driver.SplashFrames);
            Assert.Equal("TitleScreen", Driver.Heading);
            Assert.Contains("image: data/images/Ixbebex_Title.png", Driver.Lines);
            Assert.Equal("Menu_Theme", game.Music.Name);
            Assert.False(game.Music.IsStopped);
            // Records whether the prompt is visible now, so the test can check that its visibility
            // has flipped 52 frames later.
            bool shown = Driver.Lines.Contains("text: Press start");
            game.Frames(52);
            Assert.NotEqual(shown, Driver.Lines.Contains("text: Press start"));
        }

        [Fact]
        public void TheTitleWaitsForStartAndSignsInBeforeItLoads()
        {
            Game game = Driver.NewGame();
            // Runs 300 frames past both splashes to show that the title stays put until Start is
            // pressed.
            game.Frames(2 * Driver.SplashFrames + 300);
            Assert.Equal("TitleScreen", Driver.Heading);
            Assert.True(game.NeedsPlayer);
            Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);

            // Start signs in the local user as player one, with Environment.UserName as the
            // gamertag. The heading stays on the title for that frame.
            Microsoft.Xna.Framework.Input.InputDevice.Press("Pad.Start");
            game.RunOneFrame();

            Assert.False(game.NeedsPlayer);
            Assert.Equal(PlayerIndex.One, game.CurrentPlayer);
            Assert.Equal(Environment.UserName, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
            Assert.Equal("TitleScreen", Driver.Heading);

            // The main menu loads only on the frame after sign-in.
            game.RunOneFrame();

            Assert.Equal("GuiMainMenu", Driver.Heading);
        }

        [Fact]
        public void StartLoadsTheSignedInGamersSaveIntoTheMainMenu()
        {
            Game game = Driver.NewGame();
            // Written before the start so that loading picks it up. Level 5 becomes
            // highestLevelCompleted, and completedBonus adds the "Your time" button.
            Driver.WriteSave(new SaveGameData { Level = 5, Cash = 120, completedBonus = true, totalDeaths = 3 });

            Driver.StartToMainMenu(game);

            Assert.Equal("GuiMainMenu", Driver.Heading);
            Assert.Equal(5, game.highestLevelCompleted);
            Assert.Equal(120, GamerClass.Instance.GamerCash);
            Assert.Equal(3, game.Deaths);
            Assert.Contains("button: Your time", Driver.Lines);
        }

        [Fact]
        public void AFirstRunWithNothingSavedReachesTheMainMenu()
        {
            Game game = Driver.StartToMainMenu();

            Assert.Equal("GuiMainMenu", Driver.Heading);
            Assert.Equal("Select Level", Focused());
            // -1 stands for no level completed when nothing is saved.
            Assert.Equal(-1, game.highestLevelCompleted);
            Assert.DoesNotContain("button: Your time", Driver.Lines);
        }

        [Fact]
        public void KeysDPadAndStickMoveTheMainMenuFocus()
        {
            Game game = Driver.StartToMainMenu();

            // Without the bonus, the menu order is Select Level, Credits, How to Play, Exit Game.
            // Keys, D-pad and left stick all move the focus.
            game.Press("Down");
            Assert.Equal("Credits", Focused());
            game.Press("Pad.DPadDown");
            Assert.Equal("How to Play", Focused());
            game.Press("Pad.LeftThumbstickDown");
            Assert.Equal("Exit Game", Focused());
            game.Press("Pad.LeftThumbstickUp");
            game.Press("Pad.DPadUp");
            game.Press("Up");
            Assert.Equal("Select Level", Focused());
            game.Press("Pad.A");
            Assert.Equal("GuiSelectLevel", Driver.Heading);
        }

        [Fact]
        public void TheMainMenuFocusStopsAtItsEndsAndSkipsYourTimeUntilTheBonusIsDone()
        {
            Game game = Driver.StartToMainMenu();
            // Up at the top leaves the focus where it is. Five Downs over four items stop at Exit
            // Game.
            game.Press("Up");
            Assert.Equal("Select Level", Focused());
            for (int i = 0; i < 5; i++)
                game.Press("Down");
            Assert.Equal("Exit Game", Focused());

            // With the bonus done, "Your time" is a fifth item below Exit Game.
            game = Driver.NewGame();
            Driver.WriteSave(new SaveGameData { completedBonus = true });
            Driver.StartToMainMenu(game);
            for (int i = 0; i < 5; i++)
                game.Press("Down");
            Assert.Equal("Your time", Focused());
        }

        [Fact]
        public void AKeyHeldAcrossFramesActsOnce()
        {
            Game game = Driver.StartToMainMenu();

            // A key pressed twice and held over three frames moves the focus only one step.
            Microsoft.Xna.Framework.Input.InputDevice.Press("Down");
            Microsoft.Xna.Framework.Input.InputDevice.Press("Down");
            game.Frames(3);

            Assert.Equal("Credits", Focused());
        }

        [Fact]
        public void HowToPlayShowsTheControlsUntilEnterGoesBack()
        {
            Game game = Driver.StartToMainMenu();
            game.Press("Down");
            game.Press("Down");

            game.Press("Enter");
            game.Frames(30);

            Assert.Equal("GUIControls", Driver.Heading);
            Assert.Contains("image: data/images/controls.png", Driver.Lines);

            game.Press("Enter");

            Assert.Equal("GuiMainMenu", Driver.Heading);
            // Coming back from the controls screen resets the focus to the first item.
            Assert.Equal("Select Level", Focused());
        }

        [Fact]
        public void ExitGameEndsTheProgram()
        {
            Game game = Driver.StartToMainMenu();
            for (int i = 0; i < 3; i++)
                game.Press("Down");
            Assert.False(game.IsExiting);

            game.Press("Enter");

            Assert.True(game.IsExiting);
        }

        [Fact]
        public void ACrashShowsTheCrashLogUntilBackOnPadOne()
        {
            Game game = Driver.StartToMainMenu();
            // The first Enter opens level select. The second Enter tries to load the first level's
            // scene, and that throws with the scene path in the message.
            game.Press("Enter");
            Exception exception = Assert.ThrowsAny<Exception>(() => game.Press("Enter"));
            Assert.Contains("data\\levels\\Level_0-1.txscene", exception.Message);

            // The crash screen is built from the caught exception, and one frame renders its log.
            CrashDebugGame crash = new CrashDebugGame(exception);
            crash.RunOneFrame();

            Assert.Equal("CrashDebugGame", Driver.Heading);
            Assert.Contains("**** CRASH LOG ****", Driver.Lines);
            Assert.Contains("Exception: " + exception.Message, Driver.Lines);
            Assert.Contains(Driver.Lines, l => l.StartsWith("Stack Trace:\n"));
            // Back on the keyboard does not exit. Only Back on gamepad one does.
            crash.Press("Back");
            Assert.False(crash.IsExiting);
            crash.Press("Pad.Back");
            Assert.True(crash.IsExiting);
        }
    }
}
