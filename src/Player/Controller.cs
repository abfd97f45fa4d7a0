/*
 * Caches the car object's GameObject, Transform, Rigidbody and renderer shader in Awake, so other
 * scripts read them without lookups. The isExhaustsEmit setter plays or stops every exhaust
 * particle system together.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Player
{
    /// <summary>
    /// Parts of a car (or the dice) that the game scripts drive: body, renderer, animation and exhausts.
    /// </summary>
    [AddComponentMenu("Game/Player/Controller")]
    public class Controller : MonoBehaviour
    {
        public Renderer carRenderer;
        public Animation carAnimation;
        public ParticleSystem[] exhausts;
        public Color mainColor;

        private GameObject _myGameObject;
        private Transform _myTransform;
        private Rigidbody _myRigidbody;
        private Shader _carShader;
        private bool _isExhaustsEmit;

        public GameObject myGameObject { get { return _myGameObject; } }
        public Transform myTransform { get { return _myTransform; } }
        public Rigidbody myRigidbody { get { return _myRigidbody; } }
        public Shader carShader { get { return _carShader; } }

        public bool isExhaustsEmit
        {
            get { return _isExhaustsEmit; }
            set
            {
                // The flag is stored whatever the exhausts do; each system is told to Play or Stop
                // on every set, even if the value did not change.
                _isExhaustsEmit = value;
                for (int i = 0; i < exhausts.Length; i++)
                {
                    if (value)
                        exhausts[i].Play();
                    else
                        exhausts[i].Stop();
                }
            }
        }

        private void Awake()
        {
            // These caches stay null until Awake runs, so reads before that return null.
            _myGameObject = gameObject;
            _myTransform = GetComponent<Transform>();
            _myRigidbody = GetComponent<Rigidbody>();
            // Reading material gives this renderer its own material instance; the cached shader is
            // the one it has at Awake.
            _carShader = carRenderer.material.shader;
        }
    }
}
