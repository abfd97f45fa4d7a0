/*
 * Records a pair of colliding players together with the Collision each side reported.
 * AddPlayerCollisionInfo stores a collision on whichever side matches the player, and
 * ContainsPlayerToPlayerCollisionInfo checks for the pair in either order.
 */
using Assets.Game.Scripts.Player;
using UnityEngine;

namespace Assets.Game.Scripts
{
    public class PlayerToPlayerCollisionInfo
    {
        public PlayerObject playerA;
        public PlayerObject playerB;
        public Collision collisionA;
        public Collision collisionB;

        public void AddPlayerCollisionInfo(PlayerObject player, Collision collision)
        {
            // playerA and playerB must already be set; a player matching neither side is ignored.
            if (playerA.Equals(player))
            {
                collisionA = collision;
            }
            else if (playerB.Equals(player))
            {
                collisionB = collision;
            }
        }

        public bool ContainsPlayerToPlayerCollisionInfo(PlayerObject a, PlayerObject b)
        {
            // Order does not matter: (x, y) and (y, x) both match.
            if ((playerA.Equals(a) && playerB.Equals(b)) || (playerA.Equals(b) && playerB.Equals(a)))
            {
                return true;
            }

            return false;
        }
    }
}
