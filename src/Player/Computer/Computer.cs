/*
 * Drives a computer car with a three-state timer machine run from FixedTick. In Wait it counts
 * down, then think chooses Find, which heads for the current item when item seeking is on and an
 * item exists, or Collision, which chases a random other car that can be hit. Each state returns
 * to Wait when its random timer runs out or its goal is gone. driveTo turns the goal into a
 * ControlInfo and applies it through Person.RunControl, the same path as the player car. Hitting a
 * Person calls goldJar.CreateOneGold when a jar is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Game.Scripts.Buff;
using Assets.Game.Scripts.Item;
using Assets.Game.Scripts.UI;

namespace Assets.Game.Scripts.Player.Computer
{
    /// <summary>
    /// A computer car: waits, then seeks the item or chases another car, each for a random time.
    /// </summary>
    [AddComponentMenu("Game/Player/Computer")]
    public class Computer : PlayerObject
    {
        private enum AIState
        {
            Wait,
            Find,
            Collision
        }

        public bool isNeedDiscoveryItem;
        public float waitMinTime;
        public float waitMaxTime;
        public float findMinTime;
        public float findMaxTime;
        public float collisionMinTime;
        public float collisionMaxTime;
        [HideInInspector]
        public GoldJar goldJar;

        private AIState _state;
        private float _timer;
        private PlayerObject _target;

        public override void Init()
        {
        }

        public override void Reset()
        {
            base.Reset();
            _state = AIState.Wait;
            _timer = Random.Range(waitMinTime, waitMaxTime);
            _target = null;
        }

        public override void FixedTick(float deltaTime)
        {
            // The timer runs down in every state; each state change draws a new random duration
            // for it.
            _timer -= deltaTime;
            switch (_state)
            {
                case AIState.Wait:
                    if (_timer <= 0) think();
                    break;
                case AIState.Find:
                    Item.Item item = ItemManager.Instance.item;
                    // Find also ends early once there is no current item.
                    if (_timer <= 0 || item == null)
                        enterWait();
                    else
                        driveTo(item.myTransform.position);
                    break;
                case AIState.Collision:
                    // Collision ends when the target is gone, including a destroyed object that
                    // Unity compares as null, or when its car object is deactivated.
                    if (_timer <= 0 || _target == null || !_target.controller.myGameObject.activeSelf)
                        enterWait();
                    else
                        driveTo(_target.controller.myRigidbody.position);
                    break;
            }
        }

        public override void SetCollisionEnter(Collision col)
        {
            if (goldJar == null) return;
            Person.Person person = GetPlayerObjectFromCollision(col) as Person.Person;
            if (person != null)
                goldJar.CreateOneGold(person);
        }

        public override void OnScream()
        {
            PlayExpression(ExpressionType.Panic);
        }

        private void enterWait()
        {
            _state = AIState.Wait;
            _timer = Random.Range(waitMinTime, waitMaxTime);
            _target = null;
            // Each return to Wait has a 10% chance of showing the Bored expression.
            if (Random.value < 0.1f)
                PlayExpression(ExpressionType.Bored);
        }

        private void think()
        {
            if (isNeedDiscoveryItem && ItemManager.Instance.item != null)
            {
                _state = AIState.Find;
                _timer = Random.Range(findMinTime, findMaxTime);
                return;
            }
            List<PlayerObject> players = GameManager.Instance.GetCanCollisionPlayers();
            // Removing itself keeps the car from choosing itself as a target.
            players.Remove(this);
            // With no other car to chase, the car simply waits again.
            if (players.Count == 0)
            {
                enterWait();
                return;
            }
            _target = players[Random.Range(0, players.Count)];
            _state = AIState.Collision;
            _timer = Random.Range(collisionMinTime, collisionMaxTime);
        }

        /// <summary>
        /// Turns toward the point (unless it is nearly straight ahead) and pushes forward; under
        /// Reverse both the turn and the push are inverted.
        /// </summary>
        private void driveTo(Vector3 point)
        {
            Vector3 forward = controller.myTransform.forward;
            forward.y = 0;
            forward = forward.normalized;
            Vector3 direction = point - controller.myRigidbody.position;
            direction.y = 0;
            direction = direction.normalized;
            // On the XZ plane, side is the cross product of forward and direction, and ahead is
            // their dot product. Facing (0,0,1) with the target at (1,0,0) gives side 1 and ahead
            // 0, so the steering is positive.
            float side = forward.z * direction.x - forward.x * direction.z;
            float ahead = forward.x * direction.x + forward.z * direction.z;
            ControlInfo ci = new ControlInfo();
            // A target behind the car (ahead < 0) always steers. A target in front steers only
            // when |side| > 0.1, about 5.7 degrees; a target dead behind has side 0, so it steers
            // positive.
            if (ahead < 0 || Mathf.Abs(side) > 0.1f)
                ci.steering = side >= 0 ? currentSteeringForce : -currentSteeringForce;
            // The forward force is applied even while turning toward a target behind, so the car
            // circles forward instead of reversing.
            ci.forward = currentForwardForce;
            if (GetBuffType() == BuffType.Reverse)
            {
                ci.steering = -ci.steering;
                ci.forward = currentBackwardForce;
            }
            Person.Person.RunControl(this, ci);
        }
    }
}
