/*
 * Plays levels through the Driver: each test starts a game from a written save, picks a level from
 * the level select with scenes supplied by GiveScenes, then drives pickups, deaths, pause menu
 * choices and frames. Each test then checks the loaded scene, LevelCounter, progress, cash, sound
 * and the save file. A level is finished by entering the required pickup and the golden egg, then
 * waiting out 3 s of frames. A game over is forced by setting Lives to 1 and calling Kill. Bonus
 * levels are numbered 28 to 41, and Credits is played as level 27.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.GUI;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace DalteFen.Tests
{
    public class LevelTests
    {
        static PlayerDragonActorComponent HeldPlayer(Game game)
        {
            // Reads the game's private field by reflection to get the dragon component the game
            // holds.
            return (PlayerDragonActorComponent)typeof(Game).GetField("_Ixbebex", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        static List<BuyableLevel> Bought(int count)
        {
            // All 14 bonus levels, 28 to 41, each costing 300, with the first count of them marked
            // bought.
            return Enumerable.Range(0, 14).Select(k => new BuyableLevel { LevelNumber = 28 + k, LevelCost = 300, IsBought = k < count }).ToList();
        }

        static bool Paused()
        {
            // The game counts as paused while the pause menu's GUI is among the canvas dialogs.
            return GUICanvas.Instance.Dialogs.Contains(PauseMenu.Instance.GUI);
        }

        /// <summary>
        /// A new game at the main menu, with level 26 done, given scenes, in the Credits.
        /// </summary>
        static Game StartCredits()
        {
            Game game = Driver.NewGame();
            Driver.WriteSave(new SaveGameData { Level = 26 });
            Driver.StartToMainMenu(game);
            Driver.GiveScenes();
            // With Level 26 saved, Down then Enter picks the main menu's second entry, which
            // starts Credits.
            game.Press("Down");
            game.Press("Enter");
            return game;
        }

        [Fact]
        public void EnteringALevelShowsItsViewAndHudPlaysATrackRegistersTheDragonAndSaves()
        {
            // Index 0 with an empty save loads the first level.
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;

            Assert.Equal("data\\levels\\Level_0-1.txscene", scene.File);
            Assert.Equal("PlayScreen", Driver.Heading);
            Assert.Same(scene.Camera, Driver.Content<GUISceneview>().Camera);
            Assert.Contains(GUI_HUD.Instance.GUI, GUICanvas.Instance.Dialogs);
            // Level music is one of the tracks BGM_2 to BGM_7, and the menu theme has been
            // stopped.
            Assert.Matches("^BGM_[2-7]$", game.Music.Name);
            Assert.True(SoundManager.Instance.Played.Single(c => c.Name == "Menu_Theme").IsStopped);
            Assert.True(scene.Player.IsPossessed);
            Assert.Same(scene.Player, HeldPlayer(game));
            // The HUD shows 5, the starting lives; one death leaves 4 in the next level, as the
            // in-order test shows.
            Assert.Contains("text: 5", Driver.Lines);
            // Entering a level has already saved the player's name into the file named after the
            // user.
            Assert.Contains("<PlayerName>" + Environment.UserName + "</PlayerName>", File.ReadAllText(Driver.SaveFile(Environment.UserName)));

            float x = scene.Dragon.Position.X;
            game.Press("Right");
            Assert.True(scene.Dragon.Position.X > x);

            // With no signed-in gamer, the save still goes to the user's file, and it holds Level
            // 0 for the finished first level.
            Gamer.SignedInGamers[PlayerIndex.One] = null;
            game.FinishLevel();
            Assert.Equal("data\\levels\\Level_0-2.txscene", Driver.LastScene.File);
            Assert.Contains("<Level>0</Level>", File.ReadAllText(Driver.SaveFile(Environment.UserName)));
        }

        [Fact]
        public void CreditsFromTheMainMenuPlaysTheCreditsSceneAsLevel27()
        {
            Game game = StartCredits();

            Assert.Equal("data\\levels\\Credits.txscene", Driver.LastScene.File);
            // Credits runs as LevelCounter 27 and outside the menus.
            Assert.Equal(27, game.LevelCounter);
            Assert.False(game._inMenu);

            // Finishing Credits marks the game completed, sets progress to 27 and returns to the
            // level select.
            game.FinishLevel();

            Assert.True(GamerClass.Instance.CompletedGame);
            Assert.Equal(27, game.highestLevelCompleted);
            Assert.Equal("GuiSelectLevel", Driver.Heading);
        }

        [Fact]
        public void EnterInPlayPausesAndResumeGivesControlBack()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;

            // Enter during play opens the pause menu. The HUD is removed and the dragon is no
            // longer possessed, so Right leaves its X unchanged.
            game.Press("Enter");

            Assert.True(Paused());
            Assert.DoesNotContain(GUI_HUD.Instance.GUI, GUICanvas.Instance.Dialogs);
            // The "> " prefix marks the focused menu item.
            Assert.Contains("button: > Resume", Driver.Lines);
            Assert.False(scene.Player.IsPossessed);
            float x = scene.Dragon.Position.X;
            game.Press("Right");
            Assert.Equal(x, scene.Dragon.Position.X);
            game.Press("Down");
            Assert.Contains("button: > Restart Level", Driver.Lines);
            game.Press("Up");

            // Resume brings back both the HUD and control, so Right moves the dragon again.
            game.Press("Enter");

            Assert.False(Paused());
            Assert.Contains(GUI_HUD.Instance.GUI, GUICanvas.Instance.Dialogs);
            Assert.True(scene.Player.IsPossessed);
            game.Press("Right");
            Assert.True(scene.Dragon.Position.X > x);
        }

        [Fact]
        public void RestartLevelReloadsTheSameLevelAndDropsItsCash()
        {
            // Index 2 is Level_0-3. The 40-cash pickup goes into TempCash, kept apart from the
            // saved 100.
            Game game = Driver.StartLevel(new SaveGameData { Level = 3, Cash = 100 }, 2);
            Driver.LastScene.Enter(Driver.LastScene.Cash);
            Assert.Equal(40, GamerClass.Instance.TempCash);
            game.Press("Pad.Start");
            // Pad buttons work as well: Start pauses, DPadDown moves to the restart item, and A
            // picks it.
            game.Press("Pad.DPadDown");

            game.Press("Pad.A");

            // The reload is a second scene built from the same file, with LevelCounter unchanged.
            // TempCash is cleared, so the HUD shows only the saved 100.
            Assert.Equal(2, Driver.Scenes.Count);
            Assert.Equal("data\\levels\\Level_0-3.txscene", Driver.LastScene.File);
            Assert.Equal(2, game.LevelCounter);
            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.Equal(100, GUI_HUD.Instance.Cash);
            Assert.False(Paused());
            // Pausing still works in the reloaded level.
            game.Press("Enter");
            Assert.True(Paused());

            // Restarting Credits reloads Credits and gives control back to the dragon. NewGame
            // cleared the scene list, so the count is 2 again.
            game = StartCredits();
            game.Press("Enter");
            game.Press("Down");
            game.Press("Enter");
            Assert.Equal(2, Driver.Scenes.Count);
            Assert.Equal("data\\levels\\Credits.txscene", Driver.LastScene.File);
            Assert.True(Driver.LastScene.Player.IsPossessed);
        }

        [Fact]
        public void MainMenuFromPauseGoesToTheMenuAndDropsTheLevelsCash()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Driver.LastScene.Enter(Driver.LastScene.Cash);
            game.Press("Enter");
            game.Press("Down");
            game.Press("Down");

            // The item two Downs below Resume goes to the level select, drops TempCash and
            // restarts the menu theme.
            game.Press("Enter");

            Assert.Equal("GuiSelectLevel", Driver.Heading);
            Assert.True(game._inMenu);
            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.Equal("Menu_Theme", game.Music.Name);
            Assert.False(game.Music.IsStopped);
        }

        [Fact]
        public void ExitGameFromPauseEndsTheProgram()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            game.Press("Enter");
            for (int i = 0; i < 3; i++)
                game.Press("Down");

            // The item three Downs below Resume ends the program.
            game.Press("Enter");

            Assert.True(game.IsExiting);
        }

        [Fact]
        public void PauseIsIgnoredInMenusOnACompletedLevelAndOnGameOver()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            game.Press("Enter");
            game.Press("Down");
            game.Press("Down");
            game.Press("Enter");
            // Back at the main menu, Pad.Start doesn't pause.
            game.Press("Escape");
            Assert.Equal("GuiMainMenu", Driver.Heading);
            game.Press("Pad.Start");
            Assert.False(Paused());

            game = Driver.StartLevel(new SaveGameData(), 0);
            // After both pickups the level is finished and waiting, so Enter doesn't pause.
            Driver.LastScene.Enter(Driver.LastScene.Required);
            Driver.LastScene.Enter(Driver.LastScene.Egg);
            game.Press("Enter");
            Assert.False(Paused());

            game = Driver.StartLevel(new SaveGameData(), 0);
            // One life plus a Kill makes a game over, during which Enter doesn't pause either.
            Driver.LastScene.Player.Lives = 1;
            Driver.LastScene.Player.Kill(null);
            game.Press("Enter");
            Assert.False(Paused());
        }

        [Fact]
        public void FinishingLevelsInOrderRaisesProgressCarriesLivesLoadsTheNextAndSaves()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            // A death with lives to spare costs one life; the 2 frames let the game handle it
            // before the finish.
            Driver.LastScene.Player.Kill(null);
            game.Frames(2);

            game.FinishLevel();

            // Finishing the first level makes highestLevelCompleted 0, and the lives carry over as
            // 4 instead of resetting.
            Assert.Equal(0, game.highestLevelCompleted);
            Assert.Equal(1, game.LevelCounter);
            Assert.Equal("data\\levels\\Level_0-2.txscene", Driver.LastScene.File);
            Assert.Equal(4, Driver.LastScene.Player.Lives);
            Assert.Contains("<Level>0</Level>", File.ReadAllText(Driver.SaveFile(Environment.UserName)));
            game.Press("Enter");
            Assert.True(Paused());
        }

        [Fact]
        public void ReplayingAnEarlierLevelChangesNoProgress()
        {
            // With Level 5 saved, finishing index 2 leaves progress at 5 and still loads index 3,
            // Level_1-1.
            Game game = Driver.StartLevel(new SaveGameData { Level = 5 }, 2);

            game.FinishLevel();

            Assert.Equal(5, game.highestLevelCompleted);
            Assert.Equal("data\\levels\\Level_1-1.txscene", Driver.LastScene.File);
        }

        [Fact]
        public void TheNextLevelWaitsThreeSecondsWithTheActionAnimation()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;
            scene.Enter(scene.Required);
            scene.Enter(scene.Egg);

            // At 3*60 - 5 frames the scene hasn't changed and the dragon is playing "action". 7
            // more frames, 3*60 + 2 in all as FinishLevel uses, load the next level.
            game.Frames(3 * 60 - 5);

            Assert.Same(scene, Driver.LastScene);
            Assert.Equal("action", FSM.Instance.States[scene.Player.AnimationManager]);

            game.Frames(7);

            Assert.NotSame(scene, Driver.LastScene);
        }

        [Fact]
        public void ABoughtLevelGoesOnToTheNextBoughtOneElseToTheMenu()
        {
            // With two bonus levels bought, index 28 goes on to the bought index 29, Level_9-3.
            // After 29, level 30 isn't bought, so the game records 29 and returns to the level
            // select.
            Game game = Driver.StartLevel(new SaveGameData { completedGame = true, Level = 27, boughtLevels = Bought(2) }, 28);

            game.FinishLevel();

            Assert.Equal("data\\levels\\Level_9-3.txscene", Driver.LastScene.File);
            Assert.Equal(29, game.LevelCounter);

            game.FinishLevel();

            Assert.Equal(29, game.highestLevelCompleted);
            Assert.Equal("GuiSelectLevel", Driver.Heading);
        }

        [Fact]
        public void TheLastBonusLevelShowsTheCongratulationsScreen()
        {
            // Index 41, Level_13-3, is the last bonus level. Finishing it shows the
            // congratulations screen, sets and saves completedBonus, and plays the victory sound
            // last.
            Game game = Driver.StartLevel(new SaveGameData { completedGame = true, Level = 40, boughtLevels = Bought(14) }, 41);
            Assert.Equal("data\\levels\\Level_13-3.txscene", Driver.LastScene.File);

            game.FinishLevel();

            Assert.Equal("Congratulations Screen", Driver.Heading);
            Assert.True(GamerClass.Instance.CompletedBonus);
            Assert.Equal("Ixbebex_Victory", SoundManager.Instance.Played.Last().Name);
            Assert.Contains("<completedBonus>true</completedBonus>", File.ReadAllText(Driver.SaveFile(Environment.UserName)));
        }

        [Fact]
        public void GameOverShowsItsAnimationThenGivesBackFiveLivesDropsTheCashAndGoesToTheMenu()
        {
            // A scene object named GameOverAnimation serves as the template. The game shows a
            // second animated sprite, placed at the camera's position.
            T2DAnimatedSprite template = new T2DAnimatedSprite { Name = "GameOverAnimation" };
            Game game = Driver.StartLevel(new SaveGameData { Cash = 100 }, 0, scene => scene.Add(template));
            Scene level = Driver.LastScene;
            level.Camera.Position = new Vector2(12, 34);
            level.Enter(level.Cash);
            level.Player.Lives = 1;

            level.Player.Kill(null);

            T2DAnimatedSprite shown = TorqueObjectDatabase.Instance.Objects.OfType<T2DAnimatedSprite>().Single(a => a != template);
            Assert.Equal(new Vector2(12, 34), shown.Position);
            Assert.True(game.GameIsOver);
            // The game over keeps PlayScreen for 3*60 - 5 frames and leaves within 7 more. It then
            // restores 5 lives, drops TempCash, keeps the saved 100 cash and clears GameIsOver.
            game.Frames(3 * 60 - 5);
            Assert.Equal("PlayScreen", Driver.Heading);

            game.Frames(7);

            Assert.Equal("GuiSelectLevel", Driver.Heading);
            Assert.Equal(5, game.LastLifeCount);
            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.Equal(100, GamerClass.Instance.GamerCash);
            Assert.False(game.GameIsOver);

            // A game over in Credits also ends at the level select.
            game = StartCredits();
            Driver.LastScene.Player.Lives = 1;
            Driver.LastScene.Player.Kill(null);
            game.Frames(3 * 60 + 2);
            Assert.Equal("GuiSelectLevel", Driver.Heading);
        }

        [Fact]
        public void TheSaveRoundTripsAndAnUnreadableOneResetsOnlyBoughtLevelsCompletionAndCash()
        {
            Game game = Driver.StartToMainMenu();
            GamerClass.Instance.BoughtLevels = Bought(3);
            GamerClass.Instance.CompletedGame = true;
            GamerClass.Instance.CompletedBonus = true;
            GamerClass.Instance.GamerCash = 250;
            GamerClass.Instance.TotalTime = 1234.5f;
            game.highestLevelCompleted = 31;
            game.Deaths = 7;
            // doSave and doLoad work on any stream, so a MemoryStream checks the round trip
            // without files. The fields are cleared in between to show that the load restores
            // them.
            MemoryStream saved = new MemoryStream();
            game.doSave(saved);
            GamerClass.Instance.BoughtLevels = null;
            GamerClass.Instance.CompletedGame = GamerClass.Instance.CompletedBonus = false;
            GamerClass.Instance.GamerCash = 0;
            GamerClass.Instance.TotalTime = 0;
            game.highestLevelCompleted = game.Deaths = 0;

            game.doLoad(new MemoryStream(saved.ToArray()));

            Assert.Equal(3, GamerClass.Instance.BoughtLevels.Count(b => b.IsBought));
            Assert.True(GamerClass.Instance.CompletedGame);
            Assert.True(GamerClass.Instance.CompletedBonus);
            Assert.Equal(250, GamerClass.Instance.GamerCash);
            Assert.Equal(1234.5f, GamerClass.Instance.TotalTime);
            Assert.Equal(31, game.highestLevelCompleted);
            Assert.Equal(7, game.Deaths);

            // Three bytes that form no save empty the bought levels, clear CompletedGame and zero
            // the cash. CompletedBonus, TotalTime, the highest level and Deaths keep their
            // in-memory values.
            game.doLoad(new MemoryStream(new byte[] { 1, 2, 3 }));

            Assert.Empty(GamerClass.Instance.BoughtLevels);
            Assert.False(GamerClass.Instance.CompletedGame);
            Assert.Equal(0, GamerClass.Instance.GamerCash);
            Assert.True(GamerClass.Instance.CompletedBonus);
            Assert.Equal(1234.5f, GamerClass.Instance.TotalTime);
            Assert.Equal(31, game.highestLevelCompleted);
            Assert.Equal(7, game.Deaths);
        }

        [Fact]
        public void InTrialModeThePlayerPastTenLevelsIsShownTheMarketplace()
        {
            Game game = Driver.NewGame();
            // A save with Level 10 shows the marketplace on reaching the main menu. Level 9
            // doesn't, and neither does Level 10 once trial mode is off.
            Driver.WriteSave(new SaveGameData { Level = 10 });
            Driver.StartToMainMenu(game);
            Assert.True(Guide.MarketplaceShown > 0);

            game = Driver.NewGame();
            Driver.WriteSave(new SaveGameData { Level = 9 });
            Driver.StartToMainMenu(game);
            Assert.Equal(0, Guide.MarketplaceShown);

            game = Driver.NewGame();
            Guide.IsTrialMode = false;
            Driver.WriteSave(new SaveGameData { Level = 10 });
            Driver.StartToMainMenu(game);
            Assert.Equal(0, Guide.MarketplaceShown);
        }

        [Fact]
        public void PlayTimeGrowsInLevelsUntilTheBonusIsCompleted()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            float time = GamerClass.Instance.TotalTime;
            // 60 frames add 1000 to TotalTime, compared to one decimal place.
            game.Frames(60);
            Assert.Equal(time + 1000, GamerClass.Instance.TotalTime, 1);

            game.Press("Enter");
            game.Press("Down");
            game.Press("Down");
            // In the menu, reached from the pause menu, the time stops growing.
            game.Press("Enter");
            time = GamerClass.Instance.TotalTime;
            game.Frames(60);
            Assert.Equal(time, GamerClass.Instance.TotalTime);

            // With completedBonus saved, the time doesn't grow even inside a level.
            game = Driver.StartLevel(new SaveGameData { completedBonus = true, Level = 3 }, 0);
            time = GamerClass.Instance.TotalTime;
            game.Frames(60);
            Assert.Equal(time, GamerClass.Instance.TotalTime);
        }
    }
}
