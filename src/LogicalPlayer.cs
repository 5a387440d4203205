/*
 * Maps four logical gamer slots to XNA PlayerIndex values, held in one static array that starts as
 * the identity mapping (One to One, and so on); SetPlayerIndex changes a slot for every later
 * GetPlayerIndex call.
 */
using Microsoft.Xna.Framework;
namespace DalteFen
{
    public enum LogicalGamerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    public static class LogicalPlayer
    {
        public static PlayerIndex GetPlayerIndex(LogicalGamerIndex index)
        {
            return playerIndices[(int)index];
        }

        public static void SetPlayerIndex(LogicalGamerIndex gamerIndex, PlayerIndex playerIndex)
        {
            playerIndices[(int)gamerIndex] = playerIndex;
        }

        static readonly PlayerIndex[] playerIndices =
        {
			PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four
        };
    }
}
