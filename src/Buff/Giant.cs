/*
 * A Giant buff that lasts 10 seconds and only forwards Enter and Exit to the player's giant
 * methods, with no effect objects of its own.
 */
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Buff
{
    public class Giant : BuffBase
    {
        private const float DURATION = 10f;

        public Giant(PlayerObject player) : base(BuffType.Giant, player, DURATION)
        {
        }

        public override void Enter()
        {
            player.EnterGiantBuff();
        }

        public override void Exit()
        {
            player.ExitGiantBuff();
        }
    }
}
