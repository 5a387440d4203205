using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalteFen;
using EasyStorage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalteFen.Tests
{
    /// <summary>
    /// Drives the game as GameStarter starts it: a new Game, frames through RunOneFrame, input
    /// fed to the stand-in input device, saves in a folder of the test's own.
    /// </summary>
    static class Driver
    {
        public const int SplashFrames = 8 * 60 + 2;

        public static Game NewGame()
        {
            foreach (Type type in new[] { typeof(GamerClass), typeof(GUI_HUD), typeof(PauseMenu) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                    field.SetValue(null, null);
            }
            SharedSaveDevice.Folder = Path.Combine(Path.GetTempPath(), "daltefen-tests", Guid.NewGuid().ToString());
            return new Game();
        }

        /// <summary>
        /// A new game taken through the splash screens, the title and Start to the main menu.
        /// </summary>
        public static Game StartToMainMenu(Game game = null)
        {
            game = game ?? NewGame();
            game.Frames(2 * SplashFrames);
            game.Press("Pad.Start");
            game.Frames(3);
            return game;
        }

        public static void Frames(this Microsoft.Xna.Framework.Game game, int count)
        {
            for (int i = 0; i < count; i++)
                game.RunOneFrame();
        }

        /// <summary>
        /// Holds the named keys and buttons for one frame, then runs a frame with nothing held.
        /// </summary>
        public static void Press(this Microsoft.Xna.Framework.Game game, params string[] names)
        {
            InputDevice.Press(names);
            game.RunOneFrame();
            game.RunOneFrame();
        }

        public static string Heading
        {
            get { return Screen.Heading; }
        }

        public static List<string> Lines
        {
            get { return Screen.Lines; }
        }

        public static string SaveFile(string gamertag)
        {
            return Path.Combine(SharedSaveDevice.Folder, "Save", gamertag + ".sav");
        }
    }
}
