/*
 * Shows a splash image that fades in, holds and fades out, then hands the canvas to the title
 * screen. The constructor first installs an opaque letterbox control as the canvas letterbox and
 * sets the game's in-menu flag. InitializeSplashScreen then configures the fade timings, the
 * bitmap and the size, and wires the end of the fade to OnSplashFinished.
 */
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Core;
using Microsoft.Xna.Framework;

namespace DalteFen
{
    class GuiSplashScreen : GUISplash, IGUIScreen
    {
        private GUISplashStyle splashStyle = new GUISplashStyle();

        public GuiSplashScreen(string ImagePath)
        {
            GUIStyle letterBoxStyle = new GUIStyle();
            // An opaque style fills the letterbox area around the content.
            letterBoxStyle.IsOpaque = true;//background becomes black
            GUIControl gc = new GUIControl();
            gc.Style = letterBoxStyle;
            GUICanvas.Instance.LetterBoxControl = gc;
            // The size is set after the control is given to the canvas; it is the same object, so
            // the size still applies.
            gc.Size = new Vector2(1280, 720);
            Game.Instance._inMenu = true;
            InitializeSplashScreen(ImagePath);
        }

        void InitializeSplashScreen(string ImagePath)
        {
            //Setting the style of the splash screen to a bitmap
            splashStyle.FadeInSec = 2;
            splashStyle.FadeOutSec = 2;
            // The full splash runs 2 + 4 + 2 = 8 seconds before OnSplashFinished fires.
            splashStyle.FadeWaitSec = 4;
            splashStyle.Bitmap = ImagePath;
            splashStyle.PreserveAspectRatio = false;

            Name = "GuiSplashScreen";
            Style = splashStyle;
            Size = new Vector2(800, 600);

            //This line sets what will happen when the splash screen ends
            OnFadeFinished = new OnSplashFinished(OnSplashFinished);
        }

        public void OnSplashFinished()
        {
            // A new title screen is built at this point, which starts its ticking and menu music.
            TitleScreen titlescreen = new TitleScreen("data\\images\\Ixbebex_Title.png");
            GUICanvas.Instance.SetContentControl(titlescreen);
        }
    }
}
