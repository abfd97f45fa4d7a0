/*
 * A Frozen buff that lasts 5 seconds. Enter tells the player to freeze, leaves a one-shot effect
 * and attaches one that rides on the car. Exit unfreezes the car, destroys the riding effect and
 * leaves a breaking effect.
 */
using UnityEngine;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Buff
{
    public class Frozen : BuffBase
    {
        private const float DURATION = 5f;

        private GameObject _effect;

        public Frozen(PlayerObject player) : base(BuffType.Frozen, player, DURATION)
        {
        }

        public override void Enter()
        {
            player.EnterFrozenBuff();
            createEffect(GlobalRes.Instance.Buff_Frozen_Create);
            _effect = attachEffect(GlobalRes.Instance.Buff_Frozen);
        }

        public override void Exit()
        {
            player.ExitFrozenBuff();
            Object.Destroy(_effect);
            createEffect(GlobalRes.Instance.Buff_Frozen_Broken);
        }
    }
}
