/*
 * Runs the game's top-level flow on Torque X and XNA. The single Game instance builds a fixed list
 * of scene paths, shows splash and menu screens, loads levels through the engine's SceneLoader,
 * and decides what follows each unload. Level completion and game over are not acted on at once:
 * they set flags and a deadline three seconds ahead on the millisecond clock, and Update later
 * unloads the scene so OnSceneUnloaded can pick the next scene, restart, or return to the menu.
 * Progress is shared with GamerClass, written through EasyStorage by doSave after each load and
 * most unloads, and read back by doLoad. CrashDebugGame is a separate XNA game that only shows an
 * exception's message and stack trace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;

using GarageGames.Torque.Core;
using GarageGames.Torque.Core.Xml;
using GarageGames.Torque.T2D;
using GarageGames.Torque.T2D.Scripting;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.PlatFramework;

using EasyStorage;

namespace DalteFen
{
    internal class Game : TorqueGame
    {
        /// <summary>
        /// Index into levels of the scene being played. OnSceneLoaded copies it from _currentLevel,
        /// and OnSceneUnloaded advances it.
        /// </summary>
        public int levelCounter;
        
        /// <summary>
        /// Index of the furthest level finished in order, where -1 means none. It is saved and
        /// loaded as SaveGameData.Level.
        /// </summary>
        public int highestLevelCompleted;

        bool needsPlayer = true;
        LevelList levels = new LevelList();
        /// <summary>
        /// Index of the level whose completion counts as finishing the main game. Levels above it
        /// are reached only when GamerClass.BoughtLevels marks them as bought.
        /// </summary>
        int creditsLevel = 27;

        /// <summary>
        /// True until Initialize or runGame first runs. Once it is false, Initialize returns early.
        /// </summary>
        bool isInitializing = true;

        /// <summary>
        /// Lets Update switch the player to the action animation only once per completed level. It
        /// is set to true again when the next level is requested.
        /// </summary>
        bool levelCompletedAnimation = true;

        public int lastLifeCount;

        public int deathCounter;

        public bool _inMenu;

        PlayerIndex currentPlayer;

        public PlayerIndex CurrentPlayer
        {
            get { return currentPlayer; }
            set { currentPlayer = value; }
        }

        string signedInTag;
        public string SignedInTag
        {
            get { return signedInTag; }
            set { signedInTag = value;}
        }

        public bool NeedsPlayer
        {
            get { return needsPlayer; }
        }

        public int LastLifeCount
        {
            get { return lastLifeCount; }
            set { lastLifeCount = value; }
        }

        KeyboardState currentKeyboard;

        public int Deaths
        {
            get { return deathCounter; }
            set { deathCounter = value; }
        }

        public bool goodToGo;

        public bool GoodToGo
        {
            get { return goodToGo; }
            set { goodToGo = value; }
        }

        /// <summary>
        /// Set in the constructor. Instance casts it back with as, so Instance is null before a
        /// Game has been built.
        /// </summary>
        private static TorqueGame _game;
        public static Game Instance
        {
            get { return _game as Game; }
        }

        public Game()
        {
            _game = this;

            _totalLevels = 0;

            highestLevelCompleted = -1;

            _random = new Random();

            // getLevels must run before any level is loaded, because levels and _totalLevels stay
            // empty until then.
            getLevels();

            Content.RootDirectory = "data";

            // The gamer services component is what lets Update use Guide for trial mode and the
            // marketplace.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
            bgms = BGMList();
        }

        private static ISaveDevice device;
        public static ISaveDevice StorageDevice
        {
            get { return device; }                       
        }

        #region get functions

        

        public Random Random
        {
            get { return _random; }
        }
        public float Time
        {
            get { return totalTime; }
        }

        public float GameStart
        {
            get { return _gameStart; }
        }

        public bool IsInitializing
        {
            get { return isInitializing; }
        }

        public List<TorqueObject> Players
        {
            get { return _players; }
        }

        public KeyboardState CurrentKeyboardState
        {
            get { return currentKeyboard; }
        }
        public bool GameIsOver
        {
            get { return _gameIsOver; }
            set { _gameIsOver = value; }
        }

        public int TotalLevels
        {
            get { return _totalLevels; }
        }

        #endregion

        /// <summary>
        /// Stores the player component that TogglePause, LevelCompleted, GameOver, Update and the
        /// scene callbacks all act on. Those methods use it without a null check, so it must be set
        /// before they run.
        /// </summary>
        public void addPlayer(PlayerDragonActorComponent newPlayer)
        {
            _Ixbebex = newPlayer;
        }

        #region music/sounds


        public Cue Music
        {
            get { return _music; }
            set { _music = value; }
        }

        public SoundManager SoundMan
        {
            get { return SoundManager.Instance; }
        }
        #endregion

        public GamePadState ThisPadState
        {
            get { return currentState; }
        }

        public int CreditsLevel
        {
            get { return creditsLevel; }
        }

        /// <summary>
        /// Sets the flag directly without touching menus or the player, unlike TogglePause.
        /// </summary>
        public void setPaused(bool state)
        {
            _paused = state;
        }

        #region Save Data
        
        /// <summary>
        /// Adds an EasyStorage shared save device as a game component and starts the device prompt.
        /// It returns true unconditionally and assigns device without waiting for any selection
        /// result.
        /// </summary>
        public bool getSaveDevice()
        {
            SharedSaveDevice xSaveDevice = new SharedSaveDevice();

            Components.Add(xSaveDevice);

            // Both a canceled selector and a disconnected device are answered with
            // SaveDeviceEventResponse.Force rather than left to the default response.
            xSaveDevice.DeviceSelectorCanceled += (s, e) =>
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            xSaveDevice.DeviceDisconnected += (s, e) =>
            {
                e.Response = SaveDeviceEventResponse.Force;
            };

            xSaveDevice.PromptForDevice();

            device = xSaveDevice;
            return true;
        }

        /// <summary>
        /// Reads SaveGameData from the stream and copies it into GamerClass and into the level and
        /// death counters.
        /// </summary>
        public void doLoad(System.IO.Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            try
            {
                SaveGameData data = (SaveGameData)serializer.Deserialize(stream);
                GamerClass.Instance.BoughtLevels = data.boughtLevels;
                GamerClass.Instance.CompletedGame = data.completedGame;
                GamerClass.Instance.GamerCash = data.Cash;
                GamerClass.Instance.CompletedBonus = data.completedBonus;
                GamerClass.Instance.TotalTime = data.totalTime;
                highestLevelCompleted = data.Level;
                deathCounter = data.totalDeaths;
            }
            catch (Exception)
            {
                // If deserializing fails, only bought levels, game completion and cash are reset.
                // The bonus flag, total time, highestLevelCompleted and deathCounter keep whatever
                // values they held.
                GamerClass.Instance.BoughtLevels = new List<BuyableLevel>();
                GamerClass.Instance.CompletedGame = false;
                GamerClass.Instance.GamerCash = 0;
            }


        }

        /// <summary>
        /// The gamertag is the one the player signed in with on the title screen, so the save
        /// completes even if that player has signed out since.
        /// </summary>
        public void doSave(System.IO.Stream stream)
        {
            // Fills every field that doLoad reads back, plus PlayerName, which doLoad does not
            // use.
            SaveGameData data;
            data = new SaveGameData();
            data.PlayerName = signedInTag;
            data.Level = highestLevelCompleted;
            data.Cash = GamerClass.Instance.GamerCash;
            data.boughtLevels = GamerClass.Instance.BoughtLevels;
            data.completedGame = GamerClass.Instance.CompletedGame;
            data.completedBonus = GamerClass.Instance.CompletedBonus;
            data.totalTime = GamerClass.Instance.TotalTime;
            data.totalDeaths = deathCounter;
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            serializer.Serialize(stream, data);

        }

        #endregion

        #region other functions

        /// <summary>
        /// Does nothing when the level is already completed, the game is over, or a menu is open;
        /// in those cases _paused keeps its value.
        /// </summary>
        public void TogglePause()
        {
            if (_Ixbebex.LevelCompleted) { return; }
            if (_gameIsOver) { return; }
            
            if (_inMenu)
            {
                return;
            }

            _paused = !_paused;
            
            
            if (_paused)// if we are paused
            {
                // Pausing takes control away from the player and halts movement on both axes. It
                // then swaps the HUD for the pause menu, focuses the menu's first button and
                // installs the menu's input map.
                _Ixbebex.Unpossess();
                _Ixbebex.HorizontalStop();
                _Ixbebex.VerticalStop();

                GUICanvas.Instance.PushDialogControl(PauseMenu.Instance.GUI, 0);
                PauseMenu.Instance.Buttons[0].OnGainFocus(null);
                GUICanvas.Instance.PopDialogControl(GUI_HUD.Instance.GUI);
                PauseMenu.Instance.setupInputMap();
            }
            else
            {
                // _paused flips back to false even when the player is dead, but control and the
                // HUD are restored only for a living player.
                if (_Ixbebex.Alive == true)
                {
                    _Ixbebex.Possess(new PlayerController());
                    GUICanvas.Instance.PushDialogControl(GUI_HUD.Instance.GUI, 0);
                    GUICanvas.Instance.PopDialogControl(PauseMenu.Instance.GUI);
                }
            }
        }

        /// <summary>
        /// Level index passed to loadLevel. OnSceneLoaded copies it into levelCounter once the
        /// scene is ready.
        /// </summary>
        int _currentLevel = 0;

        public int LevelCounter
        {
            get { return levelCounter; }
        }

        bool restarting = false;

        public bool Restarting
        {
            get { return restarting; }
            set { restarting = value; }
        }

        /// <summary>
        /// Sets restarting before unloading, so OnSceneUnloaded reloads the same scene file instead
        /// of advancing.
        /// </summary>
        public void restartLevel()
        {
            restarting = true;
            Instance.SceneLoader.UnloadLastScene();
            
        }

        #region loading levels and screens

        public void OnFinishedLoadSplashGarageGames()
        {
            GuiSplashScreen splash = new GuiSplashScreen("data\\images\\splash.png");
            GUICanvas.Instance.SetContentControl(splash);
        }

        /// <summary>
        /// Replaces the content with the level-select screen. When initializing is true the current
        /// music is left alone; otherwise it is stopped and the menu theme starts.
        /// </summary>
        public void LoadMainMenu(bool initializing)
        {
            levelCompleted = false;

            GUISelectLevel menu = new GUISelectLevel();
            GUICanvas.Instance.SetContentControl(menu);

            if (!initializing)
            {
                _music.Stop(AudioStopOptions.AsAuthored);
                _music = GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("menu", "Menu_Theme");
            }
        }

        /// <summary>
        /// Shows the congratulations screen, stops the current music and plays the victory cue in
        /// its place.
        /// </summary>
        public void LoadCongratulationsScreen()
        {
            levelCompleted = false;

            CongratulationsScreen screen = new CongratulationsScreen();
            GUICanvas.Instance.SetContentControl(screen);
            _music.Stop(AudioStopOptions.AsAuthored);
            _victoryMusic = GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("general", "Ixbebex_Victory");

        }

        /// <summary>
        /// Builds 42 scene paths, three for each group from 0 to 13, in the order Level_0-1,
        /// Level_0-2, Level_0-3, Level_1-1, and so on up to Level_13-3. This gives levels indexes 0
        /// to 41.
        /// </summary>
        public void getLevels()
        {
            int count = 0;


            for (int j = 0; j < 14; )
            {
                count++;

                // When count passes 3, the group advances and count restarts at 1. After
                // Level_13-3 this makes j equal 14, which the check below skips and the loop
                // condition then ends.
                if (count > 3)
                {
                    j++;
                    count = 1;
                }

                if (j != 14)
                {
                    string fileName = "data\\levels\\" + "Level_" + j + "-" + count + ".txscene";
                    levels.Add(fileName);
                    _totalLevels++;
                }
            }
        }
        #endregion

        #region levelCompleted / gameover info

        /// <summary>
        /// Level completion and game over share timeAtLevelComplete, the totalTime in milliseconds
        /// at which Update acts on them.
        /// </summary>
        bool levelCompleted;
        float timeAtLevelComplete = 0;

        /// <summary>
        /// Starts the end-of-level sequence. The camera stops following, respawn is turned off, the
        /// level's temporary cash is added to GamerCash, and the music pauses under the victory
        /// cue.
        /// </summary>
        public void LevelCompleted()
        {
            T2DSceneCamera camera = TorqueObjectDatabase.Instance.FindObject<T2DSceneCamera>("Camera");
            camera.Dismount();
            _Ixbebex.AllowRespawn = false;
            _Ixbebex.LevelCompleted = true;
            levelCompleted = true;
            // totalTime counts milliseconds, so Update requests the next level three seconds
            // later. For example, completion at 60000 gives a deadline of 63000.
            timeAtLevelComplete = totalTime + 3000;
            GamerClass.Instance.GamerCash += GamerClass.Instance.TempCash;
            GamerClass.Instance.TempCash = 0;
            _music.Pause();
            _victoryMusic = GarageGames.Torque.GameUtil.SoundManager.Instance.PlaySound("general", "Ixbebex_Victory");
        }

        public void GameOver()
        {
            // Only the first call per game over does anything; later calls return while
            // _gameIsOver is set.
            if (_gameIsOver)
            { return; }
            // The game-over animation is a clone of the GameOverAnimation template. It is placed
            // at the camera's position and registered only if the clone was found.
            T2DAnimatedSprite anim = TorqueObjectDatabase.Instance.CloneObject<T2DAnimatedSprite>("GameOverAnimation");

            T2DSceneCamera camera = _sceneGraph.Camera as T2DSceneCamera;
            camera.Dismount();


            if (anim != null)
            {
                anim.Position = camera.Position;
                TorqueObjectDatabase.Instance.Register(anim);
            }
            timeAtLevelComplete = totalTime + 3000;
            _gameIsOver = true;
            _Ixbebex.AllowRespawn = false;
        }

        #endregion

        /// <summary>
        /// Resumes the music paused by LevelCompleted and unloads the scene. OnSceneUnloaded then
        /// chooses what to load next.
        /// </summary>
        public void loadNextLevel()
        {
            _music.Resume();
            Instance.SceneLoader.UnloadLastScene();
        }

        /// <summary>
        /// Remembers levelNumber for OnSceneLoaded and loads the named scene file from the levels
        /// folder.
        /// </summary>
        public void loadLevel(string LevelName, int levelNumber)
        {
            _currentLevel = levelNumber;
            Instance.SceneLoader.Load("data\\levels\\" + LevelName + ".txscene");
        }
        #region scene load stuff

        /// <summary>
        /// Runs after each scene load. It shows the scene through the Camera object, pushes the
        /// HUD, and starts a level track if the menu theme is still playing. It then resumes paused
        /// music, commits levelCounter, turns respawn back on and saves.
        /// </summary>
        public void OnSceneLoaded(string sceneFile, TorqueSceneData scene)
        {
            GUIStyle style = new GUIStyle();

            GUISceneview view = new GUISceneview();

            view.Name = "PlayScreen";

            view.Style = style;

            T2DSceneCamera cam = TorqueObjectDatabase.Instance.FindObject<T2DSceneCamera>("Camera");
            _sceneGraph = cam.SceneGraph as T2DSceneGraph;
            view.Camera = cam;

            GUICanvas.Instance.SetContentControl(view);

            GUICanvas.Instance.PushDialogControl(GUI_HUD.Instance.GUI, 0);

            _sceneGraph = cam.SceneGraph as T2DSceneGraph;

            if (_music.Name.Equals("Menu_Theme"))
            {
                _music.Stop(AudioStopOptions.AsAuthored);
                // Next(1, 7) returns a value from 1 to 6, so the track played is bgms[1] to
                // bgms[6], that is BGM_2 to BGM_7.
                _music = SoundManager.Instance.PlaySound("music", bgms[_random.Next(1,7)]);
            }
            if (_music.IsPaused)
            {
                _music.Resume();
            }
            levelCounter = _currentLevel;
            levelCompleted = false;
            _Ixbebex.AllowRespawn = true;
            // Saves to signedInTag plus ".sav" through the device from getSaveDevice, using doSave
            // to write the stream.
            device.Save("Save", signedInTag + ".sav", doSave);
        }
        /// <summary>
        /// Returns BGM_1 to BGM_7 at indexes 0 to 6.
        /// </summary>
        private List<string> BGMList()
        {
            List<string> list = new List<string>();
            for (Int32 i = 1; i < 8; i++)
            {
                list.Add("BGM_" + i);
            }
            return list;
        }

        /// <summary>
        /// Decides what follows every scene unload. The restart and game-over paths return early,
        /// before progress is updated or saved. Every other path updates highestLevelCompleted and
        /// saves at the end.
        /// </summary>
        public void OnSceneUnloaded(string sceneFile, TorqueSceneData scene)
        {
            if (restarting)
            {
                restarting = false;
                base.SceneLoader.Load(sceneFile);
                return;
            }
            if (_gameIsOver)
            {
                _gameIsOver = false;
                LoadMainMenu(false);
                return;
            }
            // highestLevelCompleted rises only when the finished level is the one right after it,
            // so replaying an earlier level changes nothing. For example, with a highest of 4,
            // finishing level 5 makes it 5, while finishing level 3 leaves it at 4.
            if (levelCounter - 1 == highestLevelCompleted)
            {
                highestLevelCompleted++;
            }

            // For levels past the credits level, the next level's bought-level index is
            // levelCounter - creditsLevel. For example, level 28 gives index 1, level 29.
            if (levelCounter > creditsLevel && levelCounter + 1 < _totalLevels && GamerClass.Instance.BoughtLevels[levelCounter - creditsLevel].IsBought)
            {
                levelCounter++;
                _currentLevel = levelCounter;
                levelCompleted = false;
                _Ixbebex.AllowRespawn = true;
                Instance.SceneLoader.Load(levels.elementAt(levelCounter));
            }
            else if (highestLevelCompleted == 41 && !GamerClass.Instance.CompletedBonus)
            {
                // 41 is the last index of the 42 levels, so this path runs once: the first time
                // the final level has been completed in order.
                GamerClass.Instance.CompletedBonus = true;
                LoadCongratulationsScreen();
            }
            else if (levelCounter == creditsLevel && !GamerClass.Instance.CompletedGame)
            {
                // Finishing the credits level in order sets CompletedGame.
                if (highestLevelCompleted == creditsLevel)
                {
                    GamerClass.Instance.CompletedGame = true;
                    LoadMainMenu(false);
                }
                else
                {
                    // Finishing the credits level out of order returns to the menu without setting
                    // CompletedGame.
                    LoadMainMenu(false);
                }
            }
            else if (levelCounter < creditsLevel)
            {
                // Below the credits level, play moves on to the next index. For example, finishing
                // level 26 loads level 27, the credits level.
                levelCounter++;
                _currentLevel = levelCounter;
                Instance.SceneLoader.Load(levels.elementAt(levelCounter));
                levelCompleted = false;
                _Ixbebex.AllowRespawn = true;
            }
            else
            {
                // Reached for the credits level once CompletedGame is set, and for a level past it
                // whose next level is not bought or lies beyond the last index.
                LoadMainMenu(false);
            }
            device.Save("Save", signedInTag + ".sav", doSave);
        }
        #endregion

        #endregion

        List<TorqueObject> _players = new List<TorqueObject>();

        T2DSceneGraph _sceneGraph;

        bool _paused = false;

        GamePadState currentState;

        PlayerDragonActorComponent _Ixbebex;

        Cue _music;
        Cue _victoryMusic;


        AudioCategory _musicCategory;

        int _totalLevels;

        Random _random;

        float totalTime;
        float _gameStart;

        bool _gameIsOver = false;

        List<string> bgms;

        /// <summary>
        /// Registers the assembly holding PlatformerData with the engine component after the base
        /// setup.
        /// </summary>
        protected override void SetupEngineComponent()
        {
            base.SetupEngineComponent();
            _engineComponent.RegisterAssembly(typeof(PlatformerData).Assembly);
        }

        /// <summary>
        /// Each frame reads the pad and keyboard and picks the controlling pad until one is chosen.
        /// It then runs the timed end-of-level and game-over handling, and advances the clocks
        /// after the base update.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            currentState = GamePad.GetState(currentPlayer);
            currentKeyboard = Keyboard.GetState();
            if (needsPlayer)
            {

                // Polls all four pads, and a pad pressing Start becomes logical player one. If
                // several pads press Start in the same frame, the highest index is kept.
                for (int i = 0; i < 4; i++)
                {

                    if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                    {
                        LogicalPlayer.SetPlayerIndex(LogicalGamerIndex.One, (PlayerIndex)i);
                        currentPlayer = LogicalPlayer.GetPlayerIndex(LogicalGamerIndex.One);
                        needsPlayer = false;
                    }

                }
            }
            else if (Guide.IsTrialMode && highestLevelCompleted > 9)
            {
                // Once a player is chosen, a trial copy with highestLevelCompleted above 9 opens
                // the marketplace on every frame in which this still holds.
                Guide.ShowMarketplace(currentPlayer);
            }

            if (levelCompleted || _gameIsOver)
            {
                // Before the deadline passes, only the last branch can act, and only for a
                // completed level: it switches the idle animation to the action animation once.
                if (timeAtLevelComplete <= totalTime && !_gameIsOver)//level completed
                {
                    // In both timed branches, control and the HUD are restored only when the game
                    // is not paused and the player is alive.
                    if (!_paused)
                    {
                        if (_Ixbebex.Alive == true)
                        {
                            _Ixbebex.Possess(new PlayerController());
                            GUICanvas.Instance.PushDialogControl(GUI_HUD.Instance.GUI, 0);
                            GUICanvas.Instance.PopDialogControl(PauseMenu.Instance.GUI);
                        }
                    }
                    _Ixbebex.LevelCompleted = true;
                    loadNextLevel();
                    // Re-armed here so the next completed level gets its animation switch again.
                    levelCompletedAnimation = true;
                }
                else if (timeAtLevelComplete <= totalTime && _gameIsOver)
                {
                    if (!_paused)
                    {
                        if (_Ixbebex.Alive == true)
                        {
                            _Ixbebex.Possess(new PlayerController());
                            GUICanvas.Instance.PushDialogControl(GUI_HUD.Instance.GUI, 0);
                            GUICanvas.Instance.PopDialogControl(PauseMenu.Instance.GUI);
                        }
                    }
                    // After a game over, lives go back to five and respawn is turned back on.
                    // Unloading the scene lets OnSceneUnloaded clear _gameIsOver and show the main
                    // menu, and the level's temporary cash is dropped instead of banked.
                    _Ixbebex.AllowRespawn = true;
                    lastLifeCount = 5;
                    _Ixbebex.Lives = 5;
                    Game.Instance.SceneLoader.UnloadLastScene();
                    GamerClass.Instance.TempCash = 0;
                }
                else if (levelCompleted && levelCompletedAnimation)
                {
                    _Ixbebex.IdleAnim = _Ixbebex.ActionAnim;

                    FSM.Instance.SetState(_Ixbebex.AnimationManager, "action");
                    levelCompletedAnimation = false;
                }
            }

            base.Update(gameTime);
            // GamerClass.TotalTime counts milliseconds of play outside menus and stops growing
            // once the bonus is completed. totalTime counts every frame and drives the
            // three-second deadlines.
            if (!_inMenu && !GamerClass.Instance.CompletedBonus)
            {
                GamerClass.Instance.TotalTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            totalTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        /// <summary>
        /// base.Initialize runs only on the first call; isInitializing is false from then on.
        /// </summary>
        protected override void Initialize()
        {
            if (!isInitializing)
                return;

            base.Initialize();

            isInitializing = false;


        }

        /// <summary>
        /// Creates the scene loader, shows the splash screen, registers the sound banks and hooks
        /// up the scene callbacks that drive level flow. lastLifeCount starts at 5.
        /// </summary>
        protected override void BeginRun()
        {
            base.BeginRun();

            _sceneLoader = new SceneLoader();

            SplashScreen splash = new SplashScreen("data\\images\\SplashGG");

            GUICanvas.Instance.SetContentControl(splash);

            // All three sound groups are registered only when the BGM sound bank file exists.
            if (System.IO.File.Exists("data\\sound\\BGM.xsb"))
            {
                SoundManager.Instance.RegisterSoundGroup("music", "data\\sound\\BGM.xwb", "data\\sound\\BGM.xsb");
                SoundManager.Instance.RegisterSoundGroup("general", "data\\sound\\General.xwb", "data\\sound\\General.xsb");
                SoundManager.Instance.RegisterSoundGroup("menu", "data\\sound\\Menus.xwb", "data\\sound\\Menus.xsb");
            }

            _musicCategory = Engine.SFXDevice.GetCategory("Music");
            
            SceneLoader.OnSceneUnloaded = OnSceneUnloaded;
            SceneLoader.OnSceneLoaded = OnSceneLoaded;

            lastLifeCount = 5;
        }

        /// <summary>
        /// Loads levels[levelCounter] and sets up the play view with the HUD, as OnSceneLoaded
        /// does. It then records the start time and ends initialization.
        /// </summary>
        public void runGame()
        {
            base.SceneLoader.Load(levels.elementAt(levelCounter));

            GUIStyle style = new GUIStyle();
            GUISceneview view = new GUISceneview();
            view.Name = "PlayScreen";
            view.Style = style;
            T2DSceneCamera cam = TorqueObjectDatabase.Instance.FindObject<T2DSceneCamera>("Camera");
            view.Camera = cam;
            GUICanvas.Instance.SetContentControl(view);
            GUICanvas.Instance.PushDialogControl(GUI_HUD.Instance.GUI, 0);
            _sceneGraph = cam.SceneGraph as T2DSceneGraph;
            _gameStart = this.Time;
            isInitializing = false;
        }


    }

    /// <summary>
    /// Fallback XNA game that shows an exception's message and stack trace in MenuFont until Back
    /// is pressed on pad one.
    /// </summary>
    class CrashDebugGame : Microsoft.Xna.Framework.Game
    {

        SpriteBatch spriteBatch;
        SpriteFont font;
        readonly Exception exception;

        public CrashDebugGame(Exception exception)
            : base()
        {
            this.exception = exception;
            Content.RootDirectory = "data";
        }

        protected override void LoadContent()
        {
            font = Content.Load<SpriteFont>("font\\MenuFont");
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, "**** CRASH LOG ****", new Vector2(100, 100), Color.White);
            spriteBatch.DrawString(font, "Press Back to Exit", new Vector2(100, 120), Color.White);
            spriteBatch.DrawString(font, string.Format("Exception: {0}", exception.Message), new Vector2(100, 140), Color.White);
            spriteBatch.DrawString(font, string.Format("Stack Trace:\n{0}", exception.StackTrace), new Vector2(100, 160), Color.White);

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }

}
