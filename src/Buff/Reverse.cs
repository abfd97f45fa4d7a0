/*
 * A Reverse buff that lasts 6 seconds. Enter calls the player's reverse method and attaches an
 * effect that follows the car; Exit reverses both, destroying that effect.
 */
using UnityEngine;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Buff
{
    public class Reverse : BuffBase
    {
        private const float DURATION = 6f;

        private GameObject _effect;

        public Reverse(PlayerObject player) : base(BuffType.Reverse, player, DURATION)
        {
        }

        public override void Enter()
        {
            player.EnterReverseBuff();
            _effect = attachEffect(GlobalRes.Instance.Buff_Reverse);
        }

        public override void Exit()
        {
            player.ExitReverseBuff();
            Object.Destroy(_effect);
        }
    }
}
