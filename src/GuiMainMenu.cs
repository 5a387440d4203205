/*
 * Builds the main menu: a titled background with five buttons stacked vertically. The last button,
 * which opens the run-time screen, is visible and reachable only once
 * GamerClass.Instance.CompletedBonus is set. The constructor binds the current player's left
 * stick, A and d-pad, plus Enter and the arrow keys, into move slots, then registers for ticks and
 * pushes itself as a dialog. Each ProcessTick turns edges in those slots into MoveUp, MoveDown or
 * Select, which change _currentSelection and move focus. Select runs the chosen button's delegate,
 * which loads a save, switches screens, starts the credits level or exits.
 */
using System;
using System.Collections.Generic;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using GarageGames.Torque.Util;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Platform;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace DalteFen
{
    class GuiMainMenu : GUIBitmap, IGUIScreen, ITickObject
    {
        /// <summary>
        /// Assigned to OnGUIWake in the constructor; its body is empty, so waking the menu runs no
        /// extra setup.
        /// </summary>
        public void OnMainScreenWake(GUIControl mainGUI)
        {

        }

        #region Menu Logic

        private GamePadState previousState;
        private KeyboardState previousKeyboard;
        /// <summary>
        /// Index into _buttons of the focused entry, kept in range by MoveUp and MoveDown.
        /// </summary>
        private int _currentSelection = 0;
        List<GUIButton> _buttons = new List<GUIButton>();

        public GuiMainMenu()
        {
            Name = "GuiMainMenu";

            GUIBitmapStyle style = new GUIBitmapStyle();
            style.SizeToBitmap = false;
            style.PreserveAspectRatio = true;
            Style = style;

            Bitmap = "data\\images\\mainMenu";
            Size = new Vector2(800, 600);

            OnGUIWake = new OnWakeDelegate(OnMainScreenWake);

            // Same 400-pixel centred column as the other screens. Buttons sit at startX - 50, 75
            // pixels apart from startY - 75 (Select Level) down to startY + 225 (time entry),
            // matching their order in _buttons.
            float startX = (Game.Instance.GraphicsDevice.Viewport.Width - 400) / 2;
            float startY = Game.Instance.GraphicsDevice.Viewport.Height / 2 - 25;

            GUITextStyle textStyle = new GUITextStyle();
            textStyle.FontType = "data\\font\\MenuFont.spritefont";
            textStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            textStyle.SizeToText = true;
            textStyle.Alignment = TextAlignment.JustifyLeft;

            GUIText title = new GUIText();
            title.Name = "TitleText";
            title.Position = new Vector2(startX + 35, startY - 250);
            title.Style = textStyle;
            title.Text = "DalteFen:";
            title.Visible = true;
            title.Folder = this;

            GUIText title2 = new GUIText();
            title2.Name = "TitleText2";
            title2.Position = new Vector2(startX - 70, startY - 175);
            title2.Style = textStyle;
            title2.Text = "Notebook Adventures";
            title2.Visible = true;
            title2.Folder = this;

            MyMenuButton creditsButton = new MyMenuButton("Credits", (int)ButtonID.CREDITS);
            creditsButton.Position = new Vector2(startX - 50, startY);
            creditsButton.Size = new Vector2(500, 70);
            creditsButton.Visible = true;
            creditsButton.Folder = this;
            creditsButton.ButtonText = "Credits";
            creditsButton.OnSelectedDelegate = onCredits_Select;

            MyMenuButton levelsButton = new MyMenuButton("Select Level", (int)ButtonID.LEVELS);
            levelsButton.Position = new Vector2(startX - 50, startY - 75);
            levelsButton.Size = new Vector2(500, 70);
            levelsButton.Visible = true;
            levelsButton.Folder = this;
            levelsButton.OnSelectedDelegate = onLevels_Select;

            MyMenuButton controlsButton = new MyMenuButton("How to Play", (int)ButtonID.CONTROLS);
            controlsButton.Position = new Vector2(startX - 50, startY + 75);
            controlsButton.Size = new Vector2(500, 70);
            controlsButton.Visible = true;
            controlsButton.Folder = this;
            controlsButton.OnSelectedDelegate = onControls_Select;

            MyMenuButton quitButton = new MyMenuButton("Exit Game", (int)ButtonID.QUIT);
            quitButton.Position = new Vector2(startX - 50, startY + 150);
            quitButton.Size = new Vector2(500, 70);
            quitButton.Visible = true;
            quitButton.Folder = this;
            quitButton.OnSelectedDelegate = onQuit_Select;

            MyMenuButton timeButton = new MyMenuButton("Your time", (int)ButtonID.TIME);
            timeButton.Position = new Vector2(startX - 50, startY + 225);
            timeButton.Size = new Vector2(500, 70);

            // The time entry is added to the list even when hidden; MoveDown is what keeps the
            // selection from landing on it.
            if (GamerClass.Instance.CompletedBonus)
            {
                timeButton.Visible = true;
            }
            else
            {
                timeButton.Visible = false;
            }
            timeButton.Folder = this;
            timeButton.OnSelectedDelegate = onTime_Select;

            // The list order, not the creation order, defines navigation: index 0 is "Select
            // Level" (levelsButton), then Credits, How to Play, Exit Game, and the time entry last.
            _buttons.Add(levelsButton);
            _buttons.Add(creditsButton);
            _buttons.Add(controlsButton);
            _buttons.Add(quitButton);
            _buttons.Add(timeButton);

            // Focus is cleared on every button before index 0 gets it, so only one entry starts
            // highlighted.
            for (int i = 0; i < _buttons.Count; i++)
                _buttons[i].OnLoseFocus(null);

            _buttons[_currentSelection].OnGainFocus(null);
            SetupInputMap();
            ProcessList.Instance.AddTickCallback(this, this);
            GUICanvas.Instance.PushDialogControl(this, 0);
            // Set here on every menu construction; onCredits_Select clears it when leaving for the
            // credits level.
            Game.Instance._inMenu = true;
        }

        /// <summary>
        /// Each tick handles at most one action, tested in the order stick up, stick down, select,
        /// d-pad/arrow up, d-pad/arrow down. A stick move fires only when the stick passes ±0.5
        /// while last tick's thumbstick had not, so a stick held at 0.9 moves one entry, not one
        /// per tick. Button slots are shared by pad and keyboard, so each press test also checks
        /// that neither last tick's pad button nor its key was down.
        /// </summary>
        public virtual void ProcessTick(Move move, float elapsed)
        {
            if (move != null)
            {
                ReadOnlyArray<MoveStick> sticks = move.Sticks;
                MoveStick stick = sticks[0];
                if (stick.Y > 0.5 && previousState.ThumbSticks.Left.Y < 0.5)
                {
                    MoveUp();
                }
                else if (move.Sticks[0].Y < -0.5 && previousState.ThumbSticks.Left.Y > -0.5)
                {
                    MoveDown();
                }
                else if (move.Buttons[0].Pushed && previousState.Buttons.A != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Enter))
                {
                    Select();
                }
                else if (move.Buttons[3].Pushed && previousState.DPad.Up != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Up))
                {
                    MoveUp();
                }
                else if (move.Buttons[4].Pushed && previousState.DPad.Down != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Down))
                {
                    MoveDown();
                }
            }
            // Focus is reapplied every tick, even without input, so the highlighted button always
            // matches _currentSelection.
            for (int i = 0; i < _buttons.Count; i++)
                _buttons[i].OnLoseFocus(null);

            _buttons[_currentSelection].OnGainFocus(null);

            // Saved after input is handled so the next tick compares against this tick's state.
            previousState = Game.Instance.ThisPadState;
            previousKeyboard = Game.Instance.CurrentKeyboardState;
        }

        public virtual void InterpolateTick(float k)
        {
            // Do nothing
        }
               
        /// <summary>
        /// Passes every input event to the base class unchanged.
        /// </summary>
        public override bool OnInputEvent(ref TorqueInputDevice.InputEventData data)
        {
            return base.OnInputEvent(ref data);
        }

        /// <summary>
        /// Slot layout read by ProcessTick: stick 0 is the left thumbstick, button 0 is A or Enter,
        /// button 3 is d-pad Up or the Up key, and button 4 is d-pad Down or the Down key.
        /// </summary>
        private void SetupInputMap()
        {
            MoveManager mm = new MoveManager();
            ProcessList.Instance.SetMoveManager(this, mm);

            InputMap inputMap = new InputMap();
            inputMap.MoveManager = mm;
            int playerNumber = Convert.ToInt32(Game.Instance.CurrentPlayer);

            inputMap.Name = "Player Input Map " + playerNumber;
            

            int gamepad = InputManager.Instance.FindDevice("gamepad" + playerNumber);
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.LeftThumbX, MoveMapTypes.StickAnalogHorizontal, 0);
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.LeftThumbY, MoveMapTypes.StickAnalogVertical, 0);
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.A, MoveMapTypes.Button, 0);
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.Up, MoveMapTypes.Button, 3);
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.Down, MoveMapTypes.Button, 4);

            int keyboard = InputManager.Instance.FindDevice("keyboard");
            inputMap.BindMove(keyboard, (int)Keys.Enter, MoveMapTypes.Button, 0);
            inputMap.BindMove(keyboard, (int)Keys.Up, MoveMapTypes.Button, 3);
            inputMap.BindMove(keyboard, (int)Keys.Down, MoveMapTypes.Button, 4);

            // The menu pushes the clone it keeps; OnRemoveFromFolder pops with that reference.
            InputMap = inputMap.CloneInputMap();
            InputManager.Instance.PushInputMap(InputMap);
        }

        /// <summary>
        /// Runs when the menu is removed from its folder, undoing the input map push and tick
        /// registration made in the constructor, after the base handling.
        /// </summary>
        public override void OnRemoveFromFolder()
        {
            base.OnRemoveFromFolder();
            InputManager.Instance.PopInputMap(InputMap);
            ProcessList.Instance.RemoveObject(this);
        }

        /// <summary>
        /// Moves down one entry unless already on the last. When the bonus is not completed, index
        /// Count - 2 is also a stop: with five entries that is Exit Game at index 3, so the hidden
        /// time entry at index 4 is never focused.
        /// </summary>
        private void MoveDown()
        {
            if (_currentSelection < _buttons.Count - 1)
            {
                if (_currentSelection == _buttons.Count - 2 && GamerClass.Instance.CompletedBonus == false)
                {
                    return;
                }
                else
                {
                    for (int i = 0; i < _buttons.Count; i++)
                        _buttons[i].OnLoseFocus(null);
                    _currentSelection++;
                    _buttons[_currentSelection].OnGainFocus(null);
                }
            }
        }

        /// <summary>
        /// Moves up one entry unless already at index 0, the top of the list.
        /// </summary>
        private void MoveUp()
        {
            if (_currentSelection > 0)
            {
                for (int i = 0; i < _buttons.Count; i++)
                _buttons[i].OnLoseFocus(null);
                _currentSelection--;
                _buttons[_currentSelection].OnGainFocus(null);
            }
        }

        /// <summary>
        /// Finds the button marked Selected and clears this menu's move manager so no further moves
        /// reach it. It then invokes the delegate of the list entry at index getID rather than b's
        /// own, so each button's ID must equal its position in _buttons for the intended action to
        /// run.
        /// </summary>
        private void Select()
        {
            foreach (MyMenuButton b in _buttons)
            {
                if (b.Selected)
                {
                    ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
                    _buttons[b.getID].OnSelectedDelegate();
                }
            }
        }

        private void onLevels_Select()
        {
            // Progress is loaded from "<gamertag>.sav" before the level screen opens, under the
            // gamertag signed in on the title screen.
            Game.StorageDevice.Load("Save", Game.Instance.SignedInTag + ".sav", new EasyStorage.FileAction(Game.Instance.doLoad));
            // The level screen replaces the menu as canvas content.
            GUISelectLevel selectLevel = new GUISelectLevel();
            GUICanvas.Instance.SetContentControl(selectLevel);
        }
        private void onCredits_Select()
        {
            // Loads the same save as the level path, then starts the credits level and clears
            // _inMenu, reversing what the constructor set.
            Game.StorageDevice.Load("Save", Game.Instance.SignedInTag + ".sav", new EasyStorage.FileAction(Game.Instance.doLoad));
            Game.Instance.loadLevel("Credits", Game.Instance.CreditsLevel);
            Game.Instance._inMenu = false;
        }

        private void onControls_Select()
        {
            // Shows the how-to-play image as the new content control.
            Controls controls = new Controls("data\\images\\controls");
            GUICanvas.Instance.SetContentControl(controls);
        }

        private void onQuit_Select()
        {
            // Asks the engine to shut down the game.
            TorqueEngineComponent.Instance.Exit();
        }

        private void onTime_Select()
        {
            // Opens the time and death summary; its OnScreenFinished builds a fresh menu on
            // return.
            CongratulationsScreen cs = new CongratulationsScreen();
            GUICanvas.Instance.SetContentControl(cs);
        }
        #endregion Menu Logic
    }
}
