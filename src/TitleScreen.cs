/*
 * Shows the title image with a blinking "Press start" label and starts the menu theme. Each tick,
 * ProcessTick moves a counter between 0 and 50 to toggle the label. Once the game no longer needs
 * a player, each tick calls SignInAndLoad. That method asks for sign-in if nobody is signed in,
 * otherwise loads the gamer's save, stops this screen's ticking and switches to the main menu.
 */
using System;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;
using GarageGames.Torque.T2D;
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.XNA;
using GarageGames.Torque.Util;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EasyStorage;
using GarageGames.Torque.PlatFramework.Inventory;
using GarageGames.Torque.SFX;


namespace DalteFen
{
    class TitleScreen: GUIBitmap, IGUIScreen, ITickObject
    {
        //Image offset calculation
        private float centerX = ((Game.Instance.GraphicsDevice.Viewport.Width) - 400)/2;
        /// <summary>
        /// Counts up to 50 while the label is shown, then back down to 0 while it is hidden.
        /// </summary>
        int timeOut = 0;
        bool flashing = true;
        /// <summary>
        /// Guards getSaveDevice so it is called only once, even though SignInAndLoad can run on
        /// every tick.
        /// </summary>
        bool runOnce = true;

        GUIText pressStart;

        public TitleScreen(string ImagePath)
        {
            GUIBitmapStyle bmpstyle = new GUIBitmapStyle();
            bmpstyle.SizeToBitmap = false;
            bmpstyle.PreserveAspectRatio = true;
            Style = bmpstyle;
            Bitmap = ImagePath;
            Size = new Vector2(800, 600);

            GUITextStyle textStyle = new GUITextStyle();
            textStyle.FontType = "data\\font\\MenuFont.spritefont";
            textStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            textStyle.SizeToText = true;
            textStyle.Alignment = TextAlignment.JustifyLeft;

            pressStart = new GUIText();
            pressStart.Style = textStyle;
            pressStart.Text = "Press start";
            // With an 1280-pixel-wide viewport, centerX = (1280 - 400) / 2 = 440, which places the
            // label at x 460, y 600.
            pressStart.Position = new Vector2(centerX + 20, 600);
            pressStart.Folder = this;
            pressStart.Visible = true;

            Name = "TitleScreen";

            ProcessList.Instance.AddTickCallback(this);

            Game.Instance.Music = Game.Instance.SoundMan.PlaySound("menu", "Menu_Theme");
            
        }

        virtual public void ProcessTick(Move move, float elapsed)
        {
            // Starting at 0 with flashing true, the label shows for ticks that raise timeOut to
            // 50. It then hides while timeOut falls back to 0, giving about 50 ticks on and 50
            // off.
            if (timeOut <= 50 && flashing)
            {
                pressStart.Visible = true;
                timeOut++;
            }
            else if(timeOut >= 0 && !flashing)
            {
                pressStart.Visible = false;
                timeOut--;
            }

            // The direction flips only at the ends, so the counter stays within 0 to 50.
            if (timeOut >= 50 && flashing)
            {
                flashing = false;
            }
            else if (timeOut <= 0 && !flashing)
            {
                flashing = true;
            }


            if (!Game.Instance.NeedsPlayer)
            {
                SignInAndLoad();   
            }
        }

        virtual public void InterpolateTick(float k)
        {
        }

        public void SignInAndLoad()
        {
            // Looks up the gamer for the current player slot; this is null when nobody is signed
            // in there.
            SignedInGamer gamer = Gamer.SignedInGamers[Game.Instance.CurrentPlayer];


            if (gamer == null)
            {
                // Without a signed-in gamer the sign-in guide is shown, unless it is still up,
                // and GoodToGo stays unchanged for this tick.
                if (!Guide.IsVisible)
                    Guide.ShowSignIn(1, false);
            }
                
            else
            {
                // Once set, GoodToGo keeps later calls going straight to the load, even without
                // passing this branch again.
                Game.Instance.GoodToGo = true;
                Game.Instance.SignedInTag = gamer.Gamertag;
                
            }

            if (Game.Instance.GoodToGo)
            {
                if (runOnce)
                {
                    Game.Instance.getSaveDevice();
                    runOnce = false;
                }

                try
                {

                    // Loads the gamertag-named .sav file from the "Save" container, passing doLoad
                    // to handle the data.
                    Game.StorageDevice.Load("Save", Gamer.SignedInGamers[Game.Instance.CurrentPlayer].Gamertag + ".sav", Game.Instance.doLoad);

                    // Removing this object from the tick list stops further calls to
                    // SignInAndLoad after the switch to the menu.
                    ProcessList.Instance.RemoveObject(this);
                    // If Load throws, this line and the removal above are skipped. The screen
                    // keeps ticking and the load is tried again on the next tick.
                    GUICanvas.Instance.SetContentControl(new GuiMainMenu());
                }
                catch (Exception)
                {
                }

                
            }
        }
    }
}
