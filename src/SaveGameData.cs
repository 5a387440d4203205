/*
 * One player's saved progress: name, level, cash, bought levels, completion flags, play time and
 * death total.
 */
using System.Collections.Generic;

namespace DalteFen
{
    public struct SaveGameData
    {
        public string PlayerName;
        public int Level;
        public int Cash;
        public List<BuyableLevel> boughtLevels;
        public bool completedGame;
        public bool completedBonus;
        public float totalTime;
        public int totalDeaths;
    }
}
