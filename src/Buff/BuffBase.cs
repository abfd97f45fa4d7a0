using UnityEngine;
using Assets.Game.Scripts.Player;

namespace Assets.Game.Scripts.Buff
{
    /// <summary>
    /// A timed effect on one car. Constructing it puts it on the car (replacing any other buff);
    /// it releases itself once its duration has run.
    /// </summary>
    public abstract class BuffBase
    {
        private BuffType _id;
        private PlayerObject _player;
        private float _duration;
        private float _timer;

        public BuffType ID { get { return _id; } }
        public PlayerObject player { get { return _player; } }

        protected BuffBase(BuffType id, PlayerObject player, float duration)
        {
            _id = id;
            _player = player;
            _duration = duration;
            _timer = 0;
            player.ConstructBuff(this);
        }

        public abstract void Enter();

        public void Execute(float deltaTime)
        {
            _timer += deltaTime;
            if (_timer >= _duration)
                _player.ReleaseBuff();
        }

        public abstract void Exit();

        /// <summary>
        /// An effect that rides on the car until it is destroyed.
        /// </summary>
        protected GameObject attachEffect(GameObject prefab)
        {
            Transform car = _player.controller.myTransform;
            GameObject effect = Object.Instantiate(prefab, car.position, car.rotation);
            effect.transform.parent = car;
            return effect;
        }

        /// <summary>
        /// A one-shot effect left where the car is.
        /// </summary>
        protected void createEffect(GameObject prefab)
        {
            Object.Instantiate(prefab, _player.controller.myTransform.position, Quaternion.identity);
        }
    }
}
