/*
 * Shows a splash image that fades in over 2 s, waits 4 s and fades out over 2 s. The image path
 * then picks the next step: a path ending in "SplashGG" calls OnFinishedLoadSplashGarageGames, and
 * any other path loads the main menu.
 */
using System;
using GarageGames.Torque.GUI;
using Microsoft.Xna.Framework;

namespace DalteFen
{
    public class SplashScreen : GUISplash, IGUIScreen
    {
        private GUISplashStyle splashStyle = new GUISplashStyle();

        public SplashScreen(string ImagePath)
        {
            InitializeSplashScreen(ImagePath);
        }

        private void InitializeSplashScreen(string ImagePath)
        {

            splashStyle.FadeInSec = 2.0f;
            splashStyle.FadeOutSec = 2.0f;
            splashStyle.FadeWaitSec = 4.0f;
            splashStyle.Bitmap = ImagePath;

            Name = "SplashScreen";
            this.Style = splashStyle;

            // Invoked once the fade sequence above has finished.
            OnFadeFinished = OnSplashFinished;
        }

        public void OnSplashFinished()
        {
            // Only the end of the path is compared, so any extension must be absent for the first
            // branch to match.
            if (splashStyle.Bitmap.EndsWith("SplashGG")) //Bit hacky but works!
                Game.Instance.OnFinishedLoadSplashGarageGames();
                
            else
                Game.Instance.LoadMainMenu(true);
        }

        
    }
}
