/*
 * Shows the bonus-completion screen. It lays text labels over the menu background, filling in the
 * run time from GamerClass.Instance.TotalTime and a message picked by Game.Instance.Deaths. The
 * constructor then installs an input map and registers the screen for ticks. ProcessTick watches
 * gamepad A, while Enter is bound directly to OnScreenFinished. OnScreenFinished undoes that
 * registration, restarts the menu music if it has stopped, and replaces the canvas content with a
 * new GuiMainMenu.
 */
using System;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.Platform;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DalteFen
{
    class CongratulationsScreen : GUIBitmap, IGUIScreen, ITickObject
    {
        #region Screen Logic

        /// <summary>
        /// Gamepad state saved at the end of each ProcessTick, so the next tick can tell a new
        /// press of A from one still held since the previous tick.
        /// </summary>
        private GamePadState previousState;

        public CongratulationsScreen()
        {
            Name = "Congratulations Screen";
            Size = new Vector2(800, 600);

            Bitmap = "data\\images\\mainMenu";

            // startX is the left edge of a 400-pixel-wide column centred in the viewport, and
            // startY sits 25 pixels above the vertical middle; every label below is offset from
            // these two. Example: an 800x600 viewport gives startX 200 and startY 275.
            float startX = (Game.Instance.GraphicsDevice.Viewport.Width - 400) / 2;
            float startY = (Game.Instance.GraphicsDevice.Viewport.Height/2 - 25);

            GUIBitmapStyle style = new GUIBitmapStyle();
            style.SizeToBitmap = false;
            style.PreserveAspectRatio = true;
            Style = style;

            // TotalTime is treated as milliseconds and split into parts, each subtracting the
            // larger units already taken, with every cast truncating. Example: 3,725,500 gives
            // hours 1, minutes (62.09 - 60) → 2, seconds (3725.5 - 3600 - 120) → 5 and
            // milliseconds 500, shown as 01:02:05:500.
            int hours = (int)(GamerClass.Instance.TotalTime / 3600000f);
            int minutes = (int)(GamerClass.Instance.TotalTime / 60000f - (hours * 60));
            int seconds = (int)(GamerClass.Instance.TotalTime / 1000f - (hours * 3600) - (minutes * 60));
            int miliseconds = (int)(GamerClass.Instance.TotalTime % 1000f);

            GUITextStyle textStyle = new GUITextStyle();
            textStyle.FontType = "data\\font\\MenuFont.spritefont";
            textStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            textStyle.SizeToText = true;
            textStyle.Alignment = TextAlignment.JustifyCenter;

            GUITextStyle smallTextStyle = new GUITextStyle();
            smallTextStyle.FontType = "data\\font\\MenuFontSmall.spritefont";
            smallTextStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            smallTextStyle.SizeToText = true;
            smallTextStyle.Alignment = TextAlignment.JustifyCenter;

            GUIText title = new GUIText();
            title.Name = "TitleText";
            title.Position = new Vector2(startX + 5, startY - 250);
            title.Style = textStyle;
            title.Text = "Congratulations!";
            title.Visible = true;
            title.Folder = this;

            GUIText title2 = new GUIText();
            title2.Name = "TitleText";
            title2.Position = new Vector2(startX - 25, startY - 190);
            title2.Style = textStyle;
            title2.Text = "You just beat the";
            title2.Visible = true;
            title2.Folder = this;

            GUIText title3 = new GUIText();
            title3.Name = "TitleText";
            title3.Position = new Vector2(startX - 130, startY - 130);
            title3.Style = textStyle;
            title3.Text = "bonus Notebook Adventure!";
            title3.Visible = true;
            title3.Folder = this;

            GUIText displayTime = new GUIText();
            displayTime.Name = "TimeText";
            displayTime.Position = new Vector2(startX + 25, startY - 50);
            displayTime.Style = textStyle;
            // Pads hours, minutes and seconds to two digits and milliseconds to three; a value
            // with more digits, such as 123 hours, prints in full rather than being cut.
            displayTime.Text = "in: " + String.Format("{0:00}:{1:00}:{2:00}:{3:000}", hours, minutes, seconds, miliseconds);
            displayTime.Visible = true;
            displayTime.Folder = this;

            // The two death labels get their text in the branches below and their position only
            // afterwards, once their size is known.
            GUIText displayDeaths = new GUIText();
            displayDeaths.Name = "DeathText";
            displayDeaths.Style = smallTextStyle;
            displayDeaths.Visible = true;
            displayDeaths.Folder = this;

            GUIText displayDeaths2 = new GUIText();
            displayDeaths2.Folder = this;
            displayDeaths2.Name = "DeathText2";
            displayDeaths2.Style = smallTextStyle;
            displayDeaths2.Visible = true;

            // Wording is chosen by death-count band: 0, 1–49 (singular "time" only for exactly 1),
            // 50–99, 100–199, 200–399, and 400 or more; every band except zero prints the count.
            if (Game.Instance.Deaths == 0)
            {
                displayDeaths.Text = "and an ungodly performance";
                displayDeaths2.Text = "with not even a single death!";
            }
            else if (Game.Instance.Deaths < 50)
            {
                displayDeaths.Text = "and you did extremely well!";
                if (Game.Instance.Deaths == 1)
                    displayDeaths2.Text = "You only died " + Game.Instance.Deaths + " time!";
                else
                    displayDeaths2.Text = "You only died " + Game.Instance.Deaths + " times!";
            }
            else if (Game.Instance.Deaths < 100)
            {
                displayDeaths.Text = "and you did pretty well!";
                displayDeaths2.Text = "You only died " + Game.Instance.Deaths + " times!";
            }
            else if (Game.Instance.Deaths < 200)
            {
                displayDeaths.Text = "and you didn't do too badly!";
                displayDeaths2.Text = "You only died " + Game.Instance.Deaths + " times!";
            }
            else if (Game.Instance.Deaths < 400)
            {
                displayDeaths.Text = "and you died " + Game.Instance.Deaths + " times.";
                displayDeaths2.Text = "Thats not bad!";
            }
            else
            {
                displayDeaths.Text = "and you died " + Game.Instance.Deaths + " times.";
                displayDeaths2.Text = "Points for not giving up!";
            }
            // Positions are computed only after Text is set, because SizeToText makes Size follow
            // the text. Subtracting half the width centres each line on startX + 215, and the
            // second line sits 5 pixels below the bottom of the first.
            displayDeaths.Position = new Vector2(startX + 215 - displayDeaths.Size.X / 2, startY + 25);
            displayDeaths2.Position = new Vector2(startX + 215 - displayDeaths2.Size.X / 2, startY + 30 + displayDeaths.Size.Y);

            GUIText title4 = new GUIText();
            title4.Name = "TitleText2";
            title4.Position = new Vector2(startX, startY+130);
            title4.Style = smallTextStyle;
            title4.Text = "Snap a photo of this to";
            title4.Visible = true;
            title4.Folder = this;

            GUIText title5 = new GUIText();
            title5.Name = "TitleText2";
            title5.Position = new Vector2(startX-55, startY + 170);
            title5.Style = smallTextStyle;
            title5.Text = "show off your awesomeness!";
            title5.Visible = true;
            title5.Folder = this;

            setupInputMap();

            // Registers for ProcessTick calls; OnScreenFinished removes this registration again.
            ProcessList.Instance.AddTickCallback(this);
        }

        /// <summary>
        /// Creates a move manager tied to this screen and binds the current player's gamepad A to
        /// move button 0. Keyboard Enter becomes a command that calls OnScreenFinished directly. A
        /// clone of the map is pushed and kept in InputMap, and OnScreenFinished pops that same
        /// reference.
        /// </summary>
        private void setupInputMap()
        {
            MoveManager mm = new MoveManager();
            ProcessList.Instance.SetMoveManager(this, mm);

            InputMap inputMap = new InputMap();
            inputMap.MoveManager = mm;
            // CurrentPlayer is converted to an integer used both in the map name and in the
            // gamepad device name looked up below.
            int playerNumber = Convert.ToInt32(Game.Instance.CurrentPlayer);

            inputMap.Name = "Player Input Map " + playerNumber;

            int gamepad = InputManager.Instance.FindDevice("gamepad" + playerNumber);
            int keyboard = InputManager.Instance.FindDevice("keyboard");
            inputMap.BindMove(gamepad, (int)XGamePadDevice.GamePadObjects.A, MoveMapTypes.Button, 0);
            inputMap.BindCommand(keyboard, (int)Keys.Enter, null, OnScreenFinished);

            InputMap = inputMap.CloneInputMap();
            InputManager.Instance.PushInputMap(InputMap);
        }

        /// <summary>
        /// Button 0 carries only gamepad A here, since Enter goes through the command binding
        /// instead. The screen finishes on a tick where A is pushed and the previous tick's pad
        /// state did not have A pressed, so holding A counts as one press.
        /// </summary>
        public virtual void ProcessTick(Move move, float elapsed)
        {
            if (move != null)
            {
                ReadOnlyArray<MoveButton> buttons = move.Buttons;
                {
                    MoveButton button = buttons[0];
                    if (button.Pushed)
                    {
                        if (previousState.Buttons.A != ButtonState.Pressed)
                        {
                            OnScreenFinished();
                        }
                    }
                }
            }
            // Updated on every tick, including ticks with no move, so the next comparison uses the
            // latest pad state.
            previousState = Game.Instance.ThisPadState;
        }

        public virtual void InterpolateTick(float k)
        {
            // Do nothing
        }

        /// <summary>
        /// Tears down what the constructor set up: clears this screen's move manager, pops the
        /// pushed map clone and removes the tick callback. Only then is a GuiMainMenu created,
        /// whose constructor pushes its own map and callback.
        /// </summary>
        public void OnScreenFinished()
        {
            ProcessList.Instance.ClearMoveManager(ProcessList.Instance.GetMoveManager(this));
            InputManager.Instance.PopInputMap(InputMap);
            ProcessList.Instance.RemoveObject(this);

            // Music restarts only when the current track has stopped; a track still playing
            // carries on.
            if (Game.Instance.Music.IsStopped)
            {
                Game.Instance.Music = Game.Instance.SoundMan.PlaySound("menu", "Menu_Theme");
            }
            GuiMainMenu mainMenu = new GuiMainMenu();
            GUICanvas.Instance.SetContentControl(mainMenu);
        }
        #endregion
    }
}
