/*
 * Keeps one shared record of the player's progress: banked cash, temporary cash, bought levels,
 * completion flags and total play time. The instance is created on first access to Instance.
 * Setting either GamerCash or TempCash also pushes their sum to the HUD.
 */
using System.Collections.Generic;

namespace DalteFen
{
    class GamerClass
    {
        private static GamerClass _gamerClass;

        private int gamerCash;
        private int tempCash;
        private List<BuyableLevel> boughtGamerLevels;
        
        private bool completedGame;
        private bool completedBonus;

        private float totalTime;

        public static GamerClass Instance
        {
            get 
            {
                if (_gamerClass == null)
                {
                    // This runs on the first read of Instance, and every later read returns the
                    // same object.
                    _gamerClass = new GamerClass();
                }

                return _gamerClass;
            }
        }

        public bool CompletedGame 
        {
            get { return completedGame; } 
            set { completedGame = value; } 
        }

        public int GamerCash
        {
            get { return gamerCash; }
            set 
            {
                gamerCash = value;
                // The HUD shows banked plus temporary cash. For example, with gamerCash 100 and
                // tempCash 25, the HUD shows 125.
                GUI_HUD.Instance.Cash = gamerCash + tempCash;
            }
        }

        public float TotalTime { get { return totalTime; } set { totalTime = value; } }

        public bool CompletedBonus { get { return completedBonus; } set { completedBonus = value; } }

        public int TempCash { get { return tempCash; } set { tempCash = value; GUI_HUD.Instance.Cash = gamerCash + tempCash;} }

        /// <summary>
        /// This class never creates the list, so it stays null until a caller assigns one.
        /// </summary>
        public List<BuyableLevel> BoughtLevels { get { return boughtGamerLevels; } set { boughtGamerLevels = value; } }
 
        



    }
}
