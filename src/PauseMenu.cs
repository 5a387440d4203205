/*
 * Builds a pause overlay of four stacked buttons inside one full-screen parent control and drives
 * it from the engine's tick loop. setupInputMap has to run before the menu reacts to input: it
 * binds gamepad and keyboard inputs to move slots 0–3, pushes that map and registers ProcessTick.
 * On each tick, ProcessTick compares the current move with the previous frame's pad and keyboard
 * state, so a held input acts only once. It then moves _currentSelection or fires a button
 * delegate, and reapplies focus. Removing the menu from its folder pops the input map and takes it
 * off the process list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using GarageGames.Torque.GUI;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.Platform;
using Microsoft.Xna.Framework.Audio;

namespace DalteFen
{
    class PauseMenu : GUISceneview, IGUIScreen, ITickObject
    {
        /// <summary>
        /// Buttons in display order. Select indexes this list by each button's getID, so every
        /// entry must be a MyMenuButton whose id equals its position.
        /// </summary>
        List<GUIButton> _choices;
        GUIControl _parent;
        /// <summary>
        /// Index into _choices of the focused button. It starts at 0 to match the focus given to
        /// Resume in the constructor.
        /// </summary>
        int _currentSelection;
        // Keep track of the previous state of the keyboard and gamepad
        GamePadState previousState;
        /// <summary>
        /// Keyboard state from the end of the previous tick, used with previousState to act only on
        /// a fresh press.
        /// </summary>
        KeyboardState previousKeyboard;
        private static PauseMenu _instance;
        /// <summary>
        /// Lazily creates one shared menu on first access. The delegates use it to reach the parent
        /// control through GUI.
        /// </summary>
        public static PauseMenu Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PauseMenu();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Needs Game.Instance.GraphicsDevice to exist, because button positions are taken from the
        /// viewport size.
        /// </summary>
        public PauseMenu()
        {
            // Create a new GUIStyle instance
            GUIStyle parentStyle = new GUIStyle();
            parentStyle.IsOpaque = false;

            // Create some coords to position our parent control on screen
            float xCoord = (Game.Instance.GraphicsDevice.Viewport.Width - 400) / 2;
            // With a height of 720 this gives 335, so the four buttons land at y = 185, 260, 335
            // and 410. They are 75 apart with a height of 70.
            float yCoord = (Game.Instance.GraphicsDevice.Viewport.Height / 2) - 25;

            // Create a parent control to hold our buttons
            _parent = new GUIControl();
            _parent.Style = parentStyle;
            _parent.Name = "PlatformerDemoGui";

            // Make it fill the screen
            _parent.HorizSizing = HorizSizing.Width;
            _parent.VertSizing = VertSizing.Height;
            _parent.Position = new Vector2(0f, 0f);
            _parent.Size = new Vector2(1024, 768);

            // Create the list we will use to manage our buttons
            _choices = new List<GUIButton>();

            // Create a base for the button text style
            GUITextStyle baseTextStyle = new GUITextStyle();
            baseTextStyle.FontType = "data\\font\\MenuFont.spritefont";
            baseTextStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            baseTextStyle.SizeToText = true;
            baseTextStyle.Alignment = TextAlignment.JustifyLeft;

            // Create the Button Style
            GUIButtonStyle buttonStyle = new GUIButtonStyle();
            buttonStyle.FontType = "data\\font\\MenuFont.spritefont";
            buttonStyle.TextColor[CustomColor.ColorBase] = new Color(200, 200, 200, 100);
            buttonStyle.TextColor[CustomColor.ColorHL] = Color.Black;
            buttonStyle.TextColor[CustomColor.ColorNA] = Color.Silver;
            buttonStyle.TextColor[CustomColor.ColorSEL] = new Color(217, 157, 237);
            buttonStyle.Alignment = TextAlignment.JustifyRight;
            buttonStyle.Focusable = true;

            // Create our 'Resume' button
            MyMenuButton resumeButton = new MyMenuButton("Resume", 0);
            resumeButton.Style = buttonStyle;
            resumeButton.Position = new Vector2(xCoord - 50, yCoord - 150);
            resumeButton.Size = new Vector2(500, 70);
            resumeButton.Visible = true;
            resumeButton.Folder = _parent;
            resumeButton.ButtonText = "Resume";
            // Resume starts highlighted to match _currentSelection = 0.
            resumeButton.OnGainFocus(null);
            resumeButton.OnSelectedDelegate = onResume_Select;
            // Add right now, so we dont have to worry about remembering!
            _choices.Add(resumeButton);

            // Create our 'Restart Level' button
            MyMenuButton restartButton = new MyMenuButton("Restart Level", 1);
            // The id 1 passed above must match this button's list position, which is set by the
            // Add that follows.
            restartButton.Style = buttonStyle;
            restartButton.Position = new Vector2(xCoord - 50, yCoord - 75);
            restartButton.Size = new Vector2(500, 70);
            restartButton.Visible = true;
            restartButton.Folder = _parent;
            restartButton.OnSelectedDelegate = onRestart_Select;
            _choices.Add(restartButton);
            // Create our 'Main Menu' button
            MyMenuButton mainMenuButton = new MyMenuButton("Main Menu", 2);
            mainMenuButton.Style = buttonStyle;
            mainMenuButton.Position = new Vector2(xCoord - 50, yCoord);
            mainMenuButton.Size = new Vector2(500, 70);
            mainMenuButton.Visible = true;
            mainMenuButton.Folder = _parent;
            mainMenuButton.OnSelectedDelegate = onMainMenu_Select;
            _choices.Add(mainMenuButton);

            // The last entry has id 3, which is also the lower clamp point for MoveDown.
            MyMenuButton exitGameButton = new MyMenuButton("Exit Game", 3);
            exitGameButton.Style = buttonStyle;
            exitGameButton.Position = new Vector2(xCoord - 50, yCoord + 75);
            exitGameButton.Size = new Vector2(500, 70);
            exitGameButton.Visible = true;
            exitGameButton.Folder = _parent;
            exitGameButton.OnSelectedDelegate = onExitGame_Select;
            _choices.Add(exitGameButton);
        }

        /// <summary>
        /// Slot meanings that ProcessTick relies on: button 0 selects (A or Enter), 1 moves up
        /// (D-pad Up or Up), 2 moves down (D-pad Down or Down), 3 is Start or Escape. Stick 0 is
        /// the left thumbstick.
        /// </summary>
        public void setupInputMap()
        {
            MoveManager iMoveManager = new MoveManager();

            ProcessList.Instance.SetMoveManager(this, iMoveManager);

            InputMap playerMap = new InputMap();
            playerMap.MoveManager = iMoveManager;
            
            // The gamepad device name is built from this number, for example "gamepad0".
            int playerNumber = Convert.ToInt32(Game.Instance.CurrentPlayer);
            playerMap.Name = "Player Input Map " + playerNumber;
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.LeftThumbX, MoveMapTypes.StickAnalogHorizontal, 0);
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.LeftThumbY, MoveMapTypes.StickAnalogVertical, 0);
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.A, MoveMapTypes.Button, 0);
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.Up, MoveMapTypes.Button, 1);
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.Down, MoveMapTypes.Button, 2);
            playerMap.BindMove(InputManager.Instance.FindDevice("gamepad" + playerNumber), (int)XGamePadDevice.GamePadObjects.Start, MoveMapTypes.Button, 3);

            // Keyboard keys share the gamepad's slots, so either device triggers the same action
            // in ProcessTick.
            playerMap.BindMove(InputManager.Instance.FindDevice("keyboard"), (int)Keys.Up, MoveMapTypes.Button, 1);
            playerMap.BindMove(InputManager.Instance.FindDevice("keyboard"), (int)Keys.Down, MoveMapTypes.Button, 2);
            playerMap.BindMove(InputManager.Instance.FindDevice("keyboard"), (int)Keys.Enter, MoveMapTypes.Button, 0);
            playerMap.BindMove(InputManager.Instance.FindDevice("keyboard"), (int)Keys.Escape, MoveMapTypes.Button, 3);
            // A clone is pushed and kept in InputMap, which OnRemoveFromFolder pops.
            InputMap = playerMap.CloneInputMap();
            InputManager.Instance.PushInputMap(InputMap);

            // From here the engine calls ProcessTick every tick. OnRemoveFromFolder removes the
            // menu again.
            ProcessList.Instance.AddTickCallback(this);
        } 

        #region Overrides
        /// <summary>
        /// Calls base first, then reverses setupInputMap by popping the pushed map and leaving the
        /// process list, then pops the menu's dialog.
        /// </summary>
        public override void OnRemoveFromFolder()
        {
            base.OnRemoveFromFolder();
            InputManager.Instance.PopInputMap(this.InputMap);
            ProcessList.Instance.RemoveObject(this);
            GUICanvas.Instance.PopDialogControl(this);
        }

        public override void OnAddToFolder()
        {
            base.OnAddToFolder();
        }
        #endregion

        #region Properties
        public List<GUIButton> Buttons
        {
            get
            {
                return _choices;
            }
        }
        #endregion

        /// <summary>
        /// Fires the delegate of the button at _currentSelection directly, without checking each
        /// button's Selected flag as Select does.
        /// </summary>
        public void select()
        {
            _choices[_currentSelection].OnSelectedDelegate.Invoke();
        }

        /// <summary>
        /// Clamps at the last button rather than wrapping. Focus is reapplied even when the index
        /// did not change.
        /// </summary>
        public void moveDown()
        {
            if (_currentSelection < _choices.Count - 1)
            {
                _currentSelection++;
            }
            for (int x = 0; x < _choices.Count; x++)
            {
                _choices[x].OnLoseFocus(null);
            }
            _choices[_currentSelection].OnGainFocus(null);
        }

        public void moveUp()
        {
            if (_currentSelection > 0)
            {
                _currentSelection--;
            }
            for (int x = 0; x < _choices.Count; x++)
            {
                _choices[x].OnLoseFocus(null);
            }
            _choices[_currentSelection].OnGainFocus(null);
        }

        /// <summary>
        /// Only one action runs per tick, because the checks form an else-if chain in priority
        /// order: stick up, stick down, select, D-pad or key up, D-pad or key down, Start or
        /// Escape.
        /// </summary>
        public virtual void ProcessTick(Move move, float elapsed)
        {
            // Switch to next selection if we are doing any of input events
            if (move != null)
            {
                // Left stick
                var sticks = move.Sticks;
                // Edge detection on the stick: with Y = 0.8 now and 0.2 last tick the menu moves
                // up once. On the next tick the previous value is 0.8, so it does not repeat while
                // the stick is held.
                if (sticks[0].Y > 0.5 && previousState.ThumbSticks.Left.Y < 0.5)
                {
                    MoveUp();
                }
                else if (move.Sticks[0].Y < -0.5 && previousState.ThumbSticks.Left.Y > -0.5)
                {
                    MoveDown();
                }
                else if (move.Buttons[0].Pushed && previousState.Buttons.A != ButtonState.Pressed && previousKeyboard.IsKeyDown(Keys.Enter) == false)
                {
                    // Fires only if neither A nor Enter was down on the previous frame, so a press
                    // carried over from before the menu appeared is ignored.
                    Select();
                }
                // DPad Up or Keyboard Up Button
                else if (move.Buttons[1].Pushed && previousState.DPad.Up != ButtonState.Pressed && previousKeyboard.IsKeyDown(Keys.Up) == false)
                {
                    MoveUp();
                }
                // DPad Down or Keyboard Down Button
                else if (move.Buttons[2].Pushed && previousState.DPad.Down != ButtonState.Pressed && previousKeyboard.IsKeyDown(Keys.Down) == false)
                {
                    MoveDown();

                }


                // Start Button
                else if (move.Buttons[3].Pushed && previousState.Buttons.Start != ButtonState.Pressed && previousKeyboard.IsKeyDown(Keys.Escape) == false)
                {
                    // Start or Escape toggles pause, which has the same effect as the Resume
                    // button.
                    Game.Instance.TogglePause();
                }

            }

            // Update the display
            for (int x = 0; x < _choices.Count; x++)
            {
                // Focus is reset on every tick, even when move is null, so the highlight always
                // follows _currentSelection.
                _choices[x].OnLoseFocus(null);
            }
            _choices[_currentSelection].OnGainFocus(null);


            // Set previous state
            previousState = Game.Instance.ThisPadState;
            previousKeyboard = Game.Instance.CurrentKeyboardState;
        }

        /// <summary>
        /// Left empty: the menu has nothing to interpolate between ticks.
        /// </summary>
        public virtual void InterpolateTick(float k)
        {
        }

        public override bool OnInputEvent(ref TorqueInputDevice.InputEventData data)
        {
            return base.OnInputEvent(ref data);
        }

        #region Main menu button delegates
        void onResume_Select()
        {
                Game.Instance.TogglePause();
        }

        /// <summary>
        /// Pops the menu, unpauses, restarts the level and then clears TempCash.
        /// </summary>
        void onRestart_Select()
        {
            GUICanvas.Instance.PopDialogControl(Instance.GUI);
            Game.Instance.setPaused(false);
            Game.Instance.restartLevel();
            GamerClass.Instance.TempCash = 0;
        }
        /// <summary>
        /// Returns to the main menu. It pops the menu, unpauses, marks the game over and unloads
        /// the last scene. It then replaces the playing music cue with the menu theme and clears
        /// TempCash.
        /// </summary>
        void onMainMenu_Select()
        {
            GUICanvas.Instance.PopDialogControl(Instance.GUI);
            Game.Instance.setPaused(false);
            Game.Instance.GameIsOver = true;
            Game.Instance.SceneLoader.UnloadLastScene();
            Game.Instance.Music.Stop(AudioStopOptions.AsAuthored);
            // The cue returned here becomes Game.Instance.Music, so the next Stop call acts on the
            // menu theme.
            Game.Instance.Music = Game.Instance.SoundMan.PlaySound("menu", "Menu_Theme");
            GamerClass.Instance.TempCash = 0;
        }

        void onExitGame_Select()
        {
            Game.Instance.Exit();
        }

        /// <summary>
        /// Does nothing at the last button. Focus is only changed when the index actually moves.
        /// </summary>
        void MoveDown()
        {
            if (_currentSelection < _choices.Count - 1)
            {
                for (int x = 0; x < _choices.Count; x++)
                {
                    _choices[x].OnLoseFocus(null);
                }
                _currentSelection++;
                _choices[_currentSelection].OnGainFocus(null);
            }
        }
        /// <summary>
        /// The upward counterpart of MoveDown. It stops at index 0 with focus untouched.
        /// </summary>
        void MoveUp()
        {
            if (_currentSelection > 0)
            {
                for (int x = 0; x < _choices.Count; x++)
                {
                    _choices[x].OnLoseFocus(null);
                }
                _currentSelection--;
                _choices[_currentSelection].OnGainFocus(null);
            }
        }

        /// <summary>
        /// Acts on every button whose Selected flag is set, not on _currentSelection. With no
        /// selected button nothing happens.
        /// </summary>
        void Select()
        {

            foreach (MyMenuButton button in _choices)
            {
                if (button.Selected)
                {
                    // The menu's move manager is cleared before the delegate runs.
                    ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
                    // getID is used as the list index, which holds because each id was assigned in
                    // Add order.
                    _choices[button.getID].OnSelectedDelegate.Invoke();
                }
            }
        }
        #endregion

        /// <summary>
        /// The full-screen parent control. The restart and main-menu delegates pop it from the
        /// canvas.
        /// </summary>
        public GUIControl GUI
        {
            get { return _parent; }
        }
    }
}
