using UnityEngine;
using Assets.Game.Scripts.Buff;

namespace Assets.Game.Scripts.Player.Person
{
    /// <summary>
    /// The player's car, driven by the HUD's direction keys.
    /// </summary>
    [AddComponentMenu("Game/Player/Person")]
    public class Person : PlayerObject
    {
        public static bool KEY_LEFT;
        public static bool KEY_RIGHT;
        public static bool KEY_UP;
        public static bool KEY_DOWN;

        public static void ResetKey()
        {
            KEY_LEFT = false;
            KEY_RIGHT = false;
            KEY_UP = false;
            KEY_DOWN = false;
        }

        public override void Init()
        {
        }

        public override void FixedTick(float deltaTime)
        {
            RunControl(this, getControlInfo());
        }

        public override void SetCollisionEnter(Collision col)
        {
        }

        /// <summary>
        /// Left wins over right and up over down; under Reverse the keys act as their opposites.
        /// </summary>
        private ControlInfo getControlInfo()
        {
            bool isReverse = GetBuffType() == BuffType.Reverse;
            bool left = isReverse ? KEY_RIGHT : KEY_LEFT;
            bool right = isReverse ? KEY_LEFT : KEY_RIGHT;
            bool up = isReverse ? KEY_DOWN : KEY_UP;
            bool down = isReverse ? KEY_UP : KEY_DOWN;
            ControlInfo ci = new ControlInfo();
            if (left)
                ci.steering = -currentSteeringForce;
            else if (right)
                ci.steering = currentSteeringForce;
            if (up)
                ci.forward = currentForwardForce;
            else if (down)
                ci.forward = currentBackwardForce;
            return ci;
        }

        /// <summary>
        /// Forces apply only on the ground and below the speed and turn-rate caps; computer cars drive
        /// through it too.
        /// </summary>
        public static void RunControl(PlayerObject player, ControlInfo ci)
        {
            if (!player.isOnTheGround) return;
            Rigidbody body = player.controller.myRigidbody;
            if (body.velocity.sqrMagnitude < player.maxSQRVelocity && !Mathf.Approximately(ci.forward, 0))
                body.AddRelativeForce(Vector3.forward * ci.forward);
            if (Mathf.Abs(body.angularVelocity.y) < player.maxSteeringVelocity && !Mathf.Approximately(ci.steering, 0))
                body.AddRelativeTorque(Vector3.up * ci.steering);
        }
    }
}
