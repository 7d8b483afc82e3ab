/*
 * Counts players within a horizontal radius of a position, returning at least one even when none
 * are near.
 */
using UnityEngine;

namespace StarBoss.Helpers
{
    public static class PlayersHelper
    {
        public static int GetPlayersInRange(Vector3 position, float radius)
        {
            var result = Player.GetPlayersInRangeXZ(position, radius);
            if (result < 1)
            {
                result = 1;
            }

            return result;
        }
    }
}
