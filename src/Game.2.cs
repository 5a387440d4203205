using System.Collections.Generic;

namespace DalteFen
{
    /// <summary>
    /// Zero-based values, matching the player index used to pick "gamepad" devices and signed-in
    /// gamers.
    /// </summary>
    public enum LogicalGamerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    public struct SaveGameData
    {
        public string PlayerName;
        public int Level;
        public int Cash;
        public List<BuyableLevel> boughtLevels;
        public bool completedGame;
        public bool completedBonus;
        /// <summary>
        /// Read back as milliseconds when the finishing time is shown.
        /// </summary>
        public float totalTime;
        public int totalDeaths;
    }
}
