/*
 * Checks the level select screen and the congratulations screen through the Driver. Each test
 * writes a save, runs the game from the splash screens to the main menu, then presses keys and
 * reads the screen's heading, lines and buttons. Buttons are named Level_R-C, where R is the level
 * index divided by 3 and C is the remainder plus 1. So index 27 is Level_9-1, and the bonus levels
 * 28 to 41 fill Level_9-2 to Level_13-3. The save's highest completed level, cash, bought bonus
 * levels and completion flags decide which buttons are open.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace DalteFen.Tests
{
    public class LevelSelectTests
    {
        /// <summary>
        /// Enter on the main menu's first entry opens the level select. The save has to be written
        /// before StartToMainMenu, so that the game reads it on the way there.
        /// </summary>
        static Game StartToLevelSelect(SaveGameData save)
        {
            Game game = Driver.NewGame();
            Driver.WriteSave(save);
            Driver.StartToMainMenu(game);
            game.Press("Enter");
            return game;
        }

        static IEnumerable<Level_Select_Button> Buttons()
        {
            // Only Level_Select_Button children count; any other controls under the content
            // control are skipped.
            return Driver.Content<GUISelectLevel>().Children.OfType<Level_Select_Button>();
        }

        static Level_Select_Button Button(string name)
        {
            return Buttons().Single(b => b.Name == name);
        }

        static string FocusedLevel()
        {
            // Single fails the test unless exactly one button is focused.
            return Buttons().Single(b => b.Selected).Name;
        }

        static void PressTimes(Game game, string key, int times)
        {
            for (int i = 0; i < times; i++)
                game.Press(key);
        }

        [Fact]
        public void TheLevelSelectShowsTheWorldsTheOpenAndLockedLevelsAndTheCash()
        {
            // Level 27 with completedGame opens every normal level, and 1000 cash is enough for a
            // 300 bonus level.
            Game game = StartToLevelSelect(new SaveGameData { completedGame = true, Level = 27, Cash = 1000 });

            Assert.Equal("GuiSelectLevel", Driver.Heading);
            // 14 worlds of 3 buttons each give the 42 buttons.
            Assert.Equal(42, Driver.Lines.Count(l => l.StartsWith("button: ")));
            for (int world = 0; world < 14; world++)
                Assert.Contains("text: World " + world, Driver.Lines);
            Assert.Single(Driver.Lines, l => l.StartsWith("text: Cash: "));
            Assert.Contains("text: Cash: 1000", Driver.Lines);
            Assert.Equal("data\\images\\Level_Button_Unlocked.png", Button("Level_9-1").Image.Bitmap);
            // Level_9-2 is the first bonus level. With none bought it shows its price, while
            // Level_9-3 and the later bonus levels show no text at all.
            Assert.Equal("data\\images\\Level_Button_locked.png", Button("Level_9-2").Image.Bitmap);
            Assert.Contains("button: Buy: $300", Driver.Lines);
            Assert.Equal("data\\images\\Level_Button_Locked.png", Button("Level_9-3").Image.Bitmap);
            Assert.Equal("", Button("Level_9-3").ButtonText);
            Assert.Equal("", Button("Level_13-3").ButtonText);

            game.Press("Escape");

            Assert.Equal("GuiMainMenu", Driver.Heading);
        }

        [Fact]
        public void EnterOnAnOpenLevelLoadsIt()
        {
            // Level 2 leaves Level_0-2 open. GiveScenes must come before the press that loads the
            // level, since the loader asks for scenes at that moment.
            Game game = StartToLevelSelect(new SaveGameData { Level = 2 });
            Driver.GiveScenes();
            game.Press("Right");
            Assert.Equal("Level_0-2", FocusedLevel());

            game.Press("Pad.A");

            Assert.Equal("data\\levels\\Level_0-2.txscene", Driver.LastScene.File);
            // LevelCounter is the zero-based level index, so the second level is 1.
            Assert.Equal(1, game.LevelCounter);
            Assert.Equal("PlayScreen", Driver.Heading);
            Assert.False(game._inMenu);
        }

        [Fact]
        public void LevelsOpenUpToOnePastTheHighestCompletedAndTheBoughtOnes()
        {
            // Level 5 opens up to index 6, which is Level_2-1. Level_2-2 at index 7 stays locked,
            // and with no bonus level reachable no Buy button shows.
            StartToLevelSelect(new SaveGameData { Level = 5 });
            Assert.Equal("data\\images\\Level_Button_Unlocked.png", Button("Level_2-1").Image.Bitmap);
            Assert.Equal("data\\images\\Level_Button_Locked.png", Button("Level_2-2").Image.Bitmap);
            Assert.DoesNotContain(Driver.Lines, l => l.StartsWith("button: Buy"));

            // The first two bonus levels cost 300 and the rest 400, and the first three are
            // bought. With Level 30, index 30 (Level_10-1) is open and index 31 (Level_10-2)
            // offers itself for 400.
            List<BuyableLevel> bought = Enumerable.Range(0, 14).Select(k => new BuyableLevel { LevelNumber = 28 + k, LevelCost = k < 2 ? 300 : 400, IsBought = k < 3 }).ToList();
            StartToLevelSelect(new SaveGameData { completedGame = true, Level = 30, boughtLevels = bought });
            Assert.Equal("data\\images\\Level_Button_Unlocked.png", Button("Level_10-1").Image.Bitmap);
            Assert.Equal("Buy: $400", Button("Level_10-2").ButtonText);
            Assert.Equal("", Button("Level_10-3").ButtonText);
        }

        [Theory]
        [InlineData(-1, 0, "Level_0-1")]
        [InlineData(5, 0, "Level_2-1")]
        [InlineData(27, 0, "Level_9-2")]
        [InlineData(30, 3, "Level_10-2")]
        [InlineData(41, 14, "Level_13-3")]
        public void TheCursorStopsAtTheLastLevelThatCanBeReached(int highest, int boughtCount, string last)
        {
            List<BuyableLevel> bought = Enumerable.Range(0, 14).Select(k => new BuyableLevel { LevelNumber = 28 + k, LevelCost = 300, IsBought = k < boughtCount }).ToList();
            // completedGame is set exactly when the highest level reaches 27.
            Game game = StartToLevelSelect(new SaveGameData { completedGame = highest >= 27, Level = highest, boughtLevels = bought });

            // 15 Downs and 3 Rights go past the grid, so the cursor stops at the last reachable
            // button: one past the highest completed level, or past the last bought bonus level.
            // For 30 with 3 bought that is index 31, Level_10-2; for 27 with none bought it is the
            // buyable index 28, Level_9-2.
            PressTimes(game, "Down", 15);
            PressTimes(game, "Right", 3);

            Assert.Equal(last, FocusedLevel());
        }

        [Fact]
        public void TheListScrollsARowWhenTheFocusedRowLeavesTheScreenAndBack()
        {
            Game game = StartToLevelSelect(new SaveGameData { Level = 27 });
            float top = Button("Level_0-1").Position.Y;
            // row is the vertical distance between two neighbouring rows of buttons.
            float row = Button("Level_1-1").Position.Y - top;

            PressTimes(game, "Down", 3);
            Assert.Equal(top, Button("Level_0-1").Position.Y);
            // Moving to row 4 scrolls the whole list up by one row, which keeps the focused row's
            // bottom edge within 768.
            game.Press("Down");
            Assert.Equal("Level_4-1", FocusedLevel());
            Assert.Equal(top - row, Button("Level_0-1").Position.Y);
            Assert.True(Button("Level_4-1").Position.Y + Button("Level_4-1").Size.Y <= 768);

            // Back at row 0, the list returns to its first position.
            PressTimes(game, "Up", 4);

            Assert.Equal("Level_0-1", FocusedLevel());
            Assert.Equal(top, Button("Level_0-1").Position.Y);
        }

        [Fact]
        public void BuyingABonusLevelTakesItsCostThenASecondEnterLoadsIt()
        {
            Game game = StartToLevelSelect(new SaveGameData { completedGame = true, Level = 27, Cash = 1000 });
            // 9 Downs and one Right reach Level_9-2, the first bonus level.
            PressTimes(game, "Down", 9);
            game.Press("Right");
            Assert.Equal("Level_9-2", FocusedLevel());

            // On an unbought level, Enter buys it. 1000 - 300 leaves 700, the cash line is redrawn
            // rather than added a second time, and the level select stays on screen.
            game.Press("Enter");

            Assert.Equal(700, GamerClass.Instance.GamerCash);
            Assert.Single(Driver.Lines, l => l.StartsWith("text: Cash: "));
            Assert.Contains("text: Cash: 700", Driver.Lines);
            Assert.Equal("data\\images\\Level_Button_Unlocked.png", Button("Level_9-2").Image.Bitmap);
            Assert.Equal("GuiSelectLevel", Driver.Heading);

            Driver.GiveScenes();
            // Once the level is bought, Enter loads it as LevelCounter 28, and BoughtLevels[0]
            // records the purchase.
            game.Press("Enter");

            Assert.Equal("data\\levels\\Level_9-2.txscene", Driver.LastScene.File);
            Assert.Equal(28, game.LevelCounter);
            Assert.True(GamerClass.Instance.BoughtLevels[0].IsBought);
        }

        [Theory]
        [InlineData(300, 0, true)]
        [InlineData(299, 299, false)]
        public void ABonusLevelIsBoughtOnlyWithEnoughCash(int cash, int cashAfter, bool bought)
        {
            Game game = StartToLevelSelect(new SaveGameData { completedGame = true, Level = 27, Cash = cash });
            PressTimes(game, "Down", 9);
            game.Press("Right");

            game.Press("Enter");

            Assert.Equal(cashAfter, GamerClass.Instance.GamerCash);
            Assert.Contains("text: Cash: " + cashAfter, Driver.Lines);
            Assert.Equal(bought, Button("Level_9-2").Image.Bitmap.EndsWith("Unlocked.png"));

            game.Press("Escape");
            Assert.Equal("GuiMainMenu", Driver.Heading);
            // The purchase outlives leaving the screen, because it is kept on GamerClass.
            Assert.Equal(bought, GamerClass.Instance.BoughtLevels[0].IsBought);
        }

        [Fact]
        public void YourTimeShowsTheTotalTimeAndDeathsUntilEnter()
        {
            Game game = Driver.NewGame();
            // 3725450 read as milliseconds is 1 h 2 min 5 s 450 ms, which is shown as
            // 01:02:05:450. Four Downs from the top of the main menu reach the entry that opens
            // this screen.
            Driver.WriteSave(new SaveGameData { completedBonus = true, totalTime = 3725450, totalDeaths = 1 });
            Driver.StartToMainMenu(game);
            PressTimes(game, "Down", 4);

            game.Press("Enter");
            // Ten frames give the screen time to appear before its lines are read.
            game.Frames(10);

            Assert.Equal("Congratulations Screen", Driver.Heading);
            Assert.Contains("text: in: 01:02:05:450", Driver.Lines);
            Assert.Contains("text: and you did extremely well!", Driver.Lines);
            // A single death uses the singular "time".
            Assert.Contains("text: You only died 1 time!", Driver.Lines);

            game.Press("Enter");

            Assert.Equal("GuiMainMenu", Driver.Heading);
        }

        /// <summary>
        /// Each death count picks a pair of lines. 49 and 50 land in different tiers, so one
        /// boundary falls between them, and 0 gets its own no-death wording.
        /// </summary>
        [Theory]
        [InlineData(0, "and an ungodly performance", "with not even a single death!")]
        [InlineData(49, "and you did extremely well!", "You only died 49 times!")]
        [InlineData(50, "and you did pretty well!", "You only died 50 times!")]
        [InlineData(100, "and you didn't do too badly!", "You only died 100 times!")]
        [InlineData(200, "and you died 200 times.", "Thats not bad!")]
        [InlineData(400, "and you died 400 times.", "Points for not giving up!")]
        public void TheDeathCountPicksTheCongratulationsTier(int deaths, string first, string second)
        {
            Game game = Driver.NewGame();
            game.Deaths = deaths;

            // The screen is built directly after Deaths is set on a new game, so no menu
            // navigation is needed.
            List<string> texts = new CongratulationsScreen().Children.OfType<GarageGames.Torque.GUI.GUIText>().Select(t => t.Text).ToList();

            Assert.Contains(first, texts);
            Assert.Contains(second, texts);
        }
    }
}
