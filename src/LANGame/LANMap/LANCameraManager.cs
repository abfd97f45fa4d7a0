/*
 * Each physics step, eases the rig toward a point 25 units above and 15 behind the local car's
 * body, never below cameraFollowHeightLimited, and eases its rotation toward a fixed 60-degree
 * pitch. Shake uses DOTween to jiggle the child camera's local position, then resets it.
 */
using UnityEngine;
using DG.Tweening;
using Assets.Game.Scripts.LANGame.LANPlayer;

namespace Assets.Game.Scripts.LANGame.LANMap
{
    /// <summary>
    /// Camera rig of the LAN arena: follows the local car from above and behind, and shakes its child
    /// camera.
    /// </summary>
    [AddComponentMenu("Game/LANGame/LANMap/LANCameraManager")]
    public class LANCameraManager : MonoBehaviour
    {
        public const float smooth = 5f;

        public readonly Vector3 offsetPosition = new Vector3(0f, 25f, -15f);
        public readonly Vector3 fixedAngle = new Vector3(60, 0, 0);

        public Transform mainCamera;
        public float cameraFollowHeightLimited;

        [HideInInspector]
        public LANPlayerObject player;

        private Transform _myTransform;
        private Quaternion _fixedrotation;
        private Vector3 _targetPosition;
        private float _t;

        private void Awake()
        {
            _myTransform = GetComponent<Transform>();
            _fixedrotation = Quaternion.Euler(fixedAngle);
        }

        private void FixedUpdate()
        {
            // Nothing moves until the car is assigned, or while its car object is inactive.
            if (player != null && player.controller.myGameObject.activeSelf)
            {
                _targetPosition = player.controller.myRigidbody.position + offsetPosition;
                // The floor clamps only the height, so a car below it is still followed in x and
                // z.
                if (_targetPosition.y < cameraFollowHeightLimited)
                {
                    _targetPosition.y = cameraFollowHeightLimited;
                }
                // Inside FixedUpdate, deltaTime is the fixed step: at 0.02 s this gives 0.02 × 5 =
                // 0.1, so each step closes 10% of the remaining gap.
                _t = Time.deltaTime * smooth;
                _myTransform.position = Vector3.Lerp(_myTransform.position, _targetPosition, _t);
                _myTransform.rotation = Quaternion.Lerp(_myTransform.rotation, _fixedrotation, _t);
            }
        }

        public void Shake(float duration = 0.6f)
        {
            // A shake already running on the camera blocks a new one, so shakes never stack.
            if (!DOTween.IsTweening(mainCamera))
            {
                mainCamera.DOShakePosition(duration).OnComplete(() =>
                {
                    // Puts the camera back at the rig's origin after any offset left over from the
                    // shake.
                    mainCamera.localPosition = Vector3.zero;
                });
            }
        }
    }
}
