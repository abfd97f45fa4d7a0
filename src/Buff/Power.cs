/*
 * A Power buff that lasts 10 seconds. Enter calls the player's power method and attaches an effect
 * that follows the car; Exit reverses both, destroying that effect.
 */
using UnityEngine;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Buff
{
    public class Power : BuffBase
    {
        private const float DURATION = 10f;

        private GameObject _effect;

        public Power(PlayerObject player) : base(BuffType.Power, player, DURATION)
        {
        }

        public override void Enter()
        {
            player.EnterPowerBuff();
            _effect = attachEffect(GlobalRes.Instance.Buff_Power);
        }

        public override void Exit()
        {
            player.ExitPowerBuff();
            Object.Destroy(_effect);
        }
    }
}
