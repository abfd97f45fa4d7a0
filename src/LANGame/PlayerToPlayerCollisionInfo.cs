/*
 * Holds one pair of players with the collision each one reported, so both sides of a
 * player-to-player hit can be matched. playerA and playerB must be set before either method runs,
 * and the pair check ignores order.
 */
using Assets.Game.Scripts.LANGame.LANPlayer;
using UnityEngine;

namespace Assets.Game.Scripts.LANGame
{
	public class PlayerToPlayerCollisionInfo
	{
		public LANPlayerObject playerA;
		public LANPlayerObject playerB;

		public Collision collisionA;
		public Collision collisionB;

		public void AddPlayerCollisionInfo (LANPlayerObject player, Collision collision)
		{
			if (playerA.Equals (player)) {
				collisionA = collision;
			} else if (playerB.Equals (player)) {
				collisionB = collision;
			}
		}

		public bool ContainsPlayerToPlayerCollisionInfo (LANPlayerObject a, LANPlayerObject b)
		{
			if ((playerA.Equals (a) && playerB.Equals (b)) || (playerA.Equals (b) && playerB.Equals (a))) {
				return true;
			}
			return false;
		}
	}
}
