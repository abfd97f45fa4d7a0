/*
 * Advances the attached particle system by real time each frame, so it keeps animating while
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

namespace Assets.Game.Scripts.Effect
{
    [AddComponentMenu("Game/Effect/UnScaleTimeParticle")]
    public class UnScaleTimeParticle : MonoBehaviour
    {
        private ParticleSystem _particleSystem;
        private void Awake()
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            // withChildren true also steps child systems; restart false continues from the current
            // state instead of starting over.
            _particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
