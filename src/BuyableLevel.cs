/*
 * Holds one purchasable level's name, cost, number and whether it has been bought; checkIndex
 * returns true only when the given index equals the level's number.
 */
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.XNA;
using GarageGames.Torque.Util;
using Microsoft.Xna.Framework.Graphics;

namespace DalteFen
{
    public class BuyableLevel
    {
        public string LevelName { get; set; }
        public int LevelCost { get; set; }
        public int LevelNumber { get; set; }
        public bool IsBought {get;set;}

        public bool checkIndex(int index)
        {
            if (index == LevelNumber)
            {
                return true;
            }

            return false;
        }
    }
}
