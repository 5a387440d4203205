using GarageGames.Torque.Core;
using GarageGames.Torque.Input;
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.PlatFramework.Input;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Input;
using System;


namespace DalteFen
{
    /// <summary>
    /// Maps gamepad and keyboard input to actor movement, jump and pause. It registers itself with
    /// the game's player list on construction.
    /// </summary>
    public class PlayerController : ActorController, ITickObject
    {
        GamePadState previousState;
        KeyboardState previousKeyboard;
        private InputMap inputMap;

        public PlayerController()
        {
            // Ticks for this controller are tied to this object, then the input map binds its
            // MoveManager.
            ProcessList.Instance.AddTickCallback(this, this);
            Game.Instance.Players.Add(this);
            _setupInputMap();
        }

        public virtual void ProcessTick(Move move, float elapsed)
        {





            if (move != null)
            {
                // Horizontal Movement
                if (move.Sticks[0].X < -0.25 || move.Buttons[1].Pushed)
                {
                    // A stick deadzone of 0.25: small tilts below this fall through to
                    // _horizontalStop.
                    _moveLeft();
                }
                else if (move.Sticks[0].X > 0.25 || move.Buttons[2].Pushed)
                {
                    _moveRight();
                }
                else
                {
                    _horizontalStop();
                }


                // Vertical Movement
                /* We do the up and down controls separately because we chose
                 * that the up and down movements would end instantly
                 * provided that they are releasd when the Ixbebex is in the 
                 * air.
                 */
                bool movingDown = false;
                // Down takes priority over up when both are pressed.
                if (move.Sticks[0].Y < -0.25 || move.Buttons[4].Pushed)
                {
                    //down key or button is pressed
                    _moveDown();

                    // Records that down was held this tick, so a jump in the same tick also
                    // performs _jumpDown.
                    movingDown = true;

                }
                else
                {
                    if (move.Sticks[0].Y > 0.25 || move.Buttons[3].Pushed)
                    {
                        //up key or button is pressed
                        _moveUp();
                    }
                    else
                    {
                        //up/down keys and buttons are released
                        _verticalStop();
                    }
                }



                // Jump and pause are exclusive within a tick; jump wins if both are pushed.
                if (move.Buttons[0].Pushed)
                {
                    _jump();

                    if (movingDown)
                    {
                        _jumpDown();
                    }
                }
                else if (move.Buttons[5].Pushed)
                {
                    // Pause toggles only on a new press, so holding Start or Enter does not toggle
                    // it every tick.
                    if (previousState.Buttons.Start != ButtonState.Pressed && !previousKeyboard.IsKeyDown(Keys.Enter))
                    {
                    Game.Instance.TogglePause();
                    }
                }
            }
            // Stored after processing, so the next tick compares against this tick's state.
            previousState = Game.Instance.ThisPadState;
            previousKeyboard = Game.Instance.CurrentKeyboardState;


            
        }


        public InputMap getInputMap()
        {
            return inputMap;
        }

        public void clearInputMap()
        {
            ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
        }


        virtual public void InterpolateTick(float k)
        {
        }

        protected void _setupInputMap()
        {
            // Create our MoveManager and set it as this object's MoveManager
            MoveManager newMoveManager = new MoveManager();
            ProcessList.Instance.SetMoveManager(this, newMoveManager);

            // Create an input map for the player
            inputMap = new InputMap();
            inputMap.MoveManager = newMoveManager;
            // The player index selects the gamepad, e.g. player 1 uses "gamepad1". The keyboard is
            // shared by all players.
            int playerNumber = Convert.ToInt32(Game.Instance.CurrentPlayer);
            inputMap.Name = "Player Input Map " + playerNumber;

            // Find the player's device input for keys and gamepad
            int gamepadDevice = InputManager.Instance.FindDevice("gamepad"+playerNumber);
            int keyboardDevice = InputManager.Instance.FindDevice("keyboard");

            // Bind controller input methods for jumping, movement and pausing
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.LeftThumbX, MoveMapTypes.StickAnalogHorizontal, 0);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.LeftThumbY, MoveMapTypes.StickAnalogVertical, 0);
            // Button slots: 0 jump, 1 left, 2 right, 3 up, 4 down, 5 pause. ProcessTick reads
            // these indices, so they must stay in step.
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.A, MoveMapTypes.Button, 0);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.Left, MoveMapTypes.Button, 1);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.Right, MoveMapTypes.Button, 2);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.Up, MoveMapTypes.Button, 3);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.Down, MoveMapTypes.Button, 4);
            inputMap.BindMove(gamepadDevice, (int)GamePadInput.Start, MoveMapTypes.Button, 5);
            



            inputMap.BindMove(keyboardDevice, (int)Keys.Left, MoveMapTypes.Button, 1);
            inputMap.BindMove(keyboardDevice, (int)Keys.Right, MoveMapTypes.Button, 2);
            inputMap.BindMove(keyboardDevice, (int)Keys.Up, MoveMapTypes.Button, 3);
            inputMap.BindMove(keyboardDevice, (int)Keys.Down, MoveMapTypes.Button, 4);
            inputMap.BindMove(keyboardDevice, (int)Keys.Enter, MoveMapTypes.Button, 5);
            // Space is bound to jump, slot 0, and Enter to pause, slot 5.
            inputMap.BindMove(keyboardDevice, (int)Keys.Space, MoveMapTypes.Button, 0);

            // push the our input map onto InputManager (NOTE: send the input map as a clone)
            InputManager.Instance.PushInputMap(inputMap.CloneInputMap());
        }


    }
}
