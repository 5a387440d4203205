/*
 * Shows a full-screen controls image and leaves it for the main menu when a confirm input arrives.
 * The constructor applies the bitmap style and image, builds an input map that routes gamepad A
 * and the keyboard Enter key to move button 0, and registers for ticks. Each tick, ProcessTick
 * reads that button and compares it with the pad and keyboard states saved on the previous tick.
 * OnScreenFinished then releases the move manager and replaces the canvas content with a new
 * GuiMainMenu.
 */
using System;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Core;
using GarageGames.Torque.Input;
using GarageGames.Torque.Util;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DalteFen
{
    class Controls : GUIBitmap, IGUIScreen, ITickObject
    {
        /// <summary>
        /// Pad and keyboard snapshots from the end of the previous tick, used to tell a fresh press
        /// from one still held.
        /// </summary>
        GamePadState previousState;
        KeyboardState previousKeyboard;

        public Controls(string ImagePath)
        {
            GUIBitmapStyle bmpstyle = new GUIBitmapStyle();
            bmpstyle.SizeToBitmap = false;
            bmpstyle.PreserveAspectRatio = true;
            Style = bmpstyle;
            Bitmap = "data\\images\\controls";
            Size = new Vector2(800, 600);
            Name = "GUIControls";
            setupInputMap();
            ProcessList.Instance.AddTickCallback(this);
        }

        void InitializeSplashScreen(string ImagePath)
        {
        }

        private void setupInputMap()
        {
            // Create our MoveManager and set it as this object's MoveManager
            MoveManager newMoveManager = new MoveManager();
            // The move manager is registered against this object so that OnScreenFinished can look
            // it up and clear it later.
            ProcessList.Instance.SetMoveManager(this, newMoveManager);

            // Create an input map for the player
            InputMap inputMap = new InputMap();
            inputMap.MoveManager = newMoveManager;
            int playerNumber = Convert.ToInt32(Game.Instance.CurrentPlayer);
            inputMap.Name = "Player Input Map " + playerNumber;

            // Find the player's gamepad device
            int gamepadDevice = InputManager.Instance.FindDevice("gamepad" + playerNumber);

            // Bind the confirm button
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.A, MoveMapTypes.Button, 0);
            int keyboardDevice = InputManager.Instance.FindDevice("keyboard");
            // Enter is bound to the same slot, 0, as gamepad A, so either input sets buttons[0] in
            // ProcessTick.
            inputMap.BindMove(keyboardDevice, (int)Keys.Enter, MoveMapTypes.Button, 0);

            // push the our input map onto InputManager (NOTE: send the input map as a clone)
            InputManager.Instance.PushInputMap(inputMap.CloneInputMap());
        }

        virtual public void ProcessTick(Move move, float elapsed)
        {
            if (move != null)
            {
                ReadOnlyArray<MoveButton> buttons = move.Buttons;

                MoveButton button = buttons[0];
                if (button.Pushed)
                {
                    
                    // The switch happens only on a fresh press. If A or Enter was already down on
                    // the previous tick, as when the key that opened this screen is still held,
                    // nothing happens.
                    if (previousState.Buttons.A != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Enter))
                    {
                        OnScreenFinished();
                    }
                }
            }

            // The snapshots are saved after the check, so the next tick compares against this
            // tick's state.
            previousState = Game.Instance.ThisPadState;
            previousKeyboard = Game.Instance.CurrentKeyboardState;
        }

        virtual public void InterpolateTick(float k)
        {
        }

        public void OnScreenFinished()
        {
            // The move manager is cleared before the menu is created, so this screen's input
            // mapping no longer produces moves.
            ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
            GuiMainMenu mainMenu = new GuiMainMenu();
            GUICanvas.Instance.SetContentControl(mainMenu);
            
        }

    }
}
