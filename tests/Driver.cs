using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalteFen;
using EasyStorage;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.T2D;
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
    class Scene
    {
        public readonly string File;
        public readonly T2DSceneGraph Graph = new T2DSceneGraph();
        public readonly T2DSceneCamera Camera = new T2DSceneCamera { Name = "Camera" };
        public readonly T2DSceneObject Dragon = new T2DSceneObject();
        public readonly PlayerDragonActorComponent Player = new PlayerDragonActorComponent();
        public readonly T2DSceneObject Required = new T2DSceneObject { Name = "Required" };
        public readonly T2DSceneObject Egg = new T2DSceneObject { Name = "GoldenEgg" };
        public readonly T2DSceneObject Cash = new T2DSceneObject { Name = "Cash" };
        public readonly List<TorqueObject> Objects = new List<TorqueObject>();

        public Scene(string file)
        {
            File = file;
            Graph.Camera = Camera;
            Camera.SceneGraph = Graph;
            Dragon.SceneGraph = Graph;
            Dragon.Components.AddComponent(Player);
            Objects.Add(Camera);
            Objects.Add(Dragon);
            Add(Required, new RequiredPickup());
            Add(Egg, new GoldenEggCollectibleComponent());
            Add(Cash, new CashPickup { cashValue = 40 });
        }

        /// <summary>
        /// The dragon enters the pickup, as the engine's trigger tells it.
        /// </summary>
        public void Enter(T2DSceneObject pickup, T2DSceneObject who = null)
        {
            pickup.Components.FindComponent<GarageGames.Torque.PlatFramework.CollectibleComponent>().OnEnter(pickup, who ?? Dragon, null);
        }

        /// <summary>
        /// Adds a scene object of the level with the given components.
        /// </summary>
        public T Add<T>(T sceneObject, params TorqueComponent[] components) where T : T2DSceneObject
        {
            sceneObject.SceneGraph = Graph;
            foreach (TorqueComponent component in components)
                sceneObject.Components.AddComponent(component);
            Objects.Add(sceneObject);
            return sceneObject;
        }
    }

    static class Driver
    {
        public const int SplashFrames = 8 * 60 + 2;

        /// <summary>
        /// The game runs from the folder where data/ is.
        /// </summary>
        static Driver()
        {
            string folder = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "data")))
                folder = Path.GetDirectoryName(folder);
            Directory.SetCurrentDirectory(folder);
        }

        public static Game NewGame()
        {
            foreach (Type type in new[] { typeof(GamerClass), typeof(GUI_HUD), typeof(PauseMenu) })
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                    field.SetValue(null, null);
            }
            Scenes.Clear();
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

        /// <summary>
        /// The canvas's content control, as the game set it.
        /// </summary>
        public static T Content<T>() where T : GUIControl
        {
            return (T)GUICanvas.Instance.ContentControl;
        }

        /// <summary>
        /// Gives the scene loader, for every scene file, a new scene: a scene graph, its camera
        /// named "Camera" and the player dragon, plus what the test adds.
        /// </summary>
        public static void GiveScenes(Action<Scene> add = null)
        {
            SceneLoader.SceneReader = file =>
            {
                Scene scene = new Scene(file);
                if (add != null)
                    add(scene);
                Scenes.Add(scene);
                return scene.Objects;
            };
        }

        public static readonly List<Scene> Scenes = new List<Scene>();

        public static Scene LastScene
        {
            get { return Scenes[Scenes.Count - 1]; }
        }

        /// <summary>
        /// A new game started with the save, at the main menu, given scenes, in the level chosen
        /// from the level select.
        /// </summary>
        public static Game StartLevel(SaveGameData save, int level, Action<Scene> add = null)
        {
            Game game = NewGame();
            WriteSave(save);
            StartToMainMenu(game);
            GiveScenes(add);
            game.Press("Enter");
            for (int i = 0; i < level / 3; i++)
                game.Press("Down");
            for (int i = 0; i < level % 3; i++)
                game.Press("Right");
            game.Press("Enter");
            return game;
        }

        /// <summary>
        /// The dragon takes the required pickup and the golden egg, then 3 s pass.
        /// </summary>
        public static void FinishLevel(this Game game)
        {
            Scene scene = LastScene;
            scene.Enter(scene.Required);
            scene.Enter(scene.Egg);
            game.Frames(3 * 60 + 2);
        }

        /// <summary>
        /// Writes the player's save file as the game would find it.
        /// </summary>
        public static void WriteSave(SaveGameData data)
        {
            string path = SaveFile(Environment.UserName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new System.Xml.Serialization.XmlSerializer(typeof(SaveGameData)).Serialize(stream, data);
        }

        public static string SaveFile(string gamertag)
        {
            return Path.Combine(SharedSaveDevice.Folder, "Save", gamertag + ".sav");
        }
    }
}
