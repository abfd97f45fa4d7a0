/*
 * Acts as ground sensor and death trigger for a car. A trigger collider on the car's rigidbody
 * reports landing, contact and leaving to its PlayerObject through isOnTheGround, and Ground,
 * Player and MapObject tags all count as ground. Touching a Boundary-tagged collider plays that
 * boundary's effect, calls OnDeath and reports the death to the GameManager.
 */
using System;
using Assets.Game.Scripts.Map;
using UnityEngine;
using ELROREL.Core;

namespace Assets.Game.Scripts.Player
{
    [AddComponentMenu("Game/Player/TriggerPoint")]
    [RequireComponent(typeof(Collider))]
    public class TriggerPoint : MonoBehaviour
    {
        #region private properties
        private PlayerObject _playerObject;
        #endregion

        #region public properties
        /// <summary>
        /// Resolved lazily through the collider's attached rigidbody, so this trigger may sit on a
        /// child object of the car.
        /// </summary>
        public PlayerObject playerObject
        {
            get
            {
                if (_playerObject == null)
                    _playerObject = GetComponent<Collider>().attachedRigidbody.GetComponent<PlayerObject>();
                return _playerObject;
            }
        }
        #endregion

        #region unity events
        private void OnTriggerEnter(Collider col)
        {
            if (col.CompareTag("Boundary"))
            {
                var tc = col.GetComponent<TriggerCollision>();
                if (tc != null)
                {
                    tc.CreateEffect(playerObject.controller);
                }
                playerObject.OnDeath();
                GameManager.Instance.DiePlayer(playerObject);
            }
            else if (!playerObject.isOnTheGround)
            {
                if (col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                {
                    playerObject.isOnTheGround = true;

                    // A landing faster than 4 units per second downward also spawns the hit-ground
                    // effect and sound.
                    if (playerObject.controller.myRigidbody.velocity.y < -4f)
                    {
                        UnityEngine.Object.Instantiate(GlobalRes.Instance.Effect_HitGround, playerObject.controller.myRigidbody.position, Quaternion.identity);
                        gbb.GetSoundManager.PlayEF(GlobalRes.Instance.Sound_HitGround, 1);
                    }
                }
            }
            
        }

        private void OnTriggerStay(Collider col)
        {
            // Stay re-asserts contact on each physics step, so ground cleared by another
            // collider's exit is regained while this one still touches.
            if (!playerObject.isOnTheGround)
            {
                if (col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                    playerObject.isOnTheGround = true;
            }
        }

        private void OnTriggerExit(Collider col)
        {
            // Any single qualifying exit clears the flag; OnTriggerStay sets it again if other
            // ground is still touching.
            if (playerObject.isOnTheGround)
            {
                if (col.CompareTag("Ground") || col.CompareTag("Player") || col.CompareTag("MapObject"))
                    playerObject.isOnTheGround = false;
            }
        }
        #endregion
    }
}
